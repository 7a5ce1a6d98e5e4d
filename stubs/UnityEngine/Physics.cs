/*
 * Stand-in for the Unity engine's physics, minimal: bodies move by their velocity with some drag
 * and no gravity, colliders are spheres (an explosion's distance is to their surface), and two colliders that begin to touch bounce apart and
 * send OnCollisionEnter to the scripts of both.
 */
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public float drag;
        public bool isKinematic;

        /// <summary>
        /// Force becomes velocity as if applied over a fixed 1/60 s, whatever Time.deltaTime is,
        /// where Unity's default mode integrates it over the physics step.
        /// </summary>
        public void AddForce(Vector3 force) { if (!isKinematic) velocity += force / (60f * mass); }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            var away = transform.position - explosionPosition;
            var surface = GetComponent<Collider>();
            float distance = Mathf.Max(0, away.magnitude - (surface != null ? surface.radius : 0));
            if (distance > explosionRadius) return;
            AddForce((away.sqrMagnitude > 0 ? away.normalized : Vector3.up) * explosionForce * (1 - distance / explosionRadius));
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public float radius = 0.5f;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var body = t.GetComponent<Rigidbody>();
                    if (body != null) return body;
                }
                return null;
            }
        }
    }

    public class SphereCollider : Collider { }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public GameObject gameObject;
        public Rigidbody rigidbody;
        public Collider collider;
        public Vector3 impulse;
        public ContactPoint[] contacts;
    }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>();

        public static int NameToLayer(string layerName)
        {
            lock (layers)
            {
                int layer;
                // An unknown name is given the next number from 8 and kept, so this never fails;
                // Unity returns -1 for a layer its settings don't define.
                if (!layers.TryGetValue(layerName, out layer)) layers[layerName] = layer = 8 + layers.Count;
                return layer;
            }
        }
    }

    public static class Physics
    {
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

        internal static void Step()
        {
            colliders.RemoveAll(c => c.destroyed);
            bodies.RemoveAll(b => b.destroyed);
            foreach (var b in bodies.Where(b => !b.isKinematic && !b.gameObject.IsPrefab && b.gameObject.activeInHierarchy))
            {
                // Bodies move only by their velocity, with no gravity, which Unity applies to a
                // rigidbody by default.
                b.transform.position += b.velocity * Time.deltaTime;
                b.velocity *= Mathf.Max(0, 1 - b.drag * Time.deltaTime);
            }
            var live = colliders.Where(c => c.enabled && !c.gameObject.IsPrefab && c.gameObject.activeInHierarchy).ToList();
            var now = new HashSet<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ra == rb) continue;
                    if (Vector3.Distance(a.transform.position, b.transform.position) >= a.radius + b.radius) continue;
                    var pair = new KeyValuePair<Collider, Collider>(a, b);
                    now.Add(pair);
                    if (!touching.Contains(pair)) Collide(a, b, ra, rb);
                }
            touching = now;
        }

        static void Collide(Collider a, Collider b, Rigidbody ra, Rigidbody rb)
        {
            var normal = (b.transform.position - a.transform.position).normalized;
            var point = a.transform.position + normal * a.radius;
            float inverseA = ra == null || ra.isKinematic ? 0 : 1 / ra.mass;
            float inverseB = rb == null || rb.isKinematic ? 0 : 1 / rb.mass;
            float closing = Vector3.Dot((ra == null ? Vector3.zero : ra.velocity) - (rb == null ? Vector3.zero : rb.velocity), normal);
            var impulse = Vector3.zero;
            if (closing > 0 && inverseA + inverseB > 0)
            {
                impulse = normal * (1.5f * closing / (inverseA + inverseB));
                if (inverseA > 0) ra.velocity -= impulse * inverseA;
                if (inverseB > 0) rb.velocity += impulse * inverseB;
            }
            Deliver(a, b, rb, point, impulse);
            Deliver(b, a, ra, point, impulse);
        }

        static void Deliver(Collider self, Collider other, Rigidbody otherBody, Vector3 point, Vector3 impulse)
        {
            var body = self.attachedRigidbody;
            var target = body != null ? body.gameObject : self.gameObject;
            var collision = new Collision
            {
                gameObject = otherBody != null ? otherBody.gameObject : other.gameObject,
                rigidbody = otherBody,
                collider = other,
                impulse = impulse,
                contacts = new[] { new ContactPoint { point = point } }
            };
            foreach (var m in target.GetComponents<MonoBehaviour>())
                if (!m.destroyed && m.isActiveAndEnabled) Engine.Send(m, "OnCollisionEnter", collision);
        }
    }
}
