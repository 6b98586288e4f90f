using System.Collections.Generic;
using Acme.Gui.Interfaces;

namespace Acme.Gui.Controllers
{
    public class NavigationStack
    {
        private readonly List<IWindowManager> _windows = new List<IWindowManager>();

        public int Count => _windows.Count;

        public void Push(IWindowManager window)
        {
            _windows.Add(window);
        }

        public IWindowManager Peek()
        {
            return _windows[_windows.Count - 1];
        }

        public IWindowManager Pop()
        {
            var top = _windows[_windows.Count - 1];
            _windows.RemoveAt(_windows.Count - 1);
            return top;
        }

        public bool Remove(IWindowManager window)
        {
            return _windows.Remove(window);
        }
    }
}
