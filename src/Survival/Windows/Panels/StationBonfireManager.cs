namespace Survival.Windows.Panels
{
    public class StationBonfireManager
    {
    }
}
