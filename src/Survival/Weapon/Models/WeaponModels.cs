/*
 * Holds weapon definitions as a serialized list in a ScriptableObject asset and looks them up by
 * Uid. WeaponModel is the plain serializable record for one weapon, and Clone produces a separate
 * copy of it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Survival.Models;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.Weapon.Models
{
    [CreateAssetMenu(menuName = "Weapon/WeaponFromSheet", fileName = "WeaponModels")]
    public class WeaponModels : DownloadableScriptableObject
    {
        [FormerlySerializedAs("_weapons")] [SerializeField]
        private List<WeaponModel> _weapons;

        public WeaponModel Get(string uid)
        {
            // Returns the first weapon whose Uid matches, or null when none does; with duplicate
            // Uids, the later entries are never returned.
            return _weapons.FirstOrDefault(w => w.Uid == uid);
        }

        public override void Clear()
        {
            // Empties the list in place, so Get returns null for every uid until the list is
            // filled again.
            _weapons.Clear();
        }
    }

    [Serializable]
    public class WeaponModel
    {
        public string Uid;

        public string Icon;

        public enum EType
        {
            Melee,
            Range
        }

        public EType Type;

        public float Range;

        public int Rare;

        public float Durability;

        public float MinDamage;

        public float MaxDamage;

        public float TimeForAttack;

        public WeaponModel Clone()
        {
            // Every field is a number, an enum or a string, so this field-by-field copy shares no
            // mutable state with the source.
            var clone = new WeaponModel
            {
                Uid = Uid,
                Icon = Icon,
                Range = Range,
                Type = Type,
                Rare = Rare,
                Durability = Durability,
                MinDamage = MinDamage,
                MaxDamage = MaxDamage,
                TimeForAttack = TimeForAttack
            };
            return clone;
        }
    }
}
