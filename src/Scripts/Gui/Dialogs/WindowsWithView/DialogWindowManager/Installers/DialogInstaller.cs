/*
 * Registers the dialog feature in the Zenject container. It declares the start-dialog signal,
 * binds the window view, binds the two managers, the Transitions helper and DialogSignals as
 * singletons, and binds the Dialogs asset as an instance.
 */
using Dialogs.Managers;
using Dialogs.Signals;
using Dialogs.Views;
using Installers;
using UnityEngine;
using Zenject;

namespace Dialogs.Installers
{
    public class DialogInstaller : BaseMonoInstaller
    {
        [SerializeField]
        private Dialogs _dialogs;

        [SerializeField]
        private DialogWindowView _dialogView;

        protected override void InstallSignals()
        {
            Container.DeclareSignal<DialogSignals.StartDialog>();
        }

        protected override void InstallWindows()
        {
            BindInterfaceWindow(_dialogView);
        }

        protected override void InstallManagers()
        {
            // NonLazy builds StartDialogManager when the container starts, so its constructor
            // subscribes to the start signal before any dialog is requested.
            Container.BindInterfacesAndSelfTo<StartDialogManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<StartDialogManager.Transitions>().AsSingle();

            Container.BindInterfacesAndSelfTo<DialogWindowManager>().AsSingle();
        }

        protected override void InstallOthers()
        {
            Container.BindInterfacesAndSelfTo<DialogSignals>().AsSingle();

            Container.BindInstance(_dialogs);
        }
    }
}
