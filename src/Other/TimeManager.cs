/*
 * Measures how long a window stays open: OpenWindow stamps the time in shared static state, and
 * CloseWindow returns the elapsed seconds as text.
 */
using System;

namespace Other
{
    public static class TimeManager
    {
        private static DateTime _openTime = DateTime.Now;

        public static void OpenWindow()
        {
            _openTime = DateTime.Now;
        }

        public static string CloseWindow()
        {
            return RoundTime((DateTime.Now - _openTime).TotalSeconds);
        }

        public static string RoundTime(double seconds)
        {
            // Math.Round rounds halves to even by default, so 2.5 seconds gives "2".
            return Math.Round(seconds).ToString();
        }
    }
}
