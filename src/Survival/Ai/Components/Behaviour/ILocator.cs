/*
 * Pausable detector initialized with a locator controller and detection radius.
 */
namespace Survival.Ai.Components.Behaviour
{
    public interface ILocator
    {
        bool Pause { set; }
        void InitializeLocator(ILocatorController locatorController, float radius);
    }
}
