/*
 * Asset-backed database of constructions looked up by uid. Find and FindSafe use SingleOrDefault,
 * so a missing uid gives null (FindSafe also returns false) and a uid present twice throws. Sort
 * reorders the array by uid.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Construct.Model
{
    [CreateAssetMenu(fileName = "Elements", menuName = "Survival/Elements Database")]
    public class Constructions : ScriptableObject
    {
        [SerializeField] private Construction[] _list;

        public Construction[] List
        {
            get { return _list; }
        }

        public Construction Find(string uid)
        {
            return _list.SingleOrDefault(x => x.Uid == uid);
        }

        public bool FindSafe(string uid, out Construction construction)
        {
            construction = _list.SingleOrDefault(x => x.Uid == uid);

            return construction != null;
        }

        public void Sort()
        {
            _list = _list.OrderBy(x => x.Uid).ToArray();
        }
    }
}
