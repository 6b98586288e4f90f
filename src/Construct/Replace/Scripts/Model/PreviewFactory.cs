/*
 * Creates and caches one preview object per construction uid. The first request instantiates the
 * prefab, multiplies its scale by Scale, zeroes its local position, turns every child collider
 * into a trigger, and tags the object BuildPreview on the Default layer. Later requests return
 * that same instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Construct.Model
{
    public class PreviewFactory
    {
        private readonly Dictionary<string, GameObject> _meshes = new Dictionary<string, GameObject>();

        public PreviewFactory()
        {
        }

        public GameObject Get(Construction construction)
        {
            if (_meshes.ContainsKey(construction.Uid))
                return _meshes[construction.Uid];

            var mesh = Object.Instantiate(construction.Prefab);
            mesh.transform.localScale *= construction.Scale;
            mesh.transform.localPosition = Vector3.zero;

            foreach (var col in mesh.GetComponentsInChildren<Collider>())
            {
                col.isTrigger = true;
            }

            mesh.tag = "BuildPreview";
            mesh.layer = LayerMask.NameToLayer("Default");

            _meshes[construction.Uid] = mesh;

            return _meshes[construction.Uid];
        }
    }
}
