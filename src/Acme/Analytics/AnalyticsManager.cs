/*
 * Records analytics events in memory: each Event call appends the name and optional parameters to
 * Events and logs them to the Unity console, with parameters as JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Acme.Analytics
{
    public class AnalyticsManager
    {
        public List<Models.Event> Events { get; } = new List<Models.Event>();

        public void Event(string name, Dictionary<string, object> parameters = null)
        {
            Events.Add(new Models.Event { Name = name, Parameters = parameters });
            Debug.Log("[Analytics] " + name + (parameters == null ? string.Empty : " " + JsonConvert.SerializeObject(parameters)));
        }
    }
}
