namespace Analytics
{
    public class AnalyticsController
    {
    }
}
