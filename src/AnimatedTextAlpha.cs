/*
 * Each frame writes Alpha into the tk2dTextMesh color and commits it, skipping frames where Alpha
 * moved less than 0.001; Alpha is not read from the text, so it starts at 1.
 */
using UnityEngine;

public class AnimatedTextAlpha : MonoBehaviour
{
    private tk2dTextMesh _sprite;

    private float _oldAlpha = 1;

    [HideInInspector]
    public float Alpha = 1f;

    private void Awake()
    {
        _sprite = GetComponent<tk2dTextMesh>();
    }

    private void UpdateAlpha()
    {
        if (Mathf.Abs(_oldAlpha - Alpha) < 0.001f)
            return;

        var newColor = _sprite.color;
        newColor.a = Alpha;
        _sprite.color = newColor;
        _sprite.Commit();

        _oldAlpha = Alpha;
    }

    private void Update()
    {
        UpdateAlpha();
    }
}
