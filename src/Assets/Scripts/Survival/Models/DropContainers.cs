/*
 * ScriptableObject list of DropContainerModel configs, looked up by uid. Lookup by component tries
 * the component's Type name first, then the component's own uid, and finally falls back to the
 * first model in the list. Lookup by Type logs a miss and retries with Type.Open. Clear empties
 * the serialized list.
 */
using System.Collections.Generic;
using System.Linq;
using DropContainers;
using DropContainers.Models;
using Survival.Components;
using UnityEngine;

namespace Survival.Models
{
    [CreateAssetMenu(menuName = "Survival/DropContainers", fileName = "DropContainers")]
    public class DropContainers : DownloadableScriptableObject
    {
        [UnityEngine.Serialization.FormerlySerializedAs("_containers")]
        [SerializeField] private List<DropContainerModel> _containers;

        private List<DropContainerModel> _containersAvailable;

        public DropContainerModel Get(Type drop)
        {
            // Matches against the enum name. For example, Type.Close finds the model whose Uid is
            // "Close".
            var container = _containers.Find(c => c.Uid == drop.ToString());
            if (container == null) Debug.LogError("[DropContainers] can't find container model for type = " + drop + "\nReturn 'open' container.");
            return container ?? Get(Type.Open);
        }

        public DropContainerModel Get(DropContainerComponent drop)
        {
            // The Type name wins over the component uid whenever both match some model.
            var container = _containers.Find(c => c.Uid == drop.Type.ToString());
            return container ?? Get(drop.Uid);
        }

        private DropContainerModel Get(string uid)
        {
            // SingleOrDefault throws if two models share this uid, so uids in the list must be
            // unique.
            var random = _containers.SingleOrDefault(x => x.Uid == uid);
            if (random != null) return random;

            Debug.LogErrorFormat("[DropContainers] Can't find container with uid = '{0}'\n and generate default container '{1}'", uid, _containers[0].Uid);
            return _containers[0];
        }

        public override void Clear()
        {
            _containers.Clear();
        }
    }
}
