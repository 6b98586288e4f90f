/*
 * Base class for scriptable-object installers with two helpers that register a view prefab. The
 * helper deactivates the prefab if it is a MonoBehaviour and gives it unchanged only to a
 * controller or interface factory. Other consumers of that type resolve one factory-made instance.
 * This follows the same scheme as the MonoInstaller base, but for installers stored as assets.
 */
using Acme.Gui;

using UnityEngine;

using Zenject;

namespace Installers
{
    public class BaseViewInstaller : ScriptableObjectInstaller<BaseViewInstaller>
    {
        protected void BindControllWindow<T>(T prefab) where T: Object
        {
            if (prefab is MonoBehaviour)
            {
                (prefab as MonoBehaviour).gameObject.SetActive(false);
            }

            // Two bindings for one type: the conditional one supplies the factory's input, and the
            // single-scoped one is the factory's output used everywhere else.
            Container.Bind<T>()
                .FromMethod(x => prefab)
                .WhenInjectedInto<UiControllerFactory<T>>();
            
            Container.Bind<T>()
                .FromFactory<UiControllerFactory<T>>()
                .AsSingle();
        }
        
        protected void BindInterfaceWindow<T>(T prefab) where T: Object
        {
            if (prefab is MonoBehaviour)
            {
                (prefab as MonoBehaviour).gameObject.SetActive(false);
            }

            Container.Bind<T>()
                .FromMethod(x => prefab)
                .WhenInjectedInto<UiInterfaceFactory<T>>();
            
            Container.Bind<T>()
                .FromFactory<UiInterfaceFactory<T>>()
                .AsSingle();
        }
    }
}
