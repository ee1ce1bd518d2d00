// Stand-in for 2D Toolkit's tk2dTextMesh and tk2dUIMask: they keep their text, colour and size; Commit and
// Build have no mesh to rebuild.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    public string text = "";
    public Color color = Color.white;

    public void Commit() { }
}

public class tk2dUIMask : MonoBehaviour
{
    public Vector2 size = new Vector2(1f, 1f);
    public float depth = 1f;

    public void Build() { }
}
