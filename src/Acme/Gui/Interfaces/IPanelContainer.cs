namespace Acme.Gui.Interfaces
{
    public interface IPanelContainer
    {
        /// <summary>
        /// Places a panel inside this container.
        /// </summary>
        void Attach(IPanel panel);
    }
}
