// Stand-in for the Unity engine: plain 2D physics. Bodies move, boxes are tested for overlap and the
// trigger and collision messages are sent; nothing is pushed apart.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
        public bool simulated = true;
        internal Vector2? target;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        /// <summary>Moves the body in the next physics step.</summary>
        public void MovePosition(Vector2 position) => target = position;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Vector2 size = new(1, 1);
    }

    public class BoxCollider2D : Collider2D { }

    public enum CapsuleDirection2D { Vertical, Horizontal }

    public class CapsuleCollider2D : Collider2D
    {
        public CapsuleDirection2D direction;
    }

    public class Collision2D
    {
        public Collider2D collider;
    }

    static class Physics2D
    {
        /// <summary>Pairs overlapping after the last step, each side with the activation it had then.</summary>
        internal static HashSet<(Collider2D, int, Collider2D, int)> touching = new();

        internal static void Step(float dt)
        {
            var components = Object.FindObjectsOfType<Component>();
            foreach (var body in components.OfType<Rigidbody2D>().Where(b => b.simulated))
            {
                body.position = body.target ?? body.position + body.linearVelocity * dt;
                body.target = null;
            }

            var colliders = components.OfType<Collider2D>().Where(Simulated).OrderBy(c => c.id).ToList();
            var now = new HashSet<(Collider2D, int, Collider2D, int)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (!Live(a) || !Live(b) || !Overlap(a, b)) continue;
                    var pair = (a, a.gameObject.life, b, b.gameObject.life);
                    now.Add(pair);
                    // Unlike Unity, this stub never sends OnTriggerStay2D, and it counts a pair
                    // even when neither collider has a Rigidbody2D.
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (touching.Contains(pair)) continue;
                        Send(a, "OnTriggerEnter2D", b);
                        Send(b, "OnTriggerEnter2D", a);
                    }
                    else
                    {
                        // Only OnCollisionStay2D is sent here, on every step of contact; Unity
                        // also sends OnCollisionEnter2D and OnCollisionExit2D and pushes the
                        // bodies apart.
                        Send(a, "OnCollisionStay2D", new Collision2D { collider = b });
                        Send(b, "OnCollisionStay2D", new Collision2D { collider = a });
                    }
                }

            var ended = touching.Where(p => !now.Contains(p)).ToList();
            touching = now;
            foreach (var (a, lifeA, b, lifeB) in ended)
            {
                if (!a.isTrigger && !b.isTrigger) continue;
                if (a.gameObject.life == lifeA) Send(a, "OnTriggerExit2D", b);
                if (b.gameObject.life == lifeB) Send(b, "OnTriggerExit2D", a);
            }
        }

        static bool Live(Collider2D c) => c.enabled && c.gameObject.activeInHierarchy;

        /// <summary>Left out when its Rigidbody2D, on the object or a parent, is not simulated.</summary>
        static bool Simulated(Collider2D c)
        {
            for (var t = c.transform; t != null; t = t.parent)
                if (t.GetComponent<Rigidbody2D>() is { } body) return body.simulated;
            return true;
        }

        /// <summary>Boxes at position + offset, turned with the object; compared by their bounds.</summary>
        static bool Overlap(Collider2D a, Collider2D b)
        {
            var (ca, ha) = Bounds(a);
            var (cb, hb) = Bounds(b);
            return Math.Abs(ca.x - cb.x) < ha.x + hb.x && Math.Abs(ca.y - cb.y) < ha.y + hb.y;
        }

        /// <summary>
        /// Every shape, capsules included, is treated as a rotated box and measured by its
        /// axis-aligned bounds, with capsule direction ignored; Unity tests the actual shapes.
        /// </summary>
        static (Vector2, Vector2) Bounds(Collider2D c)
        {
            Vector2 r = c.transform.right;
            Vector2 center = c.transform.position + c.transform.rotation * c.offset;
            float cos = Math.Abs(r.x), sin = Math.Abs(r.y), hx = c.size.x / 2, hy = c.size.y / 2;
            return (center, new Vector2(cos * hx + sin * hy, sin * hx + cos * hy));
        }

        static void Send(Collider2D to, string message, object argument)
        {
            if (!Live(to)) return;
            foreach (var b in to.gameObject.components.OfType<MonoBehaviour>().ToList())
                Engine.Send(b, message, argument);
        }
    }
}
