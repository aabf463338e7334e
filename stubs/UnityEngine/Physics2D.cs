// Stand-in for Unity's 2D physics (Unity engine): rigidbodies move by their velocity each fixed step, and a
// dynamic body stops, axis by axis, at a solid (non-trigger) collider of another body that it would enter (no
// bounce, mass or rotation); overlapping colliders raise OnTriggerEnter2D/Stay2D/Exit2D, and solid ones that
// touch OnCollisionEnter2D/Exit2D, as Unity does (at least one of the pair has a Rigidbody2D), and a collider
// that is disabled leaves its contacts; box overlaps and raycasts answer the queries. Shapes are axis-aligned boxes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Headless;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic,
        Static
    }

    public sealed class Rigidbody2D : Component
    {
        [SerializeField] RigidbodyType2D m_BodyType;
        [SerializeField] float m_Mass = 1f;
        [SerializeField] float m_LinearDrag;
        [SerializeField] float m_AngularDrag = 0.05f;
        [SerializeField] float m_GravityScale = 1f;
        Vector2 m_velocity;
        Vector2? m_movePosition;

        public Vector2 velocity
        {
            get { return m_velocity; }
            set { m_velocity = value; }
        }

        public RigidbodyType2D bodyType
        {
            get { return m_BodyType; }
        }

        public float mass
        {
            get { return m_Mass; }
            set { m_Mass = value; }
        }

        public float drag
        {
            get { return m_LinearDrag; }
            set { m_LinearDrag = value; }
        }

        public float angularDrag
        {
            get { return m_AngularDrag; }
            set { m_AngularDrag = value; }
        }

        public float gravityScale
        {
            get { return m_GravityScale; }
            set { m_GravityScale = value; }
        }

        public void AddForce(Vector2 force)
        {
            AddForce(force, ForceMode2D.Force);
        }

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic) return;
            float mass = m_Mass > 0f ? m_Mass : 1f;
            m_velocity += force * ((mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime) / mass);
        }

        public void MovePosition(Vector2 position)
        {
            m_movePosition = position;
        }

        /// <summary>Where the body goes this step: to its MovePosition target, else as far as its velocity carries it.</summary>
        internal Vector2 Simulate(float dt)
        {
            Vector2 position = transform.position;
            if (m_BodyType == RigidbodyType2D.Static) return position;
            if (m_movePosition.HasValue)
            {
                position = m_movePosition.Value;
                m_movePosition = null;
                return position;
            }
            if (m_BodyType == RigidbodyType2D.Dynamic && m_LinearDrag > 0f) m_velocity = m_velocity * (1f / (1f + m_LinearDrag * dt));
            return position + m_velocity * dt;
        }
    }

    public class Collider2D : Behaviour
    {
        [SerializeField] bool m_IsTrigger;
        [SerializeField] Vector2 m_Offset;
        [SerializeField] bool m_UsedByEffector;

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        public Vector2 offset
        {
            get { return m_Offset; }
            set { m_Offset = value; }
        }

        public bool usedByEffector
        {
            get { return m_UsedByEffector; }
            set { m_UsedByEffector = value; }
        }

        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector2 size = Size;
                var center = transform.position + new Vector3(m_Offset.x * scale.x, m_Offset.y * scale.y, 0f);
                return new Bounds(center, new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), 0f));
            }
        }

        internal virtual Vector2 Size
        {
            get { return Vector2.zero; }
        }

        internal Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D rb = t.gameObject.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = new Vector2(1f, 1f);

        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal override Vector2 Size
        {
            get { return m_Size; }
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }

        public Vector2 normal { get; internal set; }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }

        public ContactPoint2D[] contacts { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public sealed class AreaEffector2D : Behaviour
    {
        [SerializeField] float m_ForceAngle;
        [SerializeField] float m_ForceMagnitude;
        [SerializeField] float m_ForceVariation;

        public float forceAngle
        {
            get { return m_ForceAngle; }
            set { m_ForceAngle = value; }
        }

        public float forceMagnitude
        {
            get { return m_ForceMagnitude; }
            set { m_ForceMagnitude = value; }
        }

        public float forceVariation
        {
            get { return m_ForceVariation; }
            set { m_ForceVariation = value; }
        }
    }

    public sealed class PointEffector2D : Behaviour
    {
    }

    public class Collider : Component
    {
    }

    public class Physics2D
    {
        static readonly Dictionary<(Collider2D, Collider2D), bool> s_contacts = new Dictionary<(Collider2D, Collider2D), bool>();
        // The solid colliders of the last step, with their bodies, for bodies that move themselves between steps.
        static (Rigidbody2D, Bounds)[] s_solids = new (Rigidbody2D, Bounds)[0];

        internal static void Reset()
        {
            s_contacts.Clear();
            s_solids = new (Rigidbody2D, Bounds)[0];
        }

        static List<Collider2D> Colliders(IEnumerable<GameObject> objects = null)
        {
            return (objects ?? Engine.SceneObjects(false)).SelectMany(go => go.GetComponents<Collider2D>()).Where(c => c.enabled).ToList();
        }

        // Unity's default contact offset: solid colliders this close touch, so a body stopped flush is in contact.
        const float ContactOffset = 0.01f;
        // A solid that a body is inside by more than this does not hold it, so a body placed inside can leave.
        const float Penetration = 0.001f;

        // Boxes grown on each side by margin overlap.
        static bool Overlaps(Bounds a, Bounds b, float margin = 0f)
        {
            return a.min.x < b.max.x + margin && b.min.x < a.max.x + margin && a.min.y < b.max.y + margin && b.min.y < a.max.y + margin;
        }

        internal static void Step(float dt)
        {
            List<GameObject> objects = Engine.SceneObjects(false).ToList();
            List<Rigidbody2D> bodies = objects.SelectMany(go => go.GetComponents<Rigidbody2D>()).ToList();
            ApplyAreaEffectors(objects, bodies);

            List<Collider2D> colliders = Colliders(objects);
            // Each collider's body and bounds are read once a step, not once a pair; a body's own are read again
            // when it moves.
            Rigidbody2D[] colliderBodies = colliders.Select(c => c.attachedRigidbody).ToArray();
            Bounds[] bounds = colliders.Select(c => c.bounds).ToArray();
            List<int> solids = Enumerable.Range(0, colliders.Count).Where(i => !colliders[i].isTrigger).ToList();
            ILookup<Rigidbody2D, int> own = Enumerable.Range(0, colliders.Count).Where(i => colliderBodies[i] != null).ToLookup(i => colliderBodies[i]);
            foreach (Rigidbody2D rb in bodies)
            {
                Vector3 from = rb.transform.position;
                Vector2 to = rb.Simulate(dt);
                // Exact, as Vector2's == lets a small move pass for none.
                if (to.x == from.x && to.y == from.y) continue;
                if (rb.bodyType == RigidbodyType2D.Dynamic)
                {
                    to = Stop(rb, from, to, own[rb].Where(i => !colliders[i].isTrigger).Select(i => bounds[i]).ToList(), solids.Select(j => (colliderBodies[j], bounds[j])));
                }
                rb.transform.position = new Vector3(to.x, to.y, from.z);
                foreach (int i in own[rb]) bounds[i] = colliders[i].bounds;
            }
            s_solids = solids.Select(j => (colliderBodies[j], bounds[j])).ToArray();

            var current = new Dictionary<(Collider2D, Collider2D), bool>();
            // A collider with no body is paired only with the colliders that have one (walls with walls never touch).
            List<int> bodied = Enumerable.Range(0, colliders.Count).Where(i => colliderBodies[i] != null).ToList();
            for (int i = 0; i < colliders.Count; i++)
            {
                foreach (int j in colliderBodies[i] != null ? Enumerable.Range(i + 1, colliders.Count - i - 1) : bodied.Where(j => j > i))
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = colliderBodies[i], rb = colliderBodies[j];
                    if ((ra == null && rb == null) || ra == rb) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && ra?.bodyType != RigidbodyType2D.Dynamic && rb?.bodyType != RigidbodyType2D.Dynamic) continue;
                    if (!Overlaps(bounds[i], bounds[j], trigger ? 0f : ContactOffset)) continue;
                    current[(a, b)] = trigger;
                }
            }

            foreach (var pair in s_contacts.Keys.Where(k => !current.ContainsKey(k)).ToList())
            {
                Send(pair.Item1, pair.Item2, s_contacts[pair], "Exit");
            }
            foreach (var pair in current)
            {
                Send(pair.Key.Item1, pair.Key.Item2, pair.Value, s_contacts.ContainsKey(pair.Key) ? "Stay" : "Enter");
            }
            s_contacts.Clear();
            foreach (var pair in current) s_contacts[pair.Key] = pair.Value;
        }

        /// <summary>Where a dynamic body that moves itself from from towards to (an agent that sets its position) stops at
        /// the solid colliders of the last step.</summary>
        internal static Vector2 Stop(Rigidbody2D rb, Vector2 from, Vector2 to)
        {
            if (rb.bodyType != RigidbodyType2D.Dynamic) return to;
            List<Bounds> body = rb.GetComponentsInChildren<Collider2D>().Where(c => c.enabled && !c.isTrigger && c.attachedRigidbody == rb).Select(c => c.bounds).ToList();
            return Stop(rb, from, to, body, s_solids);
        }

        // The body's solid colliders (their bounds, body) go from from to to, along x and then y; an axis stops flush
        // at the nearest solid collider of another body, or of none, that a collider would enter, and the body loses
        // its velocity along it.
        static Vector2 Stop(Rigidbody2D rb, Vector2 from, Vector2 to, List<Bounds> body, IEnumerable<(Rigidbody2D, Bounds)> solids)
        {
            Vector2 velocity = rb.velocity;
            foreach (bool x in new[] { true, false })
            {
                float move = x ? to.x - from.x : to.y - from.y, d = move;
                if (d == 0f) continue;
                foreach (Bounds own in body)
                {
                    Bounds start = own;
                    if (!x) start.center += new Vector3(to.x - from.x, 0f);
                    Bounds end = start;
                    end.center += x ? new Vector3(d, 0f) : new Vector3(0f, d);
                    foreach ((Rigidbody2D other, Bounds solid) in solids)
                    {
                        if (other == rb || !Overlaps(end, solid, -Penetration) || Overlaps(start, solid, -Penetration)) continue;
                        Vector3 gap = d > 0f ? solid.min - start.max : solid.max - start.min;
                        d = d > 0f ? Math.Min(d, x ? gap.x : gap.y) : Math.Max(d, x ? gap.x : gap.y);
                    }
                }
                if (d == move) continue;
                if (x) (to.x, velocity.x) = (from.x + d, 0f);
                else (to.y, velocity.y) = (from.y + d, 0f);
            }
            rb.velocity = velocity;
            return to;
        }

        /// <summary>A disabled or deactivated collider leaves its contacts at once (with their exit messages), so
        /// enabling it again while it overlaps enters them anew, as Unity does.</summary>
        internal static void Forget(Collider2D collider)
        {
            foreach (var pair in s_contacts.Keys.Where(k => k.Item1 == collider || k.Item2 == collider).ToList())
            {
                bool trigger = s_contacts[pair];
                s_contacts.Remove(pair);
                Send(pair.Item1, pair.Item2, trigger, "Exit");
            }
        }

        // An area effector pushes each body whose collider overlaps one of the effector's own colliders
        // that is used by it, with its force at its angle (degrees from +x).
        static void ApplyAreaEffectors(List<GameObject> objects, List<Rigidbody2D> bodies)
        {
            foreach (AreaEffector2D effector in objects.SelectMany(go => go.GetComponents<AreaEffector2D>()).Where(e => e.enabled).ToList())
            {
                List<Collider2D> areas = effector.GetComponents<Collider2D>().Where(c => c.enabled && c.usedByEffector).ToList();
                double angle = effector.forceAngle * Math.PI / 180.0;
                var force = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle)) * effector.forceMagnitude;
                foreach (Rigidbody2D rb in bodies)
                {
                    if (rb.gameObject.GetComponentsInChildren<Collider2D>().Any(c => c.enabled && c.attachedRigidbody == rb && areas.Any(a => Overlaps(a.bounds, c.bounds))))
                    {
                        rb.AddForce(force);
                    }
                }
            }
        }

        static void Send(Collider2D a, Collider2D b, bool trigger, string phase)
        {
            if (a == null || b == null) return;
            if (trigger)
            {
                Deliver(a, "OnTrigger" + phase + "2D", b);
                Deliver(b, "OnTrigger" + phase + "2D", a);
            }
            else if (phase != "Stay")
            {
                Vector3 point = (a.bounds.center + b.bounds.center) / 2f;
                Vector2 normal = ContactNormal(a.bounds, b.bounds);
                Deliver(a, "OnCollision" + phase + "2D", new Collision2D { gameObject = b.gameObject, contacts = new[] { new ContactPoint2D { point = point, normal = normal } } });
                Deliver(b, "OnCollision" + phase + "2D", new Collision2D { gameObject = a.gameObject, contacts = new[] { new ContactPoint2D { point = point, normal = -normal } } });
            }
        }

        // The surface normal that a meets on b, pointing from b towards a: along the axis where the boxes overlap least.
        static Vector2 ContactNormal(Bounds a, Bounds b)
        {
            Vector3 offset = a.center - b.center;
            float overlapX = a.extents.x + b.extents.x - Mathf.Abs(offset.x);
            float overlapY = a.extents.y + b.extents.y - Mathf.Abs(offset.y);
            return overlapX < overlapY ? new Vector2(offset.x < 0f ? -1f : 1f, 0f) : new Vector2(0f, offset.y < 0f ? -1f : 1f);
        }

        // To the collider's object and to the object of its rigidbody, as Unity sends them.
        static void Deliver(Collider2D to, string message, object arg)
        {
            var targets = new List<GameObject> { to.gameObject };
            Rigidbody2D rb = to.attachedRigidbody;
            if (rb != null && rb.gameObject != to.gameObject) targets.Add(rb.gameObject);
            foreach (GameObject go in targets)
            {
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                {
                    if (to != null && !mb.m_destroyed) Messages.Send(mb, message, arg);
                }
            }
        }

        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle)
        {
            var box = new Bounds(point, new Vector3(size.x, size.y, 0f));
            return Colliders().Where(c => Overlaps(c.bounds, box)).ToArray();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            return RaycastAll(origin, direction, distance).FirstOrDefault();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
        {
            Vector2 dir = direction.normalized;
            var hits = new List<(float, Collider2D)>();
            foreach (Collider2D c in Colliders())
            {
                float? t = Intersect(origin, dir, distance, c.bounds);
                if (t.HasValue) hits.Add((t.Value, c));
            }
            return hits.OrderBy(h => h.Item1).Select(h => new RaycastHit2D { collider = h.Item2 }).ToArray();
        }

        // The distance along the ray at which it enters the box (0 from inside), or null if it misses.
        static float? Intersect(Vector2 origin, Vector2 dir, float distance, Bounds box)
        {
            float tMin = 0f, tMax = distance;
            float[] o = { origin.x, origin.y }, d = { dir.x, dir.y };
            float[] min = { box.min.x, box.min.y }, max = { box.max.x, box.max.y };
            for (int axis = 0; axis < 2; axis++)
            {
                if (Math.Abs(d[axis]) < 1e-8f)
                {
                    if (o[axis] < min[axis] || o[axis] > max[axis]) return null;
                    continue;
                }
                float t1 = (min[axis] - o[axis]) / d[axis], t2 = (max[axis] - o[axis]) / d[axis];
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
                if (tMin > tMax) return null;
            }
            return tMin;
        }
    }
}
