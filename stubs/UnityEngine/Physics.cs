// Stand-in for the Unity engine: 2D bodies and box colliders, boxes only, no rotation of boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Each fixed step moves bodies by gravity, force and velocity. It then matches axis-aligned
    /// boxes in pairs to send trigger messages, or to push solid bodies apart and report when a
    /// contact begins.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1f;
        public float gravityScale = 1f;
        internal Vector2 force;

        // Applied at the next physics step.
        public void AddForce(Vector2 force) => this.force = this.force + force;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
    }

    public class Collision2D
    {
        public GameObject gameObject; // the other one
        public Vector2 relativeVelocity;
    }

    public static class Physics2D
    {
        const float Touch = 1e-4f; // boxes this close still touch
        static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true)
        {
            if (ignore)
            {
                ignored.Add((a, b));
                ignored.Add((b, a));
            }
            else
            {
                ignored.Remove((a, b));
                ignored.Remove((b, a));
            }
        }

        internal static void Clear()
        {
            ignored.Clear();
            touching.Clear();
        }

        /// <summary>
        /// Moves each body by its velocity, then, between boxes where at least one has a body:
        /// trigger enter and exit, or on a solid contact a push out along the shorter overlap and
        /// a collision enter when the contact begins.
        /// </summary>
        internal static void Simulate()
        {
            float dt = (float)Engine.Step;
            List<GameObject> live = Engine.objects.Where(o => o.activeInHierarchy).ToList();
            foreach (Rigidbody2D body in live.Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b != null))
            {
                // Gravity is fixed at 9.81 downward. In Unity it comes from the settable
                // Physics2D.gravity.
                body.velocity = body.velocity + body.force * (dt / body.mass) + new Vector2(0f, -9.81f * body.gravityScale * dt);
                body.force = new Vector2();
                body.transform.position = body.transform.position + (Vector3)(body.velocity * dt);
            }

            List<BoxCollider2D> boxes = live.SelectMany(o => o.components).OfType<BoxCollider2D>().ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider2D a = boxes[i], b = boxes[j];
                    Rigidbody2D bodyA = a.GetComponent<Rigidbody2D>(), bodyB = b.GetComponent<Rigidbody2D>();
                    if (!a.enabled || !b.enabled || a.gameObject == b.gameObject || bodyA == null && bodyB == null || ignored.Contains((a, b)))
                    {
                        continue;
                    }
                    Vector2 d = b.transform.position - a.transform.position;
                    float overlapX = Half(a).x + Half(b).x - Math.Abs(d.x), overlapY = Half(a).y + Half(b).y - Math.Abs(d.y);
                    if (overlapX < -Touch || overlapY < -Touch)
                    {
                        continue;
                    }
                    bool began = now.Add((a, b)) && !touching.Contains((a, b));
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (began)
                        {
                            Engine.Send(a.gameObject, "OnTriggerEnter2D", b);
                            Engine.Send(b.gameObject, "OnTriggerEnter2D", a);
                        }
                        continue;
                    }
                    Vector2 relative = Velocity(bodyA) - Velocity(bodyB);
                    bool alongX = overlapX < overlapY;
                    float push = Math.Max(0f, alongX ? overlapX : overlapY) * (bodyA != null && bodyB != null ? 0.5f : 1f);
                    float toB = (alongX ? d.x : d.y) >= 0f ? 1f : -1f;
                    PushOut(bodyA, alongX, -toB * push);
                    PushOut(bodyB, alongX, toB * push);
                    if (began)
                    {
                        // Sends only the enter message. Unlike Unity, there is no
                        // OnCollisionStay2D, OnCollisionExit2D or OnTriggerStay2D.
                        Engine.Send(a.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject, relativeVelocity = relative });
                        Engine.Send(b.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject, relativeVelocity = relative * -1f });
                    }
                }
            }

            // A trigger pair that stopped touching; not one whose box was turned off or destroyed.
            foreach ((Collider2D a, Collider2D b) in touching.Where(p => !now.Contains(p)).ToList())
            {
                if ((a.isTrigger || b.isTrigger) && a.enabled && b.enabled && a != null && b != null)
                {
                    Engine.Send(a.gameObject, "OnTriggerExit2D", b);
                    Engine.Send(b.gameObject, "OnTriggerExit2D", a);
                }
            }
            touching = now;
        }

        /// <summary>
        /// Uses only the box's own localScale, not its parents'. Unity sizes a collider by its
        /// world scale.
        /// </summary>
        static Vector2 Half(BoxCollider2D box) =>
            new Vector2(box.size.x * Math.Abs(box.transform.localScale.x), box.size.y * Math.Abs(box.transform.localScale.y)) * 0.5f;

        static Vector2 Velocity(Rigidbody2D body) => body == null ? new Vector2() : body.velocity;

        // Moves a body out of the other, with that part of its velocity zeroed.
        static void PushOut(Rigidbody2D body, bool alongX, float by)
        {
            if (body == null)
            {
                return;
            }
            Vector3 p = body.transform.position;
            Vector2 v = body.velocity;
            if (alongX)
            {
                p.x += by;
                v.x = 0f;
            }
            else
            {
                p.y += by;
                v.y = 0f;
            }
            body.transform.position = p;
            body.velocity = v;
        }
    }
}
