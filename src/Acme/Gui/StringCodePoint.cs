/*
 * Zenject entry point that opens window type T on initialize, passing an empty string to its Open.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Zenject;

namespace Acme.Gui
{
    public class StringCodePoint<T> : IInitializable where T : IWindowManager, IOpen<string>
    {
        private readonly WindowsController _windows;

        public StringCodePoint(WindowsController windows)
        {
            _windows = windows;
        }

        public void Initialize()
        {
            _windows.Window<T, string>().Fire(string.Empty);
        }
    }
}
