// Stand-in for the engine's physics: Rigidbody2D moved each fixed step by its velocity and gravity,
// the colliders and joints as data, and the contact types the host hands to SendMessage. There is
// no collision detection: the host plays the contacts.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Bodies step by explicit Euler integration whenever the host calls Physics2D.Simulate.
    /// </summary>
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1f;
        public float gravityScale = 1f;
        public bool isKinematic;
        Vector2 force;

        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }

        /// <summary>A kinematic body takes no force, as in the engine.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (isKinematic) return;
            if (mode == ForceMode2D.Impulse) velocity += force / mass;
            else this.force += force;
        }

        /// <summary>
        /// The position is ignored, so no torque results. In the engine, a force applied away from
        /// the centre of mass also turns the body.
        /// </summary>
        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode) { AddForce(force, mode); }

        internal void Simulate(float dt)
        {
            if (!isKinematic)
            {
                velocity += (Physics2D.gravity * gravityScale + force / mass) * dt;
            }
            force = Vector2.zero;
            transform.position = transform.position + (Vector3)(velocity * dt);
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        internal static readonly HashSet<KeyValuePair<Collider2D, Collider2D>> ignored = new HashSet<KeyValuePair<Collider2D, Collider2D>>();

        /// <summary>
        /// Pairs are stored in the order given, so ignoring (a, b) does not make
        /// GetIgnoreCollision(b, a) true. The engine treats the pair as unordered.
        /// </summary>
        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore)
        {
            var pair = new KeyValuePair<Collider2D, Collider2D>(collider1, collider2);
            if (ignore) ignored.Add(pair); else ignored.Remove(pair);
        }

        public static bool GetIgnoreCollision(Collider2D collider1, Collider2D collider2)
        {
            return ignored.Contains(new KeyValuePair<Collider2D, Collider2D>(collider1, collider2));
        }

        internal static void Simulate(float dt)
        {
            foreach (Rigidbody2D body in EngineHost.SceneComponents().OfType<Rigidbody2D>().Where(b => b.gameObject.activeInHierarchy).ToArray())
                body.Simulate(dt);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public bool usedByEffector;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        public bool enableCollision;
    }

    public class SpringJoint2D : Joint2D
    {
        public float distance = 1f;
        public float dampingRatio;
        public float frequency = 1f;
    }

    public class Collision2D
    {
        public Collision2D(Collider2D other) { collider = other; }

        public Collider2D collider { get; private set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    /// <summary>The 3D collider; the scripts only read isTrigger.</summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class Collision
    {
        public Collision(Collider other) { collider = other; }

        public Collider collider { get; private set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }
}
