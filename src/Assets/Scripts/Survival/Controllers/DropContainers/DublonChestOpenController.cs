/*
 * While initialized, listens for special items being added; adding "DublonStatic" switches the
 * screen state to Backpack and then opens the DublonChestOpenManager window. Transitions gets that
 * window's open signal from the WindowsController.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Survival.Signals;
using Survival.Windows;
using Zenject;

namespace DropContainers
{
    public class DublonChestOpenController : IInitializable, ILateDisposable
    {
        public class Transitions
        {
            public readonly OpenSignal<DublonChestOpenManager> DublonChest;

            public Transitions(WindowsController window)
            {
                DublonChest = window.Window<DublonChestOpenManager>();
            }
        }

        private readonly AddSpecialItem _addSpecialItem;
        private readonly Transitions _transitions;
        private readonly ScreenStateChange _stateChange;

        public DublonChestOpenController(
            AddSpecialItem addSpecialItem,
            ScreenStateChange stateChange,
            Transitions transitions)
        {
            _addSpecialItem = addSpecialItem;
            _transitions = transitions;
            _stateChange = stateChange;
        }

        private void OpenDublonContainer(string uid)
        {
            // Every other special item uid is ignored here.
            if (uid == "DublonStatic")
            {
                // Runs before the window opens, so the chest window appears over the backpack
                // screen.
                _stateChange.Fire(ScreenState.Backpack);
                _transitions.DublonChest.Fire();
            }
        }

        private bool _isListen;

        public void Initialize()
        {
            // _isListen keeps repeated Initialize calls from subscribing twice.
            if (_isListen)
                return;

            _addSpecialItem.Listen(OpenDublonContainer);
            _isListen = true;
        }

        public void LateDispose()
        {
            if (!_isListen)
                return;

            // Unlisten is called only while the signal has listeners, and _isListen resets either
            // way so Initialize can subscribe again.
            if (_addSpecialItem.NumListeners > 0)
                _addSpecialItem.Unlisten(OpenDublonContainer);

            _isListen = false;
        }
    }
}
