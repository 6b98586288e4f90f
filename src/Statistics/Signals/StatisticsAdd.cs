/*
 * Zenject signal carrying a statistic key and a value to add.
 */
using Zenject;

namespace Statistics.Signals
{
    public class StatisticsAdd : Signal<string, double, StatisticsAdd>
    {
    }
}
