// Replacement for Zenject: the context whose container is the parent of every scene's; survives scene loads.
using UnityEngine;

namespace Zenject
{
    [DefaultExecutionOrder(-9999)]
    public class ProjectContext : Context
    {
        public static ProjectContext Instance { get; private set; }

        private void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            Run(null, new[] { gameObject });
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (ReferenceEquals(Instance, this))
            {
                Instance = null;
            }
        }
    }
}
