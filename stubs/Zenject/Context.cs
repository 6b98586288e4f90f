// Replacement for Zenject: what ProjectContext and SceneContext share (install, inject, start, tick, dispose).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    public abstract class Context : MonoBehaviour
    {
        private List<ITickable> _tickables;
        private List<ILateTickable> _lateTickables;
        private List<IFixedTickable> _fixedTickables;
        private List<IDisposable> _disposables;
        private List<ILateDisposable> _lateDisposables;

        public List<MonoInstaller> Installers { get; set; } = new List<MonoInstaller>();

        public List<ScriptableObjectInstaller> ScriptableObjectInstallers { get; set; } = new List<ScriptableObjectInstaller>();

        public DiContainer Container { get; private set; }

        protected void Run(DiContainer parent, IEnumerable<GameObject> roots)
        {
            Container = new DiContainer(parent, this);
            var injectables = roots.SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>(true))
                .Where(b => !(b is Context) && !(b is MonoInstaller)).ToList();
            foreach (var installer in ScriptableObjectInstallers)
            {
                installer.Install(Container);
            }

            foreach (var installer in Installers)
            {
                installer.Install(Container);
            }

            foreach (var behaviour in injectables)
            {
                Container.Inject(behaviour);
            }

            Container.FlushInjectQueue();
            Container.ResolveNonLazy();
            var initializables = Container.ResolveLocal<IInitializable>();
            _tickables = Container.ResolveLocal<ITickable>();
            _lateTickables = Container.ResolveLocal<ILateTickable>();
            _fixedTickables = Container.ResolveLocal<IFixedTickable>();
            _disposables = Container.ResolveLocal<IDisposable>();
            _lateDisposables = Container.ResolveLocal<ILateDisposable>();
            foreach (var initializable in initializables)
            {
                initializable.Initialize();
            }
        }

        protected void Update()
        {
            _tickables?.ForEach(t => t.Tick());
        }

        protected void LateUpdate()
        {
            _lateTickables?.ForEach(t => t.LateTick());
        }

        protected void FixedUpdate()
        {
            _fixedTickables?.ForEach(t => t.FixedTick());
        }

        protected virtual void OnDestroy()
        {
            _disposables?.ForEach(d => d.Dispose());
            _lateDisposables?.ForEach(d => d.LateDispose());
            _tickables = null;
            _lateTickables = null;
            _fixedTickables = null;
            _disposables = null;
            _lateDisposables = null;
        }
    }
}
