// Replacement for Zenject: listener list shared by the Zenject 5 style signals.
using System;
using System.Collections.Generic;

namespace Zenject
{
    public abstract class SignalBase<TAction> where TAction : Delegate
    {
        private readonly List<TAction> _listeners = new List<TAction>();

        public int NumListeners => _listeners.Count;

        public bool HasHandler => _listeners.Count > 0;

        public void Listen(TAction listener)
        {
            if (_listeners.Contains(listener))
            {
                throw new ZenjectException($"Listener {listener.Method.Name} already added to {GetType().Name}");
            }

            _listeners.Add(listener);
        }

        public void Unlisten(TAction listener)
        {
            if (!_listeners.Remove(listener))
            {
                throw new ZenjectException($"Listener {listener.Method.Name} is not listening to {GetType().Name}");
            }
        }

        protected TAction[] Listeners()
        {
            return _listeners.ToArray();
        }
    }
}
