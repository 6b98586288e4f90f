/*
 * Looks up a pickable by uid, preferring the Pickables store over the generator. When the pickable
 * is taken, each ordinary entry is credited through item and per-resource statistic signals.
 * Special entries are only logged, and experience is granted optionally. Take also reports the
 * total collected count.
 */
using Statistics.Signals;
using Survival.Models;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace Survival.Controllers
{
    public class PickablesManager
    {
        private readonly ItemGenerator _generators;
        private readonly Pickables _pickables;
        private readonly AddItem _addItem;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly AddExpirience _addExpirience;

        public PickablesManager(ItemGenerator generators, Pickables pickables, AddItem addItem, StatisticsAdd statisticsAdd, AddExpirience addExpirience)
        {
            _generators = generators;
            _pickables = pickables;
            _addItem = addItem;
            _statisticsAdd = statisticsAdd;
            _addExpirience = addExpirience;
        }

        public IPickable Get(string uid)
        {
            // The generator is consulted only when the store returns null. A uid found in neither
            // gives null, and Take then throws.
            return _pickables.Get(uid) ?? _generators.Get(uid);
        }

        public void Take(string uid, bool isExp = false)
        {
            var pickable = Get(uid);
            int itemCount = 0;
            foreach (var entry in pickable.GetEntries())
            {
                // "Nothing" entries are skipped entirely, without statistics.
                if (!entry.Special && entry.Uid != "Nothing")
                {
                    var count = entry.Count;

                    itemCount += count;
                    _addItem.Fire(entry.Uid, count);
                    _statisticsAdd.Fire($"resource.collected.{entry.Uid}", count);
                }
                else if (entry.Special)
                {
                    AddSpecial(entry);
                }
            }
            
            // With isExp set, the pickable must be a PickableRandom or the cast throws. Experience
            // is 10 per entry in Items, not per counted unit: 3 items give 30.
            if (isExp && ((PickableRandom)pickable).IsAvailable)
            {
                var exp = 10 * ((PickableRandom) pickable).Items.Count;
                _addExpirience.Fire(exp);
            }
            
            // Fired even when the total is 0.
            _statisticsAdd.Fire("resource.collected.all", itemCount);
        }

        private void AddSpecial(IItemEntry item)
        {
            Debug.Log("Собран специальный предмет " + item.Uid + " в количестве " + item.Count);
        }
    }
}
