using System.Collections.Generic;
using Acme.Market;
using UnityEngine;

namespace Acme.Merchant
{
    /// <summary>
    /// All returns the serialized list itself, not a copy.
    /// </summary>
    public class GoodsList : ScriptableObject
    {
        [SerializeField] private List<Goods> _goods = new List<Goods>();

        public IEnumerable<Goods> All => _goods;
    }
}
