// Stand-in for Unity's UnityEngine.RectTransform: a Transform with the size of a Unity UI rectangle (kept as given;
// no layout pass runs).
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100f, 100f);
    }
}
