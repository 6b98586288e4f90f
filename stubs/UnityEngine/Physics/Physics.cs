// Stand-in for the Unity engine (UnityEngine.Physics): rays and spheres tested against the world bounds of live colliders; trigger enter/exit from overlapping bounds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        private static readonly HashSet<(Collider, Collider)> Touching = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask, queryTriggerInteraction, out hitInfo);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Cast(origin, direction.normalized, 0f, maxDistance, layerMask, queryTriggerInteraction, out hitInfo);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Cast(origin, direction.normalized, 0f, maxDistance, layerMask, queryTriggerInteraction, out _);

        public static RaycastHit[] RaycastAll(Ray ray) =>
            CastAll(ray.origin, ray.direction, 0f, float.PositiveInfinity, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal).ToArray();

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers) =>
            Cast(ray.origin, ray.direction, radius, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal, out hitInfo);

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers) =>
            CastAll(origin, direction.normalized, radius, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal).ToArray();

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = ~0) =>
            LiveColliders().Where(c => InMask(c, layerMask, QueryTriggerInteraction.UseGlobal) && c.WorldBounds().SqrDistance(position) <= radius * radius).ToArray();

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers) =>
            OverlapSphere(position, radius, layerMask).Length > 0;

        internal static List<Collider> LiveColliders() => Object.FindObjectsOfType<Collider>().Where(c => c.IsLive).ToList();

        internal static void UpdateTriggers(Collider subject = null)
        {
            List<Collider> live = LiveColliders();
            Touching.RemoveWhere(p => !p.Item1.IsLive || !p.Item2.IsLive);
            List<(Collider, Collider)> entered = new List<(Collider, Collider)>();
            List<(Collider, Collider)> exited = new List<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i];
                    Collider b = live[j];
                    // Here a pair needs only a trigger on one side and two separate GameObjects.
                    // Unity also requires a Rigidbody on at least one of the two colliders and
                    // applies the layer collision matrix. This stub checks neither.
                    if ((subject != null && a != subject && b != subject) || (!a.isTrigger && !b.isTrigger) || a.gameObject == b.gameObject)
                    {
                        continue;
                    }
                    (Collider, Collider) pair = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
                    bool overlap = Overlaps(a.WorldBounds(), b.WorldBounds());
                    if (overlap && Touching.Add(pair))
                    {
                        entered.Add(pair);
                    }
                    else if (!overlap && Touching.Remove(pair))
                    {
                        exited.Add(pair);
                    }
                }
            }
            // Only enter and exit messages are sent here; Unity also sends OnTriggerStay on every
            // physics step while a pair keeps overlapping.
            foreach ((Collider a, Collider b) in entered)
            {
                SendTrigger(a, "OnTriggerEnter", b);
                SendTrigger(b, "OnTriggerEnter", a);
            }
            foreach ((Collider a, Collider b) in exited)
            {
                SendTrigger(a, "OnTriggerExit", b);
                SendTrigger(b, "OnTriggerExit", a);
            }
        }

        private static void SendTrigger(Collider to, string message, Collider other)
        {
            Messages.Send(to.gameObject, message, other);
            for (Transform t = to.transform.parent; t != null; t = t.parent)
            {
                if (t.GetComponent<Rigidbody>() != null)
                {
                    Messages.Send(t.gameObject, message, other);
                    return;
                }
            }
        }

        private static bool Overlaps(Bounds a, Bounds b) =>
            a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y && a.min.z <= b.max.z && a.max.z >= b.min.z;

        private static bool InMask(Collider c, int layerMask, QueryTriggerInteraction q) =>
            (layerMask & (1 << c.gameObject.layer)) != 0 && !(c.isTrigger && q == QueryTriggerInteraction.Ignore);

        private static bool Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask,
            QueryTriggerInteraction q, out RaycastHit hit)
        {
            hit = default;
            List<RaycastHit> hits = CastAll(origin, direction, radius, maxDistance, layerMask, q);
            if (hits.Count == 0)
            {
                return false;
            }
            hit = hits.OrderBy(h => h.distance).First();
            return true;
        }

        private static List<RaycastHit> CastAll(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask,
            QueryTriggerInteraction q)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in LiveColliders())
            {
                if (!InMask(c, layerMask, q))
                {
                    continue;
                }
                Bounds b = c.WorldBounds();
                b.extents = b.extents + new Vector3(radius, radius, radius);
                if (b.SqrDistance(origin) <= 0f || !b.IntersectRay(origin, direction, out float distance) || distance > maxDistance)
                {
                    continue;
                }
                // The hit gets only its collider, point and distance here; Unity also fills in the
                // surface normal and other contact details.
                hits.Add(new RaycastHit { collider = c, point = origin + direction * distance, distance = distance });
            }
            return hits;
        }
    }
}
