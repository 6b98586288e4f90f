using UnityEngine;

namespace Survival.MapEvents
{
    public class LocationEventsSetting : ScriptableObject
    {
    }
}
