// Stand-in for the Unity engine (UnityEngine.Transform): parent/children, sibling order and local/world position, rotation, scale.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a parent link, an ordered child list and local position, rotation and scale, and
    /// derives world values by walking up the parents. SetParent rejects cycles, moves the
    /// transform between child lists, keeps the world pose if asked, then calls World.SyncTree so
    /// behaviours in the moved subtree resync with their new active state.
    /// </summary>
    public class Transform : Component
    {
        internal Vector3 _localPosition;
        internal Quaternion _localRotation = Quaternion.identity;
        internal Vector3 _localScale = Vector3.one;
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        public Vector3 localPosition
        {
            get => _localPosition;
            set => _localPosition = value;
        }

        public Quaternion localRotation
        {
            get => _localRotation;
            set => _localRotation = value;
        }

        public Vector3 localScale
        {
            get => _localScale;
            set => _localScale = value;
        }

        public Vector3 localEulerAngles
        {
            get => _localRotation.eulerAngles;
            set => _localRotation = Quaternion.Euler(value);
        }

        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
            set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        /// <summary>
        /// Multiplies scales component by component and ignores rotation, unlike Unity, which
        /// derives lossyScale from the full world matrix, so rotated parents with non-uniform scale
        /// give other values there.
        /// </summary>
        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        public Vector3 forward
        {
            get => rotation * Vector3.forward;
            set => rotation = Quaternion.LookRotation(value);
        }

        public Transform parent
        {
            get => _parent;
            set => SetParent(value, true);
        }

        public int childCount => _children.Count;

        public int hierarchyCapacity { get; set; }

        public Transform GetChild(int index) => _children[index];

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == _parent)
            {
                return;
            }
            for (Transform p = parent; p != null; p = p._parent)
            {
                if (p == this)
                {
                    return;
                }
            }
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            var scene = _gameObject.RootScene;
            _parent?._children.Remove(this);
            _parent = parent;
            if (parent == null)
            {
                _gameObject._scene = scene;
            }
            else
            {
                parent._children.Add(this);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
                _localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            World.SyncTree(_gameObject);
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        public void SetSiblingIndex(int index)
        {
            // A root transform keeps its place here, unlike Unity, which reorders root objects
            // within their scene.
            if (_parent == null)
            {
                return;
            }
            List<Transform> list = _parent._children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current._children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = _localRotation * Vector3.Scale(_localScale, p) + _localPosition;
            return _parent == null ? local : _parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = _parent == null ? p : _parent.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(_localRotation) * (inParent - _localPosition);
            return new Vector3(Div(v.x, _localScale.x), Div(v.y, _localScale.y), Div(v.z, _localScale.z));
        }

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public void LookAt(Transform target) => LookAt(target.position);

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d != Vector3.zero)
            {
                rotation = Quaternion.LookRotation(d);
            }
        }

        public void Rotate(Vector3 eulers) => _localRotation = _localRotation * Quaternion.Euler(eulers);

        public void Rotate(Vector3 axis, float angle) => _localRotation = _localRotation * Quaternion.AngleAxis(angle, axis);

        private static float Div(float a, float b) => b == 0f ? 0f : a / b;
    }
}
