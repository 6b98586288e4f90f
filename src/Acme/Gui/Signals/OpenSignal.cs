/*
 * Handle that opens window type T without a parameter each time Fire is called.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;

namespace Acme.Gui.Signals
{
    public class OpenSignal<T> where T : IWindowManager
    {
        private readonly WindowsController _windows;

        public OpenSignal(WindowsController windows)
        {
            _windows = windows;
        }

        public void Fire()
        {
            _windows.Open<T>(null);
        }
    }
}
