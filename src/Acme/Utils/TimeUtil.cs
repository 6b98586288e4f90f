/*
 * Formats seconds as hours:minutes:seconds using total hours, so 90000 gives 25:00:00.
 */
using System;

namespace Acme.Utils
{
    public static class TimeUtil
    {
        public static string GetHDSFromSecons(int seconds)
        {
            var time = TimeSpan.FromSeconds(seconds);
            return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)time.TotalHours, time.Minutes, time.Seconds);
        }
    }
}
