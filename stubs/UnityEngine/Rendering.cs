// Stand-in for Unity's textures, sprites, materials and renderers: nothing is drawn. Textures know their size
// (LoadImage reads it from PNG/JPEG headers), materials keep the values set on them, and a renderer's bounds are
// its stand-in field boundsSize (or its sprite's size) scaled by the transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        internal int w, h;

        public virtual int width { get { return w; } }
        public virtual int height { get { return h; } }
    }

    public class Texture2D : Texture
    {
        internal Texture2D() { }

        public Texture2D(int width, int height)
        {
            w = width;
            h = height;
        }

        /// <summary>
        /// Only the width and height are read from the PNG or JPEG header and no pixels are
        /// decoded, unlike Unity, which loads the image data into the texture.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                w = BigEndian(data, 16, 4);
                h = BigEndian(data, 20, 4);
                return true;
            }
            if (data[0] != 0xFF || data[1] != 0xD8) return false;
            for (int i = 2; i + 9 < data.Length;)
            {
                if (data[i] != 0xFF) return false;
                int marker = data[i + 1], len = BigEndian(data, i + 2, 2);
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    h = BigEndian(data, i + 5, 2);
                    w = BigEndian(data, i + 7, 2);
                    return true;
                }
                i += 2 + len;
            }
            return false;
        }

        static int BigEndian(byte[] d, int at, int n)
        {
            int v = 0;
            for (int i = 0; i < n; i++) v = (v << 8) | d[at + i];
            return v;
        }
    }

    public sealed class Sprite : Object
    {
        public Rect rect = new Rect(0f, 0f, 100f, 100f);

        /// <summary>
        /// The box is always centred on zero and assumes a fixed 100 pixels per unit, so the
        /// default 100-by-100 rect gives a 1-by-1 box; Unity centres a sprite's bounds by its pivot
        /// and uses the sprite's own pixels per unit.
        /// </summary>
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width, rect.height, 0f) / 100f); } }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal Material() { }

        public Material(Material source)
        {
            name = source.name;
            values = new Dictionary<string, object>(source.values);
        }

        public void SetColor(string name, Color c) { values[name] = c; }
        public void SetFloat(string name, float v) { values[name] = v; }
        public void SetTextureOffset(string name, Vector2 o) { values[name + "_ST"] = o; }
        public Vector2 GetTextureOffset(string name) { return values.TryGetValue(name + "_ST", out object v) ? (Vector2)v : Vector2.zero; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        public int sortingOrder;
        public Vector3 boundsSize = Vector3.one;
        [NonSerialized] bool ownMaterial;

        public Material material
        {
            get
            {
                if (!ownMaterial)
                {
                    sharedMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
                    ownMaterial = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                ownMaterial = true;
            }
        }

        protected virtual Vector3 LocalSize { get { return boundsSize; } }

        public Bounds bounds
        {
            get
            {
                // The box is the local size scaled by lossyScale and placed at the world position,
                // but it is never rotated, unlike Unity, whose renderer bounds enclose the rotated
                // mesh.
                Vector3 s = Vector3.Scale(transform.lossyScale, LocalSize);
                return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        protected override Vector3 LocalSize { get { return sprite != null ? sprite.bounds.size : Vector3.zero; } }
    }
}
