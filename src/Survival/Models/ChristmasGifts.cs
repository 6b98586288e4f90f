/*
 * Asset listing gift thing types, with a lookup of the matching Item through the referenced Items
 * asset.
 */
using System.Collections.Generic;
using Things.Models;
using UnityEngine;

namespace Survival.Models
{
    [CreateAssetMenu(menuName = "Survival/ChristmasGifts", fileName = "ChristmasGifts")]
    public class ChristmasGifts : ScriptableObject
    {
        [SerializeField] private Items _items;
        [SerializeField] private List<ThingType> _list = new List<ThingType>();

        public List<ThingType> List => _list;

        public Item Get(ThingType thing)
        {
            return _items.Get(thing);
        }
    }
}
