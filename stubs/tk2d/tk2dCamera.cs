// Stand-in for 2D Toolkit's tk2dCamera, tk2dSpriteCollectionSize and tk2dRuntime.SpriteCollectionGenerator:
// the camera keeps its zoom (drawing is the Camera's part); a collection made from a texture has one sprite.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class tk2dCamera : MonoBehaviour
{
    public float ZoomFactor = 1f;
    public bool forceResolutionInEditor;
}

public class tk2dSpriteCollectionSize
{
    public static tk2dSpriteCollectionSize ForTk2dCamera(tk2dCamera camera) { return new tk2dSpriteCollectionSize(); }
}

namespace tk2dRuntime
{
    public static class SpriteCollectionGenerator
    {
        public static tk2dSpriteCollectionData CreateFromTexture(Texture texture, tk2dSpriteCollectionSize size, Rect region, Vector2 anchor)
        {
            if (texture == null) return null;
            return new tk2dSpriteCollectionData
            {
                spriteCollectionName = texture.name,
                textures = new[] { texture },
                spriteDefinitions = new[] { new tk2dSpriteDefinition { name = texture.name } }
            };
        }
    }
}
