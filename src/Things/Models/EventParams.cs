/*
 * A ScriptableObject asset, created from the Settings/EventParams menu, that holds a serialized
 * list of event message parameters.
 */
using System;
using UnityEngine;

namespace Things.Models
{
    [CreateAssetMenu(menuName = "Settings/EventParams", fileName = "EventParams")]
    public class EventParams : ScriptableObject
    {
        [SerializeField] private EventMessageParam[] _params = new EventMessageParam[0];

        /// <summary>
        /// Returns the serialized array itself, so edits made through it change the asset's data.
        /// </summary>
        public EventMessageParam[] Params => _params;

        [Serializable]
        public class EventMessageParam
        {
            public string Status;
            public float Value;
            public int Condition;
            public int MessageKey;
        }
    }
}
