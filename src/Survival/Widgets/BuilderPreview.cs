/*
 * Shows a placement preview for a construction. The factory supplies a mesh object, which is
 * parented under this object, painted entirely with either the right or the wrong material, and
 * moved to the requested pose. The current mesh is swapped only when the factory returns a
 * different object, and the preview's active state is changed only when _isActive says it differs.
 */
using Survival.Models;
using UnityEngine;
using Zenject;
using Construct.Model;

namespace Survival.Widgets
{
    public class BuilderPreview : MonoBehaviour
    {
        [SerializeField]
        private Material _right;

        [SerializeField]
        private Material _wrong;

        [Inject]
        private PreviewFactory _factory;

        private MeshRenderer[] _renderer;
        private Transform _transform;
        private GameObject _mesh;
        private Vector3 _posForGizmo;
        /// <summary>
        /// Starts true to match an object that is enabled in the scene; Hide and Show use it to
        /// avoid repeated SetActive calls.
        /// </summary>
        private bool _isActive = true;

        private void Start()
        {
            _transform = GetComponent<Transform>();
        }

        public void Hide()
        {
            if (_isActive)
            {
                gameObject.SetActive(false);
                _isActive = false;
            }
        }

        public void Right(Construction construction, Vector3 position, Quaternion rotation)
        {
            Show(_right, _factory.Get(construction), position, rotation);
        }

        public void Wrong(Construction construction, Vector3 position, Quaternion rotation)
        {
            Show(_wrong, _factory.Get(construction), position, rotation);
        }

        private void Show(Material material, GameObject prefab, Vector3 position, Quaternion rotation)
        {
            if (_isActive == false)
            {
                gameObject.SetActive(true);
                _isActive = true;
            }


            // When meshes are swapped, the old one is deactivated before the renderer search.
            // GetComponentsInChildren skips inactive objects by default, so it collects only the
            // new mesh's renderers.
            if (_mesh != prefab)
            {
                if (_mesh != null)
                {
                    _mesh.SetActive(false);
                }

                _mesh = prefab;
                _mesh.SetActive(true);
                _mesh.transform.SetParent(_transform, false);
                _mesh.transform.localPosition = new Vector3();
                _mesh.transform.rotation = new Quaternion();
                _renderer = GetComponentsInChildren<MeshRenderer>();
            }

            foreach (var render in _renderer)
            {
                // Each renderer gets an array as long as its current material list, with every
                // slot set to the same material; a renderer with 3 slots gets 3 copies.
                var sharedMaterials = new Material[render.materials.Length];
                for (int j = 0; j < sharedMaterials.Length; j++)
                {
                    sharedMaterials[j] = material;
                }

                render.materials = sharedMaterials;
            }

            _transform.SetPositionAndRotation(position, rotation);
        }

        public void SetPositionForGizmo(Vector3 pos)
        {
            _posForGizmo = pos;
        }
    }
}
