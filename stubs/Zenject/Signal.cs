// Replacement for Zenject: Zenject 5 style signals (class X : Signal<..., X>), one per arity the game uses.
using System;

namespace Zenject
{
    public abstract class Signal<TDerived> : SignalBase<Action>
    {
        public void Fire()
        {
            foreach (var listener in Listeners())
            {
                listener();
            }
        }
    }

    public abstract class Signal<TParam1, TDerived> : SignalBase<Action<TParam1>>
    {
        public void Fire(TParam1 p1)
        {
            foreach (var listener in Listeners())
            {
                listener(p1);
            }
        }
    }

    public abstract class Signal<TParam1, TParam2, TDerived> : SignalBase<Action<TParam1, TParam2>>
    {
        public void Fire(TParam1 p1, TParam2 p2 = default)
        {
            foreach (var listener in Listeners())
            {
                listener(p1, p2);
            }
        }
    }

    public abstract class Signal<TParam1, TParam2, TParam3, TDerived> : SignalBase<Action<TParam1, TParam2, TParam3>>
    {
        public void Fire(TParam1 p1, TParam2 p2, TParam3 p3)
        {
            foreach (var listener in Listeners())
            {
                listener(p1, p2, p3);
            }
        }
    }

    public abstract class Signal<TParam1, TParam2, TParam3, TParam4, TDerived>
        : SignalBase<Action<TParam1, TParam2, TParam3, TParam4>>
    {
        public void Fire(TParam1 p1, TParam2 p2, TParam3 p3, TParam4 p4)
        {
            foreach (var listener in Listeners())
            {
                listener(p1, p2, p3, p4);
            }
        }
    }
}
