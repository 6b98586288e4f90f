/*
 * Ordered list of open window managers: the last is the top and index 0 the bottom.
 * WindowsController pushes on open and removes on back, using Root to find the root window to
 * unlisten or relisten and Caller to choose which window a back closes.
 */
using System.Collections.Generic;
using System.Diagnostics;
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
            // Peek and Pop throw ArgumentOutOfRangeException on an empty stack.
            return _windows[_windows.Count - 1];
        }

        public IWindowManager Pop()
        {
            var top = _windows[_windows.Count - 1];
            _windows.RemoveAt(_windows.Count - 1);
            return top;
        }

        public IWindowManager RemoveAt(int index)
        {
            var window = _windows[index];
            _windows.RemoveAt(index);
            return window;
        }

        // The nearest root window at or below index, else the bottom one (the HUD).
        public IWindowManager Root(int index)
        {
            // E.g. for a stack of HUD, root A, B, C, Root(3) steps past C and B and returns A at
            // index 1.
            while (index > 0 && !(_windows[index] is IRootWindow))
            {
                index--;
            }

            return _windows[index];
        }

        // The window whose own code fired the back (its close tapped, its back key), innermost caller first; else the top.
        public int Caller()
        {
            foreach (var frame in new StackTrace().GetFrames())
            {
                for (var type = frame.GetMethod()?.DeclaringType; type != null; type = type.DeclaringType)
                {
                    // The search starts at 1, so the bottom window is never matched; the inner
                    // loop walks out through declaring types, so a method of a nested type counts
                    // for its enclosing window.
                    var index = _windows.FindIndex(1, w => w.GetType() == type);
                    if (index > 0)
                    {
                        return index;
                    }
                }
            }

            return _windows.Count - 1;
        }

        public bool Remove(IWindowManager window)
        {
            return _windows.Remove(window);
        }
    }
}
