/*
 * Serializable stats for one enemy level: index, manager kind, marker icon, health, speed,
 * detection radius, attack figures and experience. Uid reads through Index, which must be set.
 * Clone uses MemberwiseClone, so reference fields are shared with the copy rather than copied.
 */
using System;

namespace Survival.Ai.Enemy.Models
{
    [Serializable]
    public class EnemyModel
    {
        public EnemyIndex Index;
        public TypeManager Manager;
        public string MarkerIcon;
        public float MaxHP;
        public float MovementSpeed;
        public float PlayerDetectionRadius;
        public float AttackRange;
        public float RangeSpitting;
        public float AttackSpeed;
        public float MinDamage;
        public float MaxDamage;
        public float BulletSpeed;
        public int Exp;

        public string Uid => Index.Uid;

        public EnemyModel Clone()
        {
            return (EnemyModel) MemberwiseClone();
        }
    }
}
