/*
 * Keeps one shared Observable<T> per type and uid, stored as object in nested dictionaries.
 * RegisterObservable adds an instance, or on a duplicate uid swaps the caller's reference for the
 * stored one, and GetObserver creates and registers one on first request. Observables flagged
 * DisposeInNewScene hand Remove<T> to their Listen call with the unload signal, so their entry can
 * be dropped.
 */
using System;
using System.Collections.Generic;
using LoadLevelManager.Signals;
using Observer.Interfaces;

namespace Observer
{
    public class ObserverManager 
    {
        private readonly UnloadLevel _unLoadLevel;
        private System.Action _remove;
        private Dictionary<Type, Dictionary<string, object>> _typesObservable = new Dictionary<Type, Dictionary<string, object>>();

        public ObserverManager(UnloadLevel unLoadLevel)
        {
            _unLoadLevel = unLoadLevel;
        }
        
        public void RegisterObservable<T>(ref Models.Observable<T> obj)
        {
            if (obj.DisposeInNewScene)
            {
                obj.Listen(_unLoadLevel, Remove<T>);
            }
            
            if (_typesObservable.ContainsKey(typeof(T)))
            {
                var dictionary = _typesObservable[typeof(T)];

                if (dictionary.ContainsKey(obj.Uid))
                {
                    D.Warning($"[ObserverManager] Dublicate key added: " + obj.Uid);
                    // Through the ref parameter the caller ends up holding the instance already
                    // registered, so every holder of this uid shares one observable.
                    obj = (Models.Observable<T>)dictionary[obj.Uid];
                }
                else
                {
                    dictionary.Add(obj.Uid, obj);
                }
            }
            else
            {
                var dictionary = new Dictionary<string, object>() {{obj.Uid, obj}};
                _typesObservable.Add(typeof(T), dictionary);
            }
        }

        public Interfaces.IObserver<T> GetObserver<T>(string uid)
        {
            if (!_typesObservable.ContainsKey(typeof(T)))
            {
                var obj = new Models.Observable<T>(uid);
                RegisterObservable(ref obj);
            }
            else if(!_typesObservable[typeof(T)].ContainsKey(uid))
            {
                var obj = new Models.Observable<T>(uid);
                RegisterObservable(ref obj);
            }

            return (Interfaces.IObserver<T>)_typesObservable[typeof(T)][uid];
        }

        /// <summary>
        /// Drops only the uid entry and keeps the per-type dictionary; the type must already be
        /// registered, or the indexer throws.
        /// </summary>
        private void Remove<T>(string uid)
        {
            _typesObservable[typeof(T)].Remove(uid);
        }
    }
}
