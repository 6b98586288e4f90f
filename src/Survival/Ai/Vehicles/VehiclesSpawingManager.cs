using Setting.ScriptableObject;
using UnityEngine;
using Zenject;

namespace Survival.Ai.Vehicles
{
    public class VehiclesSpawingManager
    {
        private readonly DiContainer _container;
        private readonly ModelVehicles _vehicles;

        public VehiclesSpawingManager(DiContainer container, ModelVehicles vehicles)
        {
            _container = container;
            _vehicles = vehicles;
        }

        /// <summary>
        /// Always returns a VehicleManager. With no prefab for the uid, an empty GameObject named
        /// after the uid gets one added.
        /// </summary>
        public VehicleManager CreateRaft(string uid)
        {
            var prefab = _vehicles.Get(uid);
            // InstantiatePrefab injects the new instance; a plain new GameObject gets no
            // injection.
            var raft = prefab != null ? _container.InstantiatePrefab(prefab) : new GameObject(uid);
            return raft.GetComponent<VehicleManager>() != null ? raft.GetComponent<VehicleManager>() : raft.AddComponent<VehicleManager>();
        }

        public enum VehicleChanges
        {
            Stop,
            Move
        }
    }
}
