// Stand-in for the Unity engine (UnityEngine.Bounds): an axis-aligned box.
using System;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }

        public Vector3 size => extents * 2f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;

        internal static Bounds FromPoints(Vector3[] points)
        {
            Vector3 lo = points[0];
            Vector3 hi = points[0];
            foreach (Vector3 p in points)
            {
                lo = new Vector3(Math.Min(lo.x, p.x), Math.Min(lo.y, p.y), Math.Min(lo.z, p.z));
                hi = new Vector3(Math.Max(hi.x, p.x), Math.Max(hi.y, p.y), Math.Max(hi.z, p.z));
            }
            return new Bounds((lo + hi) * 0.5f, hi - lo);
        }

        internal static Bounds OfBox(Transform t, Vector3 center, Vector3 size)
        {
            Vector3 e = size * 0.5f;
            Vector3[] corners = new Vector3[8];
            for (int i = 0; i < 8; i++)
            {
                Vector3 local = new Vector3(
                    center.x + ((i & 1) == 0 ? -e.x : e.x),
                    center.y + ((i & 2) == 0 ? -e.y : e.y),
                    center.z + ((i & 4) == 0 ? -e.z : e.z));
                corners[i] = t.TransformPoint(local);
            }
            return FromPoints(corners);
        }

        internal float SqrDistance(Vector3 p)
        {
            Vector3 lo = min;
            Vector3 hi = max;
            float dx = Math.Max(0f, Math.Max(lo.x - p.x, p.x - hi.x));
            float dy = Math.Max(0f, Math.Max(lo.y - p.y, p.y - hi.y));
            float dz = Math.Max(0f, Math.Max(lo.z - p.z, p.z - hi.z));
            return dx * dx + dy * dy + dz * dz;
        }

        internal bool IntersectRay(Vector3 origin, Vector3 dir, out float distance)
        {
            Vector3 lo = min;
            Vector3 hi = max;
            float tMin = 0f;
            float tMax = float.MaxValue;
            float[] o = { origin.x, origin.y, origin.z };
            float[] d = { dir.x, dir.y, dir.z };
            float[] l = { lo.x, lo.y, lo.z };
            float[] h = { hi.x, hi.y, hi.z };
            distance = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < l[i] || o[i] > h[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (l[i] - o[i]) / d[i];
                float t2 = (h[i] - o[i]) / d[i];
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
                if (tMin > tMax)
                {
                    return false;
                }
            }
            distance = tMin;
            return true;
        }
    }
}
