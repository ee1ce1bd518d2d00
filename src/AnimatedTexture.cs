/*
 * Scrolls the main texture offset at PerSecondOffset per second, relative to the offset read in
 * Start.
 */
using UnityEngine;

public class AnimatedTexture : MonoBehaviour
{
    public Vector2 PerSecondOffset;

    private Vector2 _startOffset;

    private void Start()
    {
        _startOffset = GetComponent<Renderer>().material.GetTextureOffset("_MainTex");
    }

    private void Update ()
    {
        UpdateSpriteAnimation();
    }

    private void UpdateSpriteAnimation ()
    {
        Vector2 offset = PerSecondOffset * Time.time;

        // Casting to int drops the whole units, e.g. 0.3 per second at 5 s gives 1.5, reduced to
        // 0.5.
        offset = offset - new Vector2((int)offset.x, (int)offset.y) - _startOffset;

        GetComponent<Renderer>().material.SetTextureOffset("_MainTex", offset);
    }
}
