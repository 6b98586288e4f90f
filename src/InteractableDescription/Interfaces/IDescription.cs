/*
 * Empty interface with no members; implementers gain no required behaviour.
 */
namespace InteractableDescription.Interfaces
{
    public interface IDescription
    {
    }
}
