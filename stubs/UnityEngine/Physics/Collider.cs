// Stand-in for the Unity engine (UnityEngine.Collider and the 3D colliders): world bounds from the transform, used by Physics;
// isTrigger, center and size are serialized as Unity's m_IsTrigger, m_Center, m_Size, so prefab data can give them.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set => _enabled = value;
        }

        [SerializeField] private bool m_IsTrigger;

        public bool isTrigger
        {
            get => m_IsTrigger;
            set => m_IsTrigger = value;
        }

        public Bounds bounds => WorldBounds();

        internal bool IsLive => this != null && _enabled && gameObject.activeInHierarchy;

        internal virtual Bounds WorldBounds() => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private Vector3 m_Size = new Vector3(1f, 1f, 1f);

        public Vector3 center
        {
            get => m_Center;
            set => m_Center = value;
        }

        public Vector3 size
        {
            get => m_Size;
            set => m_Size = value;
        }

        internal override Bounds WorldBounds() => Bounds.OfBox(transform, center, size);
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;

        /// <summary>
        /// Always upright along Y here; Unity's capsule can also lie along X or Z.
        /// </summary>
        internal override Bounds WorldBounds() =>
            Bounds.OfBox(transform, center, new Vector3(radius * 2f, Math.Max(height, radius * 2f), radius * 2f));
    }

    public class BoxCollider2D : Behaviour
    {
    }
}
