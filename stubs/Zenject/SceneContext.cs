// Replacement for Zenject: the context of one scene; injects the scene's objects and runs its bindings.
using UnityEngine;

namespace Zenject
{
    [DefaultExecutionOrder(-9999)]
    public class SceneContext : Context
    {
        private void Awake()
        {
            var project = ProjectContext.Instance;
            Run(project != null ? project.Container : null, gameObject.scene.GetRootGameObjects());
        }
    }
}
