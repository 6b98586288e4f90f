namespace Acme.Gui.Interfaces
{
    /// <summary>
    /// Adds no members to IPanel; it marks a panel by its type.
    /// </summary>
    public interface IBackpack : IPanel
    {
    }
}
