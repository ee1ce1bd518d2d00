// Stand-in for Unity's colliders and UnityEngine.Physics: box colliders as world-space boxes (rotation ignored),
// and Raycast that tests a ray against every enabled box collider of the active objects.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = Vector3.Scale(transform.lossyScale, size);
                return new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }
    }

    public class Rigidbody : Component
    {
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray)
        {
            foreach (var c in Object.FindObjectsOfType<Collider>())
                if (c.enabled && c.bounds.IntersectRay(ray)) return true;
            return false;
        }
    }
}
