/*
 * Registers the description signals with the Zenject container. It also binds the
 * DescriptionService and DescriptionSize components already in the scene as single instances, so
 * injected fields elsewhere resolve to those scene objects.
 */
using InteractableDescription.Enums;
using InteractableDescription.Services;
using InteractableDescription.Signals; 
using Zenject;
using UnityEngine;
using InteractableDescription.Views;

namespace InteractableDescription.Installer
{
    [ExecuteInEditMode]
    public class DescriptionServiceInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.DeclareSignal<Click>();
            Container.DeclareSignal<AddDescription>();
            Container.DeclareSignal<AddObjectDescription>();
            Container.DeclareSignal<HideObjectDescription>();
            Container.DeclareSignal<HideDropdownObject>();

            // FindObjectOfType runs when bindings install, so the component must already be
            // present in the loaded scene at that moment.
            Container.Bind<DescriptionService>().FromInstance(FindObjectOfType<DescriptionService>()).AsSingle();
            Container.Bind<DescriptionSize>().FromInstance(FindObjectOfType<DescriptionSize>()).AsSingle();
        }
    }
}
