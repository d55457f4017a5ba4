// Stand-in for UnityEngine colliders, CharacterController and Rigidbody: plain, no physics runs; CharacterController.Move moves its transform.
namespace UnityEngine
{
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4
    }

    public partial class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    public partial class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public partial class SphereCollider : Collider
    {
    }

    public partial class CapsuleCollider : Collider
    {
    }

    public partial class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float height { get; set; } = 2f;
        public float radius { get; set; } = 0.5f;

        // Nothing collides here: the whole motion is applied.
        public CollisionFlags Move(Vector3 motion)
        {
            transform.position += motion;
            return CollisionFlags.None;
        }
    }

    public partial class Collider2D : Behaviour
    {
    }

    public partial class Rigidbody : Component
    {
        /// <summary>
        /// Only stored; no physics step runs here, so nothing falls, unlike Unity, where true
        /// applies gravity.
        /// </summary>
        public bool useGravity { get; set; } = true;
    }
}
