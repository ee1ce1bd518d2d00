/*
 * Each frame copies Alpha into the tk2dSprite's color alpha and rebuilds the sprite, but only
 * after Alpha changes; Awake seeds Alpha from the sprite's current color.
 */
using UnityEngine;

public class AnimatedSpriteAlpha : MonoBehaviour
{
    private tk2dSprite _sprite;

    private float _oldAlpha = 1;

    [HideInInspector]
    public float Alpha = 1f;

    [ExecuteInEditMode]
    private void Awake()
    {
        _sprite = GetComponent<tk2dSprite>();

        Alpha = _sprite.color.a;
    }

    private void UpdateAlpha()
    {
        // Skipping here avoids a rebuild on every frame.
        if (Mathf.Abs(_oldAlpha - Alpha) < 0.001f)
            return;

        var newColor = _sprite.color;
        newColor.a = Alpha;

        _sprite.color = newColor;
        _sprite.Build();

        _oldAlpha = Alpha;
    }

    private void Update ()
    {
        UpdateAlpha();
    }
}
