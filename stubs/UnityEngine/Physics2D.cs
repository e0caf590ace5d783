// Part of the stand-in for the Unity engine (not Unity itself): 2D colliders and bodies, written from the
// calls the game scripts make. Colliders answer OverlapPoint (and route OnMouse* messages, see Engine);
// bodies move by their velocity under gravity; there are no collisions.
namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset = Vector2.zero;

        // The world point is brought into the collider's local space (position, rotation and scale).
        public bool OverlapPoint(Vector2 point)
        {
            if (!enabled || destroyed || !gameObject.IsLive) return false;
            Vector3 local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            return ContainsLocal(new Vector2(local.x, local.y) - offset);
        }

        internal abstract bool ContainsLocal(Vector2 p);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override bool ContainsLocal(Vector2 p) => p.x * p.x + p.y * p.y <= radius * radius;
    }

    // Vertical when taller than wide: a segment along the long axis, widened by half the short side.
    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(0.5f, 1f);

        internal override bool ContainsLocal(Vector2 p)
        {
            bool vertical = size.y >= size.x;
            float r = (vertical ? size.x : size.y) / 2f;
            float half = System.Math.Max(0f, (vertical ? size.y : size.x) / 2f - r);
            float along = vertical ? p.y : p.x, across = vertical ? p.x : p.y;
            float d = System.Math.Max(0f, System.Math.Abs(along) - half);
            return d * d + across * across <= r * r;
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points =
        {
            new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f),
        };

        // Even-odd rule.
        internal override bool ContainsLocal(Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
            {
                Vector2 a = points[i], b = points[j];
                if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x)
                    inside = !inside;
            }
            return inside;
        }
    }

    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity = Vector2.zero;
        public float mass = 1f;
        public float gravityScale = 1f;
        private Vector2 force = Vector2.zero;

        // Impulse changes the velocity now (by force / mass); Force acts over the next step.
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) velocity += force / mass;
            else this.force += force;
        }

        // Engine.Frame step 8.
        internal void Step(float dt)
        {
            velocity += (force / mass + new Vector2(0f, -9.81f) * gravityScale) * dt;
            force = Vector2.zero;
            transform.position += (Vector3)(velocity * dt);
        }
    }
}
