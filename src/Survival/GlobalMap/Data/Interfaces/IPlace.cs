/*
 * Marker interface for global map places; it declares no members.
 */
namespace Survival.GlobalMap.Data.Interfaces
{
    public interface IPlace
    {
    }
}
