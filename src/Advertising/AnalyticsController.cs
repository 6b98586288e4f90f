namespace Advertising
{
    /// <summary>
    /// Has no members and holds no state.
    /// </summary>
    public class AnalyticsController
    {
    }
}
