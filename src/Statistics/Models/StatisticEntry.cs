/*
 * Running statistic for one key: Add sums Total, counts calls and keeps the last value; e.g.
 * Add(3) then Add(5) gives Total 8, Count 2, Last 5.
 */
using System;
using Quests.Enums;

namespace Statistics.Models
{
    [Serializable]
    public class StatisticEntry
    {
        public double Total;
        public int Count;
        public double Last;

        public double this[ValueKeyEnum key] => key == ValueKeyEnum.Last ? Last : Total;

        public void Add(double value)
        {
            Total += value;
            Count++;
            Last = value;
        }
    }
}
