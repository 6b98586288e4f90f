/*
 * Holds a value under a string uid and raises Update with the new value on every SetValue. Listen
 * must run before Dispose, because Dispose uses the removal callback and signal that Listen
 * stores. Listen also subscribes Dispose to UnloadLevel, so a level unload clears subscribers,
 * reports the uid to the callback and unsubscribes.
 */
using System;
using Observer.Interfaces;
using LoadLevelManager.Signals;

namespace Observer.Models
{
    public class Observable <T> : Interfaces.IObserver<T>
    {
        public readonly bool DisposeInNewScene = true;
        
        private UnloadLevel _unloadLevel;
        
        private Remove<T> _remove;

        public event Action<T> Update = a => {};

        public string Uid { get; private set; }
        
        public T Value { get; private set; }

        public Observable(string uid, bool disposeInNewScene = true)
        {
            DisposeInNewScene = disposeInNewScene;
            Uid = uid;
            Value = default(T);
        }

        public void SetValue(T value)
        {
            Value = value;
            
            Update?.Invoke(Value);
        }

        public void Listen(UnloadLevel unloadLevel, Remove<T> remove)
        {
            _remove = remove;
            _unloadLevel = unloadLevel;
            _unloadLevel.Listen(Dispose);
        }

        public void Dispose()
        {
            // After this, the null check in SetValue skips notification.
            Update = null;
            _remove(Uid);
            _unloadLevel.Unlisten(Dispose);
        }

        public delegate void Remove<T1>(string uid);
    }
}
