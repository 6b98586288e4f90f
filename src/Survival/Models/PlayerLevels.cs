/*
 * Asset holding the per-level table of experience and hit points for the player.
 */
using System;
using UnityEngine;

namespace Survival.Models
{
    [CreateAssetMenu(menuName = "Survival/PlayerLevels", fileName = "PlayerLevels")]
    public class PlayerLevels : ScriptableObject
    {
        [SerializeField] private Level[] _levels = new Level[0];

        public Level[] Levels => _levels;

        [Serializable]
        public class Level
        {
            public float Expirience;
            public int HitPoints;
        }
    }
}
