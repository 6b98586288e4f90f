/*
 * Collects pickables that touch this object's trigger. Each collected pickable's item entries are
 * turned into CollectItems signals tagged with this collector's Uid, and the pickable is destroyed
 * only when OnCollect returns true.
 */
using System.Collections.Generic;
using System.Linq;
using Survival.Components;
using Survival.Signals;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Controllers
{
    public class CollectorController : MonoBehaviour
    {
        [Inject] private PickablesManager _pickables;
        [Inject] private Items _db;
        [Inject] private CollectItems _collect;

        /// <summary>
        /// Set at runtime and sent with every CollectItems signal so listeners know which collector
        /// picked items up.
        /// </summary>
        [HideInInspector]
        public string Uid;

        private void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.CompareTag("Item"))
            {
                var component = other.transform.GetComponent<PickableComponent>();
                if (component != null && OnCollect(component))
                {
                    component.Destroy();
                }
            }
        }

        public bool OnCollect(PickableComponent component)
        {
            // Special pickables are refused: they fire nothing and stay in the scene.
            if (!component.Special)
            {
                var entries = _pickables.Get(component.Uid).GetEntries();
                // Reuses the entries if they are already a list, otherwise materialises them once
                // so the loop does not re-enumerate the source.
                var items = entries as IList<IItemEntry> ?? entries.ToList();
                foreach (var item in items)
                {
                    // Special entries and the "Nothing" placeholder yield no item; the others fire
                    // once each with their entry count.
                    if (item.Special || item.Uid == "Nothing")
                    {
                        continue;
                    }

                    var model = _db.Get(item.Uid);
                    _collect.Fire(Uid, model, item.Count);
                }

                return true;
            }

            return false;
        }
    }
}
