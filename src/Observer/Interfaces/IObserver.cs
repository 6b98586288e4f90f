/*
 * Observable value with a uid, a current value and a change event.
 */
using System;

namespace Observer.Interfaces
{
    public interface IObserver<T>
    {
        string Uid { get; }

        T Value { get; }

        event Action<T> Update;
    }
}
