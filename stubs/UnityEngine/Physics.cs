// Stand-in for Unity's UnityEngine physics: plain axis-aligned box colliders, rigidbodies, raycasts and layers.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2
    }

    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2
    }

    public struct LayerMask
    {
        /// <summary>
        /// Every slot starts null and is filled only through SetLayerName, so
        /// NameToLayer("Default") gives -1 in this stub until it is set, unlike Unity, where
        /// built-in layer names such as Default already exist.
        /// </summary>
        private static readonly string[] names = new string[32];

        private int m_Mask;

        public int value
        {
            get => m_Mask;
        }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int mask) => new LayerMask { m_Mask = mask };

        public static void SetLayerName(int layer, string name)
        {
            names[layer] = name;
        }

        public static int NameToLayer(string layerName) => System.Array.IndexOf(names, layerName);

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction) => (this.origin, this.direction) = (origin, direction.normalized);

        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }

        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Only BoxCollider overrides this to return a box, so any other collider type is left out
        /// of raycasts, overlaps, contacts and triggers in this stub, unlike Unity.
        /// </summary>
        internal virtual bool GetBox(out Vector3 min, out Vector3 max)
        {
            min = max = Vector3.zero;
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// The box is axis-aligned: position and lossyScale are used but rotation is not, whereas
        /// Unity's BoxCollider turns with its transform.
        /// </summary>
        internal override bool GetBox(out Vector3 min, out Vector3 max)
        {
            Vector3 scale = transform.lossyScale;
            Vector3 c = transform.position + Vector3.Scale(scale, center);
            Vector3 s = Vector3.Scale(scale, size);
            Vector3 half = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)) * 0.5f;
            min = c - half;
            max = c + half;
            return true;
        }
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public bool useGravity = true;
        public bool isKinematic;

        public Vector3 velocity;
        private Vector3 m_Acceleration;
        private Vector3? m_MoveTo;

        public Vector3 position
        {
            get => transform.position;
        }

        public Quaternion rotation
        {
            get => transform.rotation;
            set => transform.rotation = value;
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            Vector3 f = mode == ForceMode.Force || mode == ForceMode.Impulse ? force / (mass > 0 ? mass : 1) : force;
            if (mode == ForceMode.Impulse || mode == ForceMode.VelocityChange)
            {
                velocity += f;
            }
            else
            {
                m_Acceleration += f;
            }
        }

        public void MovePosition(Vector3 position)
        {
            m_MoveTo = position;
        }

        internal void Integrate(float dt)
        {
            if (m_MoveTo.HasValue)
            {
                transform.position = m_MoveTo.Value;
                m_MoveTo = null;
            }
            else if (!isKinematic)
            {
                velocity += ((useGravity ? Physics.gravity : Vector3.zero) + m_Acceleration) * dt;
                transform.position += velocity * dt;
            }
            m_Acceleration = Vector3.zero;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        private static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        private static HashSet<(Collider, Collider)> triggers = new HashSet<(Collider, Collider)>();

        internal static void ResetState()
        {
            contacts.Clear();
            triggers.Clear();
            gravity = new Vector3(0, -9.81f, 0);
        }

        private static List<(Collider c, Vector3 min, Vector3 max)> Boxes()
        {
            var list = new List<(Collider, Vector3, Vector3)>();
            foreach (Collider c in Object.FindObjectsByType<Collider>(FindObjectsSortMode.None))
            {
                if (Live(c) && c.GetBox(out Vector3 min, out Vector3 max))
                {
                    list.Add((c, min, max));
                }
            }
            return list;
        }

        private static bool Live(Collider c) => c != null && c.enabled && c.gameObject.activeInHierarchy;

        private static bool Overlaps(Vector3 aMin, Vector3 aMax, Vector3 bMin, Vector3 bMax, float slack) =>
            aMin.x < bMax.x + slack && bMin.x < aMax.x + slack && aMin.y < bMax.y + slack && bMin.y < aMax.y + slack &&
            aMin.z < bMax.z + slack && bMin.z < aMax.z + slack;

        private static bool Included(Collider c, int layerMask, QueryTriggerInteraction q) =>
            (layerMask & (1 << c.gameObject.layer)) != 0 && !(c.isTrigger && q == QueryTriggerInteraction.Ignore);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = ~0, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default;
            bool found = false;
            Vector3 o = ray.origin, d = ray.direction;
            foreach (var (c, min, max) in Boxes())
            {
                if (!Included(c, layerMask, queryTriggerInteraction))
                {
                    continue;
                }
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                Vector3 normal = Vector3.zero;
                for (int i = 0; i < 3; i++)
                {
                    if (Mathf.Abs(d[i]) < 1e-8f)
                    {
                        far = o[i] < min[i] || o[i] > max[i] ? float.NegativeInfinity : far;
                        continue;
                    }
                    float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                    if (Mathf.Min(t1, t2) > near)
                    {
                        near = Mathf.Min(t1, t2);
                        normal = -Mathf.Sign(d[i]) * (i == 0 ? Vector3.right : i == 1 ? Vector3.up : Vector3.forward);
                    }
                    far = Mathf.Min(far, Mathf.Max(t1, t2));
                }
                if (near > far || near < 0 || near > maxDistance || (found && near >= hitInfo.distance))
                {
                    continue;
                }
                hitInfo = new RaycastHit { point = ray.GetPoint(near), normal = normal, distance = near, collider = c };
                found = true;
            }
            return found;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = ~0, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        /// <summary>
        /// The orientation argument is ignored and the query box is always axis-aligned, unlike
        /// Unity, which rotates the box by it.
        /// </summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation = default,
            int layerMask = ~0, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var result = new List<Collider>();
            Vector3 h = new Vector3(Mathf.Abs(halfExtents.x), Mathf.Abs(halfExtents.y), Mathf.Abs(halfExtents.z));
            foreach (var (c, min, max) in Boxes())
            {
                if (Included(c, layerMask, queryTriggerInteraction) && Overlaps(center - h, center + h, min, max, 0))
                {
                    result.Add(c);
                }
            }
            return result.ToArray();
        }

        internal static void Step(float dt)
        {
            foreach (Rigidbody body in Object.FindObjectsByType<Rigidbody>(FindObjectsSortMode.None))
            {
                if (body != null && body.gameObject.activeInHierarchy)
                {
                    body.Integrate(dt);
                }
            }
            var boxes = Boxes();
            var touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                Collider a = boxes[i].c;
                Rigidbody body = a.attachedRigidbody;
                if (a.isTrigger || body == null || body.isKinematic)
                {
                    continue;
                }
                for (int j = 0; j < boxes.Count; j++)
                {
                    Collider b = boxes[j].c;
                    if (i == j || b.isTrigger || b.attachedRigidbody == body || !Live(a) || !Live(b)
                        || touching.Contains((b, a)) || !a.GetBox(out Vector3 aMin, out Vector3 aMax)
                        || !Overlaps(aMin, aMax, boxes[j].min, boxes[j].max, 1e-4f))
                    {
                        continue;
                    }
                    Vector3 bMax = boxes[j].max, bMin = boxes[j].min;
                    Vector3 point = new Vector3(Mathf.Clamp((aMin.x + aMax.x) / 2, bMin.x, bMax.x), bMax.y,
                        Mathf.Clamp((aMin.z + aMax.z) / 2, bMin.z, bMax.z));
                    // Instead of a physics solver, contact zeroes the whole velocity and lifts the
                    // body so its bottom rests on the other box's top, with the contact normal
                    // always up; OnCollisionStay and OnCollisionExit are never sent, only
                    // OnCollisionEnter.
                    body.velocity = Vector3.zero;
                    if (aMin.y < bMax.y)
                    {
                        body.transform.position += new Vector3(0, bMax.y - aMin.y, 0);
                    }
                    touching.Add((a, b));
                    if (!contacts.Contains((a, b)) && !contacts.Contains((b, a)))
                    {
                        Send(a, b, "OnCollisionEnter", Hit(b, point));
                        Send(b, a, "OnCollisionEnter", Hit(a, point));
                    }
                }
            }
            contacts = touching;
            boxes = Boxes();
            var inside = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = 0; j < boxes.Count; j++)
                {
                    // Trigger pairs fire OnTriggerEnter even when neither collider has a
                    // rigidbody, unlike Unity, which needs one on at least one side; OnTriggerStay
                    // and OnTriggerExit are never sent.
                    Collider t = boxes[i].c, c = boxes[j].c;
                    if (i == j || !t.isTrigger || (c.isTrigger && j < i) || t.gameObject == c.gameObject
                        || !Overlaps(boxes[i].min, boxes[i].max, boxes[j].min, boxes[j].max, 0))
                    {
                        continue;
                    }
                    inside.Add((t, c));
                    if (!triggers.Contains((t, c)) && !triggers.Contains((c, t)) && Live(t) && Live(c))
                    {
                        Send(t, c, "OnTriggerEnter", c);
                        Send(c, t, "OnTriggerEnter", t);
                    }
                }
            }
            triggers = inside;
        }

        private static Collision Hit(Collider other, Vector3 point) => new Collision
        {
            collider = other,
            contacts = new[] { new ContactPoint { point = point, normal = Vector3.up } }
        };

        private static void Send(Collider self, Collider other, string message, object arg)
        {
            if (!Live(self) || !Live(other))
            {
                return;
            }
            GameObject target = self.gameObject;
            Rigidbody body = self.attachedRigidbody;
            target.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (body != null && body.gameObject != target && body.gameObject.activeInHierarchy)
            {
                body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
