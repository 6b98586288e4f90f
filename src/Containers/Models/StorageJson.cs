/*
 * Serializable record holding a storage uid plus arrays of thing strings and quantities.
 */
using System;

namespace Containers.Models
{
    [Serializable]
    public class StorageJson
    {
        public string Uid;
        public string[] Things;
        public int[] Quantities;
    }
}
