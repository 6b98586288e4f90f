/*
 * Looks up a fixed pickable by uid in an inspector-filled array. Returns null when nothing matches
 * and throws when two entries share the uid.
 */
using System.Linq;
using UnityEngine;

namespace Survival.Models
{
    [CreateAssetMenu(menuName = "Pickables", fileName = "Pickables")]
    public class Pickables : ScriptableObject
    {
        [SerializeField]
        private Pickable[] _pickables;

        public IPickable Get(string uid)
        {
            return _pickables.SingleOrDefault(x => x.Uid == uid);
        }
    }
}
