// Stand-in for the Unity engine (UnityEngine.HideFlags): editor visibility flags, stored only.
using System;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1
    }
}
