/*
 * Opens windows and handles back over the navigation stack. Open resolves the window from the
 * container, moves it to the top if it is already open, lets the caller configure it, unlistens
 * the current root when the new window is a root, then pushes and shows it. Back, fired by the
 * OnBack signal, hides the window picked by Caller and, if that was a root, relistens the root
 * below.
 */
using System;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Zenject;

namespace Acme.Gui.Controllers
{
    public class WindowsController
    {
        private readonly DiContainer _container;
        private readonly NavigationStack _stack;

        public WindowsController(DiContainer container, NavigationStack stack, OnBack onBack)
        {
            _container = container;
            _stack = stack;
            onBack.Listen(Back);
        }

        public OpenSignal<T> Window<T>() where T : IWindowManager
        {
            return new OpenSignal<T>(this);
        }

        public OpenSignal<T, TParam> Window<T, TParam>() where T : IWindowManager, IOpen<TParam>
        {
            return new OpenSignal<T, TParam>(this);
        }

        public int OpenWindows()
        {
            return _stack.Count;
        }

        public void Open<T>(Action<T> open) where T : IWindowManager
        {
            var window = _container.Resolve<T>();
            // Reopening an open window moves it to the top instead of stacking it twice.
            if (_stack.Remove(window))
            {
                window.Unlisten();
            }

            open?.Invoke(window);
            if (window is IRootWindow && _stack.Count > 0)
            {
                _stack.Root(_stack.Count - 1).Unlisten();
            }

            _stack.Push(window);
            window.Show();
        }

        private void Back()
        {
            // The bottom window is never closed by back.
            if (_stack.Count > 1)
            {
                var index = _stack.Caller();
                var top = _stack.RemoveAt(index);
                top.Hide();
                if (top is IRootWindow)
                {
                    _stack.Root(index - 1).Listen();
                }
            }
        }
    }
}
