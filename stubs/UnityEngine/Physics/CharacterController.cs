// Stand-in for the Unity engine (UnityEngine.CharacterController): Move shifts the transform and lands it on top of solid colliders below, skinWidth above them as Unity keeps it;
// center is serialized as Unity's m_Center, so prefab data can give it.
using System;

namespace UnityEngine
{
    public class CharacterController : Collider
    {
        [SerializeField] private Vector3 m_Center;

        public Vector3 center
        {
            get => m_Center;
            set => m_Center = value;
        }

        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public float skinWidth { get; set; } = 0.08f;
        public bool isGrounded { get; private set; }

        internal override Bounds WorldBounds() =>
            Bounds.OfBox(transform, center, new Vector3(radius * 2f, Math.Max(height, radius * 2f), radius * 2f));

        public void Move(Vector3 motion)
        {
            float before = WorldBounds().min.y;
            transform.position = transform.position + motion;
            isGrounded = false;
            // Only downward or flat moves are checked, and only against tops; unlike Unity,
            // sideways moves pass through colliders.
            if (motion.y <= 0f && enabled)
            {
                Bounds own = WorldBounds();
                float top = float.NegativeInfinity;
                foreach (Collider other in Physics.LiveColliders())
                {
                    if (other == this || other.isTrigger)
                    {
                        continue;
                    }
                    Bounds b = other.WorldBounds();
                    bool overlapXz = own.min.x <= b.max.x && own.max.x >= b.min.x && own.min.z <= b.max.z && own.max.z >= b.min.z;
                    if (overlapXz && own.min.y <= b.max.y + skinWidth && before >= b.max.y - 0.01f)
                    {
                        top = Math.Max(top, b.max.y);
                    }
                }
                if (!float.IsNegativeInfinity(top))
                {
                    Vector3 p = transform.position;
                    transform.position = new Vector3(p.x, p.y + (top + skinWidth - own.min.y), p.z);
                    isGrounded = true;
                }
            }
            Physics.UpdateTriggers(this);
        }
    }
}
