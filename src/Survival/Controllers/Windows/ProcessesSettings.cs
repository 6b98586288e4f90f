/*
 * A settings asset listing buyable process timers, each with a duration in seconds and a dublon
 * cost, plus the starting and final slot limits. Timers are looked up by position: window buttons
 * pass their index, and purchases store it as Id.
 */
using UnityEngine;

namespace Survival.Controllers.Windows
{
        [CreateAssetMenu(menuName = "Settings/Processes", fileName = "Processes")]
        public class ProcessesSettings : ScriptableObject
        {
                [SerializeField] private ProcessTimer[] _timers;
                [SerializeField] private int _maxStart = 3;
                [SerializeField] private int _maxFinish = 6;

                public int MaxStart => _maxStart;

                public int MaxFinish => _maxFinish;

                public ProcessTimer GetTimer(int index)
                {
                        // There is no bounds check, so an index outside the array throws
                        // IndexOutOfRangeException.
                        return _timers[index];
                }

                public int[] GetCosts()
                {
                        // Costs and times come back in the same order as the timers, so callers
                        // can pair them by index.
                        int[] costs = new int[_timers.Length];
                        for (int i = 0; i < _timers.Length; i++)
                        {
                                costs[i] = _timers[i].Cost;
                        }
                        return costs;
                }

                public int[] GetTimes()
                {
                        int[] times = new int[_timers.Length];
                        for (int i = 0; i < _timers.Length; i++)
                        {
                                times[i] = _timers[i].Time;
                        }
                        return times;
                }

                [System.Serializable]
                public class ProcessTimer
                {
                        /// <summary>
                        /// Seconds: passed to the game timer, and divided by 3600 or 86400 when
                        /// printed.
                        /// </summary>
                        public int Time;
                        public int Cost;
                }

        }
}
