// Stand-in for Unity's physics: oriented box and capsule colliders, a plain rigidbody integrator that rests on boxes, raycasts and trigger events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public struct ContactPoint
    {
        public Vector3 normal;
    }

    public class Collision
    {
        /// <summary>
        /// In this stub the contacts stay an empty array; Unity fills them with the points where
        /// the colliders touch.
        /// </summary>
        public ContactPoint[] contacts = new ContactPoint[0];
    }

    // A collider's world shape: an oriented box (c, ax, h) or a capsule (segment a-b, radius r).
    internal sealed class Shape
    {
        public bool capsule;
        public Vector3 c, a, b;
        public Vector3[] ax = new Vector3[3];
        public float[] h = new float[3];
        public float r, bound;
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal abstract Shape World();

        internal static Vector3 Axis(int i) { return new Vector3(i == 0 ? 1 : 0, i == 1 ? 1 : 0, i == 2 ? 1 : 0); }
        internal static float Comp(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1f, 1f, 1f);

        internal override Shape World()
        {
            Transform t = transform;
            Quaternion q = t.rotation;
            Vector3 s = t.lossyScale, e = Vector3.Scale(size, s);
            var sh = new Shape { c = t.position + q * Vector3.Scale(center, s) };
            for (int i = 0; i < 3; i++)
            {
                sh.ax[i] = q * Axis(i);
                sh.h[i] = Math.Abs(Comp(e, i)) * 0.5f;
            }
            sh.bound = (float)Math.Sqrt(sh.h[0] * sh.h[0] + sh.h[1] * sh.h[1] + sh.h[2] * sh.h[2]);
            return sh;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float height = 2f, radius = 0.5f;
        public int direction = 1;

        internal override Shape World()
        {
            Transform t = transform;
            Quaternion q = t.rotation;
            Vector3 s = t.lossyScale;
            float sa = Math.Abs(Comp(s, direction));
            float sr = Math.Max(Math.Abs(Comp(s, (direction + 1) % 3)), Math.Abs(Comp(s, (direction + 2) % 3)));
            float r = radius * sr, half = Math.Max(height * sa * 0.5f - r, 0f);
            Vector3 c = t.position + q * Vector3.Scale(center, s), w = q * Axis(direction);
            return new Shape { capsule = true, c = c, a = c - w * half, b = c + w * half, r = r, bound = half + r };
        }
    }

    public class Rigidbody : Component
    {
        Vector3 accel, dv;
        public Vector3 velocity { get; set; }
        public bool useGravity = true;
        public bool isKinematic;
        public float mass = 1f;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: accel = accel + force / mass; break;
                case ForceMode.Acceleration: accel = accel + force; break;
                case ForceMode.Impulse: dv = dv + force / mass; break;
                default: dv = dv + force; break;
            }
        }

        // Applies the forces gathered since the last step, gravity, and moves the body; false if kinematic.
        internal bool Integrate(float dt)
        {
            Vector3 a = accel + (useGravity ? Physics.gravity : Vector3.zero), d = dv;
            accel = dv = Vector3.zero;
            if (isKinematic) return false;
            // Only position is integrated, so a body never rotates; in Unity, contacts and torques
            // turn any body whose rotation is not frozen.
            velocity = velocity + d + a * dt;
            transform.position = transform.position + velocity * dt;
            return true;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        // A collider with the rigidbody it belongs to, and its world shape (kept for the frame unless it moves with a body).
        sealed class Entry
        {
            public Collider c;
            public Rigidbody rb;
            public Shape shape;
            public Shape Shape { get { return shape ?? (shape = c.World()); } }
            public bool Live { get { return c != null && c.enabled && c.gameObject.activeInHierarchy; } }
        }

        static List<Entry> all = new List<Entry>();
        static int allFrame = -1;
        static List<(Collider trigger, Collider other)> inside = new List<(Collider, Collider)>();

        static Physics() { Engine.Resetting += () => { inside.Clear(); allFrame = -1; gravity = new Vector3(0f, -9.81f, 0f); }; }

        // Every collider under the live scene roots, gathered at most once a frame.
        static List<Entry> All()
        {
            if (allFrame != Time.frameCount)
            {
                all.Clear();
                var owners = new Dictionary<Collider, Rigidbody>();
                foreach (var g in Engine.Roots())
                {
                    foreach (var c in g.GetComponentsInChildren<Collider>(true)) all.Add(new Entry { c = c });
                    foreach (var rb in g.GetComponentsInChildren<Rigidbody>(true))
                        foreach (var c in rb.GetComponentsInChildren<Collider>(true)) owners[c] = rb;
                }
                foreach (var e in all) owners.TryGetValue(e.c, out e.rb);
                allFrame = Time.frameCount;
            }
            return all;
        }

        static bool Live(Collider c) { return c != null && c.enabled && c.gameObject.activeInHierarchy; }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -5)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            bool found = false;
            foreach (var e in All())
            {
                Collider c = e.c;
                // Triggers are always skipped here; in Unity, raycasts hit trigger colliders by
                // default unless queriesHitTriggers is turned off.
                if (c == null || c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0 || !e.Live) continue;
                if (e.rb != null) e.shape = null; // bodies may have been moved since
                Shape s = e.Shape;
                Vector3 m = s.c - origin;
                float along = Vector3.Dot(m, dir);
                if (along + s.bound < 0f || m.sqrMagnitude - along * along > s.bound * s.bound) continue;
                float t;
                Vector3 n;
                if (!(s.capsule ? RayCapsule(s, origin, dir, out t, out n) : RayBox(s, origin, dir, out t, out n)) || t > best) continue;
                best = t;
                found = true;
                hitInfo = new RaycastHit { point = origin + dir * t, normal = n, distance = t, collider = c };
            }
            return found;
        }

        /// <summary>
        /// Solid contacts send no OnCollisionEnter, OnCollisionStay or OnCollisionExit messages
        /// here; Unity sends them, with a filled Collision, when a moving rigidbody touches another
        /// solid collider.
        /// </summary>
        internal static void Step(float dt)
        {
            allFrame = -1;
            var live = All().FindAll(e => e.Live);
            var bodies = live.FindAll(e => e.rb != null);
            var boxes = live.FindAll(e => !e.c.isTrigger && e.c is BoxCollider);

            foreach (var root in Engine.Roots())
                foreach (var rb in root.GetComponentsInChildren<Rigidbody>(false))
                    if (rb.Integrate(dt)) Resolve(rb, bodies, boxes);

            // Trigger pairs need a rigidbody on one side; a pair of two bodies is looked at once.
            var now = new List<(Collider, Collider)>();
            var nowSet = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < bodies.Count; i++)
                foreach (var o in live)
                {
                    Collider A = bodies[i].c, B = o.c;
                    if ((!A.isTrigger && !B.isTrigger) || o.rb == bodies[i].rb || (o.rb != null && bodies.IndexOf(o) <= i)) continue;
                    if (!Overlap(bodies[i].Shape, o.Shape)) continue;
                    var key = A.isTrigger ? (A, B) : (B, A);
                    if (nowSet.Add(key)) now.Add(key);
                }
            var was = new HashSet<(Collider, Collider)>(inside);
            var before = inside;
            inside = now;
            // Only enter and exit messages are sent; Unity also sends OnTriggerStay every physics
            // step while a pair keeps overlapping.
            foreach (var k in now) if (!was.Contains(k)) Send("OnTriggerEnter", k.Item1, k.Item2);
            foreach (var k in before) if (!nowSet.Contains(k) && Live(k.trigger) && Live(k.other)) Send("OnTriggerExit", k.trigger, k.other);
        }

        // Each side hears of the other at its collider's object and, as in Unity, at its rigidbody's object too.
        static void Send(string message, Collider trigger, Collider other)
        {
            Deliver(message, trigger, other);
            Deliver(message, other, trigger);
        }

        static void Deliver(string message, Collider to, Collider arg)
        {
            if (to == null || arg == null) return;
            GameObject g = to.gameObject;
            Rigidbody rb = to.attachedRigidbody;
            g.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (rb != null && rb.gameObject != g && arg != null) rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        // Pushes the body's own solid colliders out of every other solid box, dropping the velocity into it.
        static void Resolve(Rigidbody rb, List<Entry> bodies, List<Entry> boxes)
        {
            var mine = bodies.FindAll(e => e.rb == rb);
            foreach (var e in mine) e.shape = null;
            foreach (var me in mine)
            {
                if (me.c.isTrigger) continue;
                // Only box colliders are pushed against, so a body passes through any capsule
                // collider; in Unity it would collide with it.
                foreach (var o in boxes)
                {
                    if (o.rb == rb) continue;
                    Shape s = me.Shape, box = o.Shape;
                    if ((s.c - box.c).magnitude > s.bound + box.bound) continue;
                    Vector3 n;
                    float depth;
                    if (!(s.capsule ? CapsuleBox(s, box, out n, out depth) : BoxBox(s, box, out n, out depth))) continue;
                    // Only this body moves, by the whole depth and whatever the masses, and a body
                    // hit through its box collider stays put; Unity's solver pushes two dynamic
                    // bodies apart according to their masses.
                    rb.transform.position = rb.transform.position + n * depth;
                    float vn = Vector3.Dot(rb.velocity, n);
                    // Only the part of the velocity that points into the box is removed, and the
                    // sliding part is kept, so there is no friction; Unity's default material
                    // applies friction.
                    if (vn < 0f) rb.velocity = rb.velocity - n * vn;
                    foreach (var e in mine) e.shape = null;
                }
            }
        }

        static bool Overlap(Shape x, Shape y)
        {
            if ((x.c - y.c).magnitude > x.bound + y.bound) return false;
            Vector3 n;
            float d;
            if (!x.capsule && !y.capsule) return BoxBox(x, y, out n, out d);
            if (x.capsule && y.capsule)
            {
                float t = Deepest(u => SegDist(x.a + (x.b - x.a) * u, y.a, y.b));
                return SegDist(x.a + (x.b - x.a) * t, y.a, y.b) < x.r + y.r;
            }
            return x.capsule ? CapsuleBox(x, y, out n, out d) : CapsuleBox(y, x, out n, out d);
        }

        // Ternary search for the minimum of a convex function on [0, 1].
        static float Deepest(Func<float, float> f)
        {
            float lo = 0f, hi = 1f;
            for (int k = 0; k < 40; k++)
            {
                float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                if (f(m1) <= f(m2)) hi = m2; else lo = m1;
            }
            return (lo + hi) * 0.5f;
        }

        static float SegDist(Vector3 p, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a;
            float len2 = ab.sqrMagnitude;
            float t = len2 > 0f ? Math.Max(0f, Math.Min(1f, Vector3.Dot(p - a, ab) / len2)) : 0f;
            return (p - (a + ab * t)).magnitude;
        }

        // Signed distance from p to the box: negative inside.
        static float BoxDist(Shape box, Vector3 p)
        {
            float outside = 0f, inner = float.MinValue;
            for (int i = 0; i < 3; i++)
            {
                float q = Math.Abs(Vector3.Dot(p - box.c, box.ax[i])) - box.h[i];
                if (q > 0f) outside += q * q;
                inner = Math.Max(inner, q);
            }
            return (float)Math.Sqrt(outside) + Math.Min(inner, 0f);
        }

        // Normal from the box toward the capsule's deepest point, and how far the capsule must move out.
        static bool CapsuleBox(Shape cap, Shape box, out Vector3 n, out float depth)
        {
            float t = Deepest(u => BoxDist(box, cap.a + (cap.b - cap.a) * u));
            Vector3 p = cap.a + (cap.b - cap.a) * t;
            float d = BoxDist(box, p);
            depth = cap.r - d;
            n = Vector3.up;
            if (depth <= 0f) return false;
            Vector3 q = box.c;
            int k = 0;
            float most = float.MinValue;
            for (int i = 0; i < 3; i++)
            {
                float l = Vector3.Dot(p - box.c, box.ax[i]);
                q = q + box.ax[i] * Math.Max(-box.h[i], Math.Min(box.h[i], l));
                if (Math.Abs(l) - box.h[i] > most) { most = Math.Abs(l) - box.h[i]; k = i; n = l < 0f ? -box.ax[i] : box.ax[i]; }
            }
            if (d > 1e-5f) n = (p - q).normalized;
            return true;
        }

        // Separating axes; on overlap, the axis of least overlap pointing from box b toward box a.
        static bool BoxBox(Shape a, Shape b, out Vector3 n, out float depth)
        {
            n = Vector3.up;
            depth = float.MaxValue;
            Vector3 d = b.c - a.c;
            for (int i = 0; i < 15; i++)
            {
                Vector3 L = i < 3 ? a.ax[i] : i < 6 ? b.ax[i - 3] : Vector3.Cross(a.ax[(i - 6) / 3], b.ax[(i - 6) % 3]);
                float len = L.magnitude;
                if (len < 1e-5f) continue;
                L = L / len;
                float ra = 0f, rb = 0f, dist = Vector3.Dot(d, L);
                for (int k = 0; k < 3; k++)
                {
                    ra += a.h[k] * Math.Abs(Vector3.Dot(a.ax[k], L));
                    rb += b.h[k] * Math.Abs(Vector3.Dot(b.ax[k], L));
                }
                float o = ra + rb - Math.Abs(dist);
                if (o <= 0f) return false;
                if (o < depth) { depth = o; n = dist > 0f ? -L : L; }
            }
            return true;
        }

        // Slabs; a ray starting inside the box does not hit it, as in Unity.
        static bool RayBox(Shape s, Vector3 o, Vector3 dir, out float t, out Vector3 n)
        {
            float t0 = float.MinValue, t1 = float.MaxValue;
            t = 0f;
            n = Vector3.up;
            for (int i = 0; i < 3; i++)
            {
                float lo = Vector3.Dot(o - s.c, s.ax[i]), ld = Vector3.Dot(dir, s.ax[i]);
                if (Math.Abs(ld) < 1e-8f)
                {
                    if (Math.Abs(lo) > s.h[i]) return false;
                    continue;
                }
                float ta = (-s.h[i] - lo) / ld, tb = (s.h[i] - lo) / ld;
                if (ta > tb) { float x = ta; ta = tb; tb = x; }
                if (ta > t0) { t0 = ta; n = ld > 0f ? -s.ax[i] : s.ax[i]; }
                t1 = Math.Min(t1, tb);
                if (t0 > t1) return false;
            }
            t = t0;
            return t0 >= 0f;
        }

        static bool RayCapsule(Shape s, Vector3 o, Vector3 dir, out float t, out Vector3 n)
        {
            t = float.MaxValue;
            n = Vector3.up;
            Vector3 ab = s.b - s.a;
            float len = ab.magnitude;
            if (len > 1e-6f)
            {
                Vector3 u = ab / len, m = o - s.a;
                Vector3 dp = dir - u * Vector3.Dot(dir, u), mp = m - u * Vector3.Dot(m, u);
                float A = Vector3.Dot(dp, dp), B = Vector3.Dot(mp, dp), C = Vector3.Dot(mp, mp) - s.r * s.r, disc = B * B - A * C;
                if (A > 1e-12f && disc >= 0f)
                {
                    float tc = (-B - (float)Math.Sqrt(disc)) / A, along = Vector3.Dot(m + dir * tc, u);
                    if (tc >= 0f && along >= 0f && along <= len) { t = tc; n = (mp + dp * tc).normalized; }
                }
            }
            foreach (var c in new[] { s.a, s.b })
            {
                Vector3 m = o - c;
                float B = Vector3.Dot(m, dir), disc = B * B - (m.sqrMagnitude - s.r * s.r);
                if (disc < 0f) continue;
                float ts = -B - (float)Math.Sqrt(disc);
                if (ts >= 0f && ts < t) { t = ts; n = (m + dir * ts).normalized; }
            }
            return t < float.MaxValue;
        }
    }
}
