using UnityEngine;

namespace Survival.Models
{
    [CreateAssetMenu(menuName = "Survival/StatusesSettings", fileName = "StatusesSettings")]
    public class StatusesSettings : ScriptableObject
    {
        [SerializeField] private Status.Settings[] _settings;

        public Status.Settings[] Settings => _settings;
    }
}
