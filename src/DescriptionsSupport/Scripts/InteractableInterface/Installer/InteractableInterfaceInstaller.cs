/*
 * Declares the interface-tree and interactable registration signals. It binds one
 * InteractableManager under its own type and all its interfaces, and NonLazy creates it eagerly at
 * container start.
 */
using UnityEngine;
using Zenject;
using InteractableInterface.Signals;

namespace InteractableInterface.Installer
{
    public class InteractableInterfaceInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.DeclareSignal<UpdateInterfaceTree>();
            Container.DeclareSignal<RegisterInteractable>();
            Container.DeclareSignal<UnregisterInteractable>();
            
            Container.BindInterfacesAndSelfTo<InteractableManager>().AsSingle().NonLazy();
        }
    }
}
