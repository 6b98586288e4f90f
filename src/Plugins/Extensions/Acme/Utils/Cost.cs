/*
 * Converts seconds to a coin price, one coin per started minute and never negative; e.g. 61
 * seconds costs 2.
 */
using UnityEngine;

namespace Plugins.Extensions.Acme.Utils
{
    public static class Cost
    {
        private const float SecondsPerCoin = 60f;

        public static int GetInt(float seconds)
        {
            return Mathf.Max(0, Mathf.CeilToInt(seconds / SecondsPerCoin));
        }
    }
}
