/*
 * Picks a random pickable generator from a serialized list, weighting each by its ChanceToSpawn.
 * Initialize copies the generators marked IsAvailable into a second list, and only that list feeds
 * the random Get(). Initialize must run before the random Get(), because that method reads the
 * list Initialize builds. The uid lookups search the full serialized list, so they also find
 * generators that are not available.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.Models
{
    [CreateAssetMenu(menuName = "Survival/Item Generator", fileName = "ItemGenerator")]
    public class ItemGenerator : DownloadableScriptableObject
    {
        [FormerlySerializedAs("_generators")]
        [SerializeField]
        private List<PickableRandom> _generators;

        /// <summary>
        /// Built by Initialize; Clear empties only the serialized list and leaves this one as it
        /// was.
        /// </summary>
        private List<PickableRandom> _generatorsAvailable;

        public void Initialize()
        {
            _generatorsAvailable = new List<PickableRandom>();
            foreach (var p in _generators)
            {
                if (p.IsAvailable)
                {
                    _generatorsAvailable.Add(p);
                }
            }
        }

        public override void Clear()
        {
            _generators.Clear();
        }

        public IPickable Get(string uid)
        {
            // Single throws if no generator, or more than one, has this uid.
            return _generators.Single(x => x.Uid == uid);
        }

        public IPickable Get()
        {
            // Each generator owns a slice of [0, max) as wide as its chance: with chances 1 and 3,
            // max is 4, and a roll of 2.5 misses [0,1) and lands in [1,4), the second generator.
            float max = 0f;
            foreach (var pr in _generatorsAvailable)
            {
                max += pr.ChanceToSpawn;
            }

            var rnd = UnityEngine.Random.Range(0, max);
            float type = 0;
            foreach (var pr in _generatorsAvailable)
            {
                if (rnd >= type &&  rnd < type + pr.ChanceToSpawn)
                {
                    return pr;
                }
                else
                {
                    type += pr.ChanceToSpawn;
                }
            }

            // Reached when nothing is available, or when the roll lands exactly on max, since
            // Unity's float Range can return its upper bound.
            return null;
        }

        public PickableRandom GetPickableRandom(string uid)
        {
            return _generators.Single(x => x.Uid == uid);
        }
    }
}
