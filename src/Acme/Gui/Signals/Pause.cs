/*
 * Zenject bool signal that mirrors its listeners in a list, so Contains can tell whether a handler
 * is registered. These methods hide the base ones, so calls made through the base type skip the
 * list.
 */
using System;
using System.Collections.Generic;
using Zenject;

namespace Acme.Gui.Signals
{
    public class Pause : Signal<bool, Pause>
    {
        private readonly List<Action<bool>> _listeners = new List<Action<bool>>();

        public new void Listen(Action<bool> listener)
        {
            base.Listen(listener);
            _listeners.Add(listener);
        }

        public new void Unlisten(Action<bool> listener)
        {
            base.Unlisten(listener);
            _listeners.Remove(listener);
        }

        public bool Contains(Action<bool> listener)
        {
            return _listeners.Contains(listener);
        }
    }
}
