/*
 * Asset listing map events, with one dublon price for all events and a cap on extra amounts.
 */
using System.Collections.Generic;
using Survival.Map.Model;
using UnityEngine;

namespace Survival.MapEvents
{
    public class LocationEventsSetting : ScriptableObject
    {
        public List<EventSetting> Events = new List<EventSetting>();
        public int DublonPrice;
        public int MaxExtraAmount;
    }
}
