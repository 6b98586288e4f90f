/*
 * Base for assets that each define how their data is cleared.
 */
using UnityEngine;

namespace Survival.Models
{
    public abstract class DownloadableScriptableObject : ScriptableObject
    {
        public abstract void Clear();
    }
}
