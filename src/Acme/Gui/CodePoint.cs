/*
 * Zenject entry point that opens window type T, with no parameter, when the container initializes
 * it.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Zenject;

namespace Acme.Gui
{
    public class CodePoint<T> : IInitializable where T : IWindowManager
    {
        private readonly WindowsController _windows;

        public CodePoint(WindowsController windows)
        {
            _windows = windows;
        }

        public void Initialize()
        {
            _windows.Window<T>().Fire();
        }
    }
}
