// Stand-in for Unity's 2D physics (Rigidbody2D, Collider2D, Physics2D, HingeJoint2D...): plain, not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity, mass = 1f, gravityScale = 1f;
        public bool isKinematic;

        /// <summary>
        /// Divides the torque by mass, where Unity divides by the body's rotational inertia. It
        /// also clamps the result to ±3600 degrees per second.
        /// </summary>
        public void AddTorque(float torque)
        {
            angularVelocity = Mathf.Clamp(angularVelocity + torque / Mathf.Max(mass, 0.01f) * Time.fixedDeltaTime * Mathf.Rad2Deg, -3600f, 3600f);
        }
    }

    // One convex piece of a collider in world space (polygon v, or circle c/r), with its AABB.
    internal sealed class Shape
    {
        public Vector2[] v; public Vector2 c, lo, hi; public float r;

        public Shape(Vector2[] pts, Vector2 center, float rad)
        {
            v = pts; c = center; r = rad;
            if (v == null) { lo = c - new Vector2(r, r); hi = c + new Vector2(r, r); return; }
            lo = hi = v[0]; c = Vector2.zero;
            foreach (var p in v) { lo = Shape.Mn(lo, p); hi = Shape.Mx(hi, p); c += p; }
            c /= v.Length;
        }

        internal static Vector2 Mn(Vector2 a, Vector2 b) => new Vector2(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y));
        internal static Vector2 Mx(Vector2 a, Vector2 b) => new Vector2(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));

        public void Move(Vector2 d)
        {
            c += d; lo += d; hi += d;
            if (v != null) for (int i = 0; i < v.Length; i++) v[i] += d;
        }

        public bool Contains(Vector2 p)
        {
            if (v == null) return (p - c).sqrMagnitude <= r * r;
            bool inside = false;
            for (int i = 0, j = v.Length - 1; i < v.Length; j = i++)
                if ((v[i].y > p.y) != (v[j].y > p.y) && p.x < (v[j].x - v[i].x) * (p.y - v[i].y) / (v[j].y - v[i].y) + v[i].x) inside = !inside;
            return inside;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        [SerializeField] protected Vector2 m_Offset;
        [SerializeField] bool m_Fit;

        public Vector2 offset { get { Fit(); return m_Offset; } }
        public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>();

        public Bounds bounds
        {
            get
            {
                var s = World();
                if (s.Count == 0) return new Bounds(transform.position, Vector3.zero);
                Vector2 lo = s[0].lo, hi = s[0].hi;
                foreach (var x in s) { lo = Shape.Mn(lo, x.lo); hi = Shape.Mx(hi, x.hi); }
                Vector2 c = (lo + hi) * 0.5f;
                return new Bounds(new Vector3(c.x, c.y, transform.position.z), hi - lo);
            }
        }

        public bool OverlapPoint(Vector2 point)
        {
            foreach (var s in World()) if (s.Contains(point)) return true;
            return false;
        }

        // Unity sizes a new collider to the sprite on its object; done on first use here.
        protected void Fit()
        {
            if (m_Fit) return;
            m_Fit = true;
            var sr = GetComponent<SpriteRenderer>();
            if (sr && sr.sprite) FitTo(sr.sprite.bounds);
        }

        internal virtual void FitTo(Bounds b) { }
        internal abstract void Shapes(List<Shape> o);
        internal List<Shape> World() { Fit(); var o = new List<Shape>(); Shapes(o); return o; }
        internal Vector2 W(Vector2 local) => transform.TransformPoint(local + m_Offset);

        internal Shape Poly(Vector2[] local)
        {
            var v = new Vector2[local.Length];
            for (int i = 0; i < v.Length; i++) v[i] = W(local[i]);
            return new Shape(v, default, 0f);
        }

        internal static Vector2[] Box(Vector2 c, Vector2 e) =>
            new[] { c + new Vector2(-e.x, -e.y), c + new Vector2(e.x, -e.y), c + new Vector2(e.x, e.y), c + new Vector2(-e.x, e.y) };
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = Vector2.one;
        public Vector2 size { get { Fit(); return m_Size; } }
        internal override void FitTo(Bounds b) { m_Size = b.size; m_Offset = b.center; }
        internal override void Shapes(List<Shape> o) => o.Add(Poly(Box(Vector2.zero, m_Size * 0.5f)));
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] float m_Radius = 0.5f;
        public float radius { get { Fit(); return m_Radius; } set { Fit(); m_Radius = value; } }
        internal override void FitTo(Bounds b) { m_Radius = b.size.x * 0.5f; m_Offset = b.center; }

        internal override void Shapes(List<Shape> o)
        {
            Vector3 s = transform.lossyScale;
            o.Add(new Shape(null, W(Vector2.zero), m_Radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y))));
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        [SerializeField] Vector2[] m_Points = Box(Vector2.zero, new Vector2(0.5f, 0.5f));

        public Vector2[] points { get { Fit(); return (Vector2[])m_Points.Clone(); } set { Fit(); m_Points = (Vector2[])value.Clone(); } }
        /// <summary>
        /// The fitted outline is the sprite's bounding box, where Unity traces the sprite's own
        /// outline.
        /// </summary>
        internal override void FitTo(Bounds b) { m_Points = Box(b.center, b.extents); }

        internal override void Shapes(List<Shape> o)
        {
            if (m_Points.Length >= 3) o.Add(Poly(m_Points));
        }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public float distance { get; internal set; }
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
    }

    public class HingeJoint2D : Joint2D
    {
        public Vector2 anchor, connectedAnchor;
        [NonSerialized] bool m_Configured;

        internal bool Broken => (object)connectedBody != null && !connectedBody;

        internal void Configure()
        {
            if (m_Configured) return;
            m_Configured = true;
            Vector3 wa = transform.TransformPoint(anchor);
            connectedAnchor = connectedBody ? (Vector2)connectedBody.transform.InverseTransformPoint(wa) : (Vector2)wa;
        }

        internal Vector2 WorldAnchor => transform.TransformPoint(anchor);
        internal Vector2 Target => connectedBody ? (Vector2)connectedBody.transform.TransformPoint(connectedAnchor) : connectedAnchor;

        // Moves the body so its anchor sits on the connected anchor; the body may still turn.
        internal void Fix(Rigidbody2D rb)
        {
            Vector2 d = Target - WorldAnchor;
            transform.position += new Vector3(d.x, d.y, 0f);
            rb.velocity = Vector2.zero;
        }

        // Plain pendulum: gravity turns a body hanging on one hinge about that hinge.
        internal void Swing(Rigidbody2D rb, Vector2 g, float h)
        {
            var c = GetComponent<Collider2D>();
            Vector2 com = c ? (Vector2)c.bounds.center : (Vector2)transform.position;
            Vector2 r = com - WorldAnchor;
            float den = r.sqrMagnitude + (c ? c.bounds.size.sqrMagnitude / 12f : 0f);
            if (den > 1e-4f) rb.angularVelocity += (r.x * g.y - r.y * g.x) / den * Mathf.Rad2Deg * h;
            rb.angularVelocity /= 1f + 0.05f * h;
        }
    }

    public static class Physics2D
    {
        /// <summary>
        /// Gravity is fixed in this stub, while scripts in Unity can set Physics2D.gravity.
        /// </summary>
        public static readonly Vector2 gravity = new Vector2(0f, -9.81f);
        const float Skin = 0.01f, MaxMove = 0.15f;
        static HashSet<(Collider2D, Collider2D)> s_Touch = new HashSet<(Collider2D, Collider2D)>(), s_Trig = new HashSet<(Collider2D, Collider2D)>();

        static Physics2D()
        {
            Engine.OnReset += () => { s_Touch.Clear(); s_Trig.Clear(); };
        }

        static List<Collider2D> Live()
        {
            var l = new List<Collider2D>();
            foreach (var c in Object.FindObjectsOfType<Collider2D>()) if (c.isActiveAndEnabled) l.Add(c);
            return l;
        }

        public static Collider2D OverlapPoint(Vector2 point)
        {
            foreach (var c in Live()) if (c.OverlapPoint(point)) return c;
            return null;
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
        {
            var hits = new List<RaycastHit2D>();
            Vector2 d = direction.normalized * distance;
            foreach (var c in Live())
            {
                float best = -1f;
                foreach (var s in c.World()) { float t = SegT(s, origin, d); if (t >= 0f && (best < 0f || t < best)) best = t; }
                if (best >= 0f) hits.Add(new RaycastHit2D { collider = c, distance = best * distance });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;

        // Fraction along p..p+d where the segment first touches s (0 if p is inside), or -1.
        static float SegT(Shape s, Vector2 p, Vector2 d)
        {
            if (s.Contains(p)) return 0f;
            if (s.v == null)
            {
                Vector2 f = p - s.c;
                float a = Vector2.Dot(d, d), b = 2f * Vector2.Dot(f, d), c = Vector2.Dot(f, f) - s.r * s.r, disc = b * b - 4f * a * c;
                if (a < 1e-12f || disc < 0f) return -1f;
                float t = (-b - Mathf.Sqrt(disc)) / (2f * a);
                return t >= 0f && t <= 1f ? t : -1f;
            }
            float best = -1f;
            for (int i = 0; i < s.v.Length; i++)
            {
                Vector2 a = s.v[i], e = s.v[(i + 1) % s.v.Length] - a;
                float den = Cross(d, e);
                if (Mathf.Abs(den) < 1e-12f) continue;
                float t = Cross(a - p, e) / den, u = Cross(a - p, d) / den;
                if (t >= 0f && t <= 1f && u >= 0f && u <= 1f && (best < 0f || t < best)) best = t;
            }
            return best;
        }

        static void Proj(Shape s, Vector2 ax, out float lo, out float hi)
        {
            if (s.v == null) { float d = Vector2.Dot(s.c, ax); lo = d - s.r; hi = d + s.r; return; }
            lo = float.MaxValue; hi = float.MinValue;
            foreach (var p in s.v) { float d = Vector2.Dot(p, ax); lo = Mathf.Min(lo, d); hi = Mathf.Max(hi, d); }
        }

        // SAT: overlap depth of a with b (negative when apart); n is the direction that pushes a out of b.
        static float Sat(Shape a, Shape b, out Vector2 n)
        {
            float best = float.MaxValue; Vector2 bn = Vector2.up;
            void Axis(Vector2 ax)
            {
                float m = ax.sqrMagnitude;
                if (m < 1e-12f) return;
                ax /= Mathf.Sqrt(m);
                Proj(a, ax, out float a0, out float a1); Proj(b, ax, out float b0, out float b1);
                if (b1 - a0 < best) { best = b1 - a0; bn = ax; }
                if (a1 - b0 < best) { best = a1 - b0; bn = -ax; }
            }
            void Edges(Shape s) { if (s.v != null) for (int i = 0; i < s.v.Length; i++) { Vector2 e = s.v[(i + 1) % s.v.Length] - s.v[i]; Axis(new Vector2(-e.y, e.x)); } }
            void Round(Shape s, Shape o)
            {
                if (s.v != null) return;
                if (o.v == null) { Axis(s.c - o.c); return; }
                Vector2 near = o.v[0];
                foreach (var p in o.v) if ((p - s.c).sqrMagnitude < (near - s.c).sqrMagnitude) near = p;
                Axis(s.c - near);
            }
            Edges(a); Edges(b); Round(a, b); Round(b, a);
            if (best == float.MaxValue) best = a.r + b.r;
            n = bn;
            return best;
        }

        static float Depth(List<Shape> A, List<Shape> B, out Vector2 n)
        {
            float best = float.NegativeInfinity; n = Vector2.up;
            foreach (var a in A)
                foreach (var b in B)
                {
                    if (a.lo.x > b.hi.x + Skin || b.lo.x > a.hi.x + Skin || a.lo.y > b.hi.y + Skin || b.lo.y > a.hi.y + Skin) continue;
                    float d = Sat(a, b, out Vector2 m);
                    if (d > best) { best = d; n = m; }
                }
            return best;
        }

        static bool Dyn(Rigidbody2D rb) => rb && !rb.isKinematic;
        static Vector2 Vel(Rigidbody2D rb) => rb ? rb.velocity : Vector2.zero;
        // Bodies joined by a hinge do not collide (Unity's enableCollision is off by default).
        static bool Linked(Rigidbody2D a, Rigidbody2D b, Dictionary<Rigidbody2D, List<HingeJoint2D>> pins)
        {
            bool J(Rigidbody2D x, Rigidbody2D y) => (object)x != null && pins.TryGetValue(x, out var l) && l.Exists(j => ReferenceEquals(j.connectedBody, y));
            return (object)a != null && (object)b != null && (J(a, b) || J(b, a));
        }

        static bool Has(HashSet<(Collider2D, Collider2D)> s, (Collider2D a, Collider2D b) k) => s.Contains(k) || s.Contains((k.b, k.a));

        // Deepest overlap of rb's solid colliders with things that do not give way (no body, kinematic or pinned).
        static float Pen(Rigidbody2D rb, List<Collider2D> cols, Dictionary<Rigidbody2D, List<HingeJoint2D>> pins)
        {
            float m = float.NegativeInfinity;
            foreach (var a in cols)
            {
                if (a.isTrigger || !ReferenceEquals(a.attachedRigidbody, rb)) continue;
                var sa = a.World();
                foreach (var b in cols)
                {
                    var r = b.attachedRigidbody;
                    if (b.isTrigger || ReferenceEquals(r, rb) || (Dyn(r) && !pins.ContainsKey(r)) || Linked(rb, r, pins)) continue;
                    m = Mathf.Max(m, Depth(sa, b.World(), out _));
                }
            }
            return m;
        }

        internal static void Step(float dt)
        {
            if (dt <= 0f) return;
            var cols = Live();
            var bodies = new List<Rigidbody2D>(Object.FindObjectsOfType<Rigidbody2D>());
            var pins = new Dictionary<Rigidbody2D, List<HingeJoint2D>>();
            foreach (var j in Object.FindObjectsOfType<HingeJoint2D>())
            {
                var rb = j ? j.GetComponent<Rigidbody2D>() : null;
                if (!j || !j.isActiveAndEnabled || !Dyn(rb) || j.Broken) continue;
                j.Configure();
                if (!pins.TryGetValue(rb, out var l)) pins[rb] = l = new List<HingeJoint2D>();
                l.Add(j);
            }

            float move = 0f;
            foreach (var c in cols)
            {
                var rb = c.attachedRigidbody;
                if (!rb) continue;
                var bb = c.bounds;
                float r = bb.extents.magnitude + ((Vector2)(bb.center - rb.transform.position)).magnitude;
                move = Mathf.Max(move, (rb.velocity.magnitude + Mathf.Abs(rb.angularVelocity) * Mathf.Deg2Rad * r) * dt);
            }
            int n = Mathf.Clamp(Mathf.CeilToInt(move / MaxMove), 1, 32);
            float h = dt / n;

            var touch = new HashSet<(Collider2D, Collider2D)>();
            var trig = new HashSet<(Collider2D, Collider2D)>();
            for (int s = 0; s < n; s++)
            {
                foreach (var b in bodies)
                {
                    pins.TryGetValue(b, out var js);
                    int hc = js == null ? 0 : js.Count;
                    if (!b.isKinematic)
                    {
                        Vector2 g = gravity * b.gravityScale;
                        b.velocity += g * h;
                        if (hc >= 2) b.angularVelocity = 0f;
                        else if (hc == 1) js[0].Swing(b, g, h);
                    }
                    float turn = b.angularVelocity * h;
                    float before = hc == 1 && turn != 0f ? Pen(b, cols, pins) : 0f;
                    Vector2 dp = b.velocity * h;
                    if (dp != Vector2.zero) b.transform.position += new Vector3(dp.x, dp.y, 0f);
                    if (turn != 0f) b.transform.Rotate(0f, 0f, turn);
                    if (hc > 0) foreach (var j in js) j.Fix(b);
                    if (hc == 1 && turn != 0f)
                    {
                        float after = Pen(b, cols, pins);
                        if (after > Skin && after > before + 1e-4f) { b.transform.Rotate(0f, 0f, -turn); js[0].Fix(b); b.angularVelocity = 0f; }
                    }
                }
                Contacts(cols, pins, touch, trig);
            }

            // Collision pairs get only OnCollisionEnter2D, once on the step they start touching.
            // Unity also sends OnCollisionStay2D and OnCollisionExit2D, which never arrive here.
            foreach (var k in touch)
            {
                if (Has(s_Touch, k)) continue;
                Hit(k.Item1, k.Item2);
                Hit(k.Item2, k.Item1);
            }
            s_Touch = touch;
            foreach (var k in trig)
            {
                string m = Has(s_Trig, k) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                Send(k.Item1, m, k.Item2); Send(k.Item2, m, k.Item1);
            }
            foreach (var k in s_Trig)
                if (!Has(trig, k)) { Send(k.Item1, "OnTriggerExit2D", k.Item2); Send(k.Item2, "OnTriggerExit2D", k.Item1); }
            s_Trig = trig;
        }

        static void Send(Collider2D to, string method, object arg)
        {
            if (to && to.gameObject) to.gameObject.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
        }

        static void Hit(Collider2D self, Collider2D other)
        {
            if (!self || !other) return;
            Send(self, "OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject });
        }

        static void Contacts(List<Collider2D> cols, Dictionary<Rigidbody2D, List<HingeJoint2D>> pins,
            HashSet<(Collider2D, Collider2D)> touch, HashSet<(Collider2D, Collider2D)> trig)
        {
            int n = cols.Count;
            var sh = new List<Shape>[n];
            var rbs = new Rigidbody2D[n];
            for (int i = 0; i < n; i++) { sh[i] = cols[i].World(); rbs[i] = cols[i].attachedRigidbody; }
            bool Movable(Rigidbody2D r) => Dyn(r) && !pins.ContainsKey(r);
            void Shift(Rigidbody2D r, Vector2 d)
            {
                r.transform.position += new Vector3(d.x, d.y, 0f);
                for (int k = 0; k < n; k++) if (ReferenceEquals(rbs[k], r)) foreach (var s in sh[k]) s.Move(d);
            }

            for (int it = 0; it < 3; it++)
                for (int i = 0; i < n; i++)
                    for (int j = i + 1; j < n; j++)
                    {
                        Collider2D a = cols[i], b = cols[j];
                        Rigidbody2D ra = rbs[i], rb = rbs[j];
                        if ((object)ra == null && (object)rb == null || ReferenceEquals(ra, rb)) continue;
                        bool isTrig = a.isTrigger || b.isTrigger;
                        if (isTrig && it > 0 || !isTrig && (!Dyn(ra) && !Dyn(rb) || Linked(ra, rb, pins))) continue;
                        float d = Depth(sh[i], sh[j], out Vector2 nrm);
                        if (isTrig) { if (d > 0f) trig.Add((a, b)); continue; }
                        if (d <= -Skin) continue;
                        touch.Add((a, b));
                        bool mA = Movable(ra), mB = Movable(rb);
                        if (!mA && !mB) continue;
                        float ma = mA ? Mathf.Max(ra.mass, 1e-4f) : 0f, mb = mB ? Mathf.Max(rb.mass, 1e-4f) : 0f;
                        if (d > 0f)
                        {
                            float wa = mA ? (mB ? mb / (ma + mb) : 1f) : 0f;
                            if (mA) Shift(ra, nrm * (d * wa));
                            if (mB) Shift(rb, -nrm * (d * (1f - wa)));
                        }
                        // Only the approaching part of the relative velocity along the normal is
                        // cancelled, and the sideways velocity stays. Bodies therefore slide with
                        // no friction and no bounce, whereas Unity applies friction by default.
                        float vn = Vector2.Dot(Vel(ra) - Vel(rb), nrm);
                        if (vn >= 0f) continue;
                        if (mA && mB) { float imp = -vn / (1f / ma + 1f / mb); ra.velocity += nrm * (imp / ma); rb.velocity -= nrm * (imp / mb); }
                        else if (mA) ra.velocity -= nrm * vn;
                        else rb.velocity += nrm * vn;
                    }
        }
    }
}
