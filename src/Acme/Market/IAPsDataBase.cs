/*
 * Scriptable asset of IAP items set in the inspector; Get returns the first item with a matching
 * Uid, or null if none matches.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Acme.Market
{
    public class IAPsDataBase : ScriptableObject
    {
        [SerializeField] private List<IAPItem> _items = new List<IAPItem>();

        public IAPItem Get(string uid)
        {
            return _items.FirstOrDefault(x => x.Uid == uid);
        }

        public IEnumerable<IAPItem> GetAll()
        {
            return _items;
        }
    }
}
