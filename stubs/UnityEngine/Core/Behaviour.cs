// Stand-in for the Unity engine (UnityEngine.Behaviour): enabled state; MonoBehaviours get OnEnable/OnDisable from it.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                if (this is MonoBehaviour m && IsAlive(_gameObject))
                {
                    World.Sync(m);
                }
            }
        }

        public bool isActiveAndEnabled => _enabled && IsAlive(_gameObject) && _gameObject.activeInHierarchy;
    }
}
