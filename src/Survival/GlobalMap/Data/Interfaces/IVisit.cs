/*
 * A global map element whose Visit call returns a boolean result.
 */
namespace Survival.GlobalMap.Data.Interfaces
{
    public interface IVisit
    {
        bool Visit();
    }
}
