// A plain stand-in for the Unity engine, not Unity itself: bodies move by their velocity and gravity,
// and box colliders that start to overlap one with a body send their trigger or collision message.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Impulse
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        /// <summary>
        /// Kept but never applied, so bodies never turn; Unity rotates a body by its angular
        /// velocity.
        /// </summary>
        public Vector3 angularVelocity;
        public bool useGravity = true;
        public float mass = 1;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            velocity += force * (mode == ForceMode.Impulse ? 1 : Time.deltaTime) / mass;
        }
    }

    /// <summary>
    /// An axis-aligned box of the given size around its object's position.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 size = Vector3.one;

        internal bool Overlaps(Collider other)
        {
            Vector3 d = transform.position - other.transform.position;
            return System.Math.Abs(d.x) * 2 < size.x + other.size.x && System.Math.Abs(d.y) * 2 < size.y + other.size.y && System.Math.Abs(d.z) * 2 < size.z + other.size.z;
        }
    }

    public class Collision
    {
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Simulate(float deltaTime)
        {
            List<Component> live = GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList();
            List<Collider> colliders = live.OfType<Collider>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider, Collider)>();

            foreach (Rigidbody body in live.OfType<Rigidbody>())
            {
                if (body.useGravity) body.velocity += gravity * deltaTime;
                body.transform.position += body.velocity * deltaTime;
            }
            // Overlapping bodies are never pushed apart or stopped here, and only Enter messages
            // are sent, while Unity resolves contacts and also sends Stay and Exit messages.
            foreach (Collider a in colliders.Where(c => c.GetComponent<Rigidbody>() != null))
            {
                foreach (Collider b in colliders.Where(b => b.gameObject != a.gameObject && !now.Contains((b, a)) && a.Overlaps(b)))
                {
                    now.Add((a, b));
                    if (touching.Contains((a, b)) || touching.Contains((b, a))) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        Engine.SendAll(a.gameObject, "OnTriggerEnter", b);
                        Engine.SendAll(b.gameObject, "OnTriggerEnter", a);
                    }
                    else
                    {
                        Engine.SendAll(a.gameObject, "OnCollisionEnter", new Collision { collider = b });
                        Engine.SendAll(b.gameObject, "OnCollisionEnter", new Collision { collider = a });
                    }
                }
            }
            touching = now;
        }
    }
}
