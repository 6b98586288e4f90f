/*
 * Declares an empty interface with no members.
 */
namespace Survival.Windows.Panels.NewStations
{
    public interface IPowerUpPanel
    {
    }
}
