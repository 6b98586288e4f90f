/*
 * Handle that opens window type T with a parameter; Fire passes it to the window's Open before the
 * window is pushed and shown.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;

namespace Acme.Gui.Signals
{
    public class OpenSignal<T, TParam> where T : IWindowManager, IOpen<TParam>
    {
        private readonly WindowsController _windows;

        public OpenSignal(WindowsController windows)
        {
            _windows = windows;
        }

        public void Fire(TParam param)
        {
            _windows.Open<T>(window => window.Open(param));
        }
    }
}
