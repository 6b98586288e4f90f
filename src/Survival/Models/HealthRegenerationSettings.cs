/*
 * Asset giving a health regeneration amount per level.
 */
using UnityEngine;

namespace Survival.Models
{
    [CreateAssetMenu(menuName = "Survival/HealthRegenerationSettings", fileName = "HealthRegenerationSettings")]
    public class HealthRegenerationSettings : ScriptableObject
    {
        [SerializeField] private int[] _amountByLevel = new int[0];

        public int GetAmountRegeneration(int level)
        {
            if (_amountByLevel.Length == 0)
            {
                return 0;
            }

            // Levels outside the table use its ends: with [1, 2, 5], level 7 gives 5 and -1 gives
            // 1.
            return _amountByLevel[Mathf.Clamp(level, 0, _amountByLevel.Length - 1)];
        }
    }
}
