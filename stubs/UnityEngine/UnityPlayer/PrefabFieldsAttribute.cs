// Stand-in for the Unity engine's prefab data: marks a component whose object fields refer to prefabs (assets), not to scene objects.
using System;

namespace UnityPlayer
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class PrefabFieldsAttribute : Attribute
    {
    }
}
