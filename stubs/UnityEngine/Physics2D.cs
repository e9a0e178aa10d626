// Stand-in for the Unity engine: 2D physics as plain state; nothing moves or collides by itself.
namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public bool simulated = true;
        public float drag;
        public float angularDrag = 0.05f;
        public float mass = 1f;

        /// <summary>Changes the velocity as the force would: an impulse at once, a force over one physics step.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            float scale = mode == ForceMode2D.Impulse ? 1f / mass : Time.fixedDeltaTime / mass;
            velocity = velocity + force * scale;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public class CircleCollider2D : Collider2D
    {
    }

    public class HingeJoint2D : Behaviour
    {
        public bool useLimits;
    }

    /// <summary>A ray's result; with no collider it is no hit and converts to false.</summary>
    public struct RaycastHit2D
    {
        public Vector2 point;
        public Collider2D collider;

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    public static class Physics2D
    {
        /// <summary>No colliders are simulated here, so a ray never hits.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5)
        {
            return default(RaycastHit2D);
        }
    }
}
