/*
 * State of one map event. Finish holds a UTC tick time, with 0 meaning not started, and each
 * derived property is computed from the current clock.
 */
using System;
using System.Collections.Generic;

namespace Survival.MapEvents
{
    public class EventData
    {
        public readonly string Uid;
        public readonly int DublonPrice;
        public readonly List<string> Rewards;

        public EventData(string uid, int dublonPrice, List<string> rewards)
        {
            Uid = uid;
            DublonPrice = dublonPrice;
            Rewards = rewards;
        }

        public long Finish { get; set; }

        public bool IsStarted => Finish != 0;

        public bool IsFinished => IsStarted && DateTime.UtcNow.Ticks >= Finish;

        /// <summary>
        /// Rounded up to whole seconds, e.g. 1.2 s left reads 2; 0 when the event is not running.
        /// </summary>
        public int TimeLeft => IsFinished || !IsStarted ? 0 : (int)Math.Ceiling(TimeSpan.FromTicks(Finish - DateTime.UtcNow.Ticks).TotalSeconds);
    }
}
