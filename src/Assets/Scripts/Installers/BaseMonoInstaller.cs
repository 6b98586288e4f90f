/*
 * Base installer that fixes the binding order (managers, then windows, signals and others) while
 * subclasses fill in each step. Its two helpers register a window prefab so that only the matching
 * UI factory receives the prefab itself. Every other consumer of the same type gets one instance
 * that the factory produces.
 */
using Acme.Gui;

using UnityEngine;

using Zenject;

namespace Installers
{
    public abstract class BaseMonoInstaller : MonoInstaller
    {
        protected abstract void InstallSignals();
        protected abstract void InstallWindows();
        protected abstract void InstallManagers();
        protected abstract void InstallOthers();

        public override void InstallBindings()
        {
            InstallManagers();
            InstallWindows();
            InstallSignals();
            InstallOthers();
        }

        protected void BindInterfaceWindow<T>(T prefab) where T : UnityEngine.Object
        {
            // The prefab is switched off before binding whenever it is a MonoBehaviour, and other
            // object types are bound unchanged.
            if (prefab is MonoBehaviour)
            {
                (prefab as MonoBehaviour).gameObject.SetActive(false);
            }

            // Both bindings use type T. The conditional one hands the raw prefab only to the
            // interface factory, and the single-scoped one gives everyone else the factory's
            // result, created once.
            this.Container.Bind<T>()
                .FromMethod(x => prefab)
                .WhenInjectedInto<UiInterfaceFactory<T>>();
            
            this.Container.Bind<T>()
                .FromFactory<UiInterfaceFactory<T>>()
                .AsSingle();
        }   
        
        /// <summary>
        /// Same scheme as the interface helper above, except that the prefab goes to the controller
        /// factory instead.
        /// </summary>
        protected void BindControllWindow<T>(T prefab) where T : UnityEngine.Object
        {
            if (prefab is MonoBehaviour)
            {
                (prefab as MonoBehaviour).gameObject.SetActive(false);
            }

            this.Container.Bind<T>()
                .FromMethod(x => prefab)
                .WhenInjectedInto<UiControllerFactory<T>>();
            
            this.Container.Bind<T>()
                .FromFactory<UiControllerFactory<T>>()
                .AsSingle();
        }
    }
}
