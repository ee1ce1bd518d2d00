// Stand-in for Unity's UnityEngine.Camera: no drawing; maps screen points to world points and back orthographically
// (viewport centre = camera position, half the viewport height = orthographicSize world units).
namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        /// <summary>
        /// With no enabled camera tagged MainCamera, this falls back to the first enabled camera
        /// found; Unity's Camera.main gives null then.
        /// </summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var c in FindObjectsOfType<Camera>())
                {
                    if (!c.enabled) continue;
                    if (c.CompareTag("MainCamera")) return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
        public float aspect { get { return pixelRect.height > 0f ? pixelRect.width / pixelRect.height : 1f; } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Rect r = pixelRect;
            float h = orthographicSize;
            var local = new Vector3(((p.x - r.x) / r.width - 0.5f) * 2f * h * aspect, ((p.y - r.y) / r.height - 0.5f) * 2f * h, p.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Rect r = pixelRect;
            float h = orthographicSize;
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3(r.x + (local.x / (2f * h * aspect) + 0.5f) * r.width, r.y + (local.y / (2f * h) + 0.5f) * r.height, local.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.rotation * Vector3.forward);
        }
    }
}
