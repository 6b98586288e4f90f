/*
 * Dependency container setup for the replace feature: it declares the four replace signals, binds
 * the serialized panel as a control window, and registers ReplaceManager, ReplacePanelManager and
 * ReplaceSignals as single instances bound to their interfaces and to themselves.
 */
using Construct.Replace.Signals;
using Construct.Replace.View;
using Installers;
using UnityEngine;

namespace Construct.Replace.Installers
{
    public class ReplaceInstaller : BaseMonoInstaller
    {
        [SerializeField] private ReplacePanel _panel;

        protected override void InstallSignals()
        {
            Container.DeclareSignal<ReplaceSignals.Choose>();
            Container.DeclareSignal<ReplaceSignals.Init>();
            Container.DeclareSignal<ReplaceSignals.Reset>();
            Container.DeclareSignal<ReplaceSignals.Rotate>();
        }

        protected override void InstallWindows()
        {
            BindControllWindow(_panel);
        }

        protected override void InstallManagers()
        {
            // NonLazy makes the manager get built when the container is built, so its constructor
            // subscribes to the replace signals before any of them can fire.
            Container.BindInterfacesAndSelfTo<ReplaceManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ReplacePanelManager>().AsSingle();
        }

        protected override void InstallOthers()
        {
            Container.BindInterfacesAndSelfTo<ReplaceSignals>().AsSingle();
        }
    }
}
