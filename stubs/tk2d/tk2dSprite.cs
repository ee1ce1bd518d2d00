// Stand-in for 2D Toolkit's sprites (tk2dBaseSprite, tk2dSprite, tk2dTiledSprite, tk2dSpriteCollectionData):
// no mesh is built; a sprite keeps its collection, sprite id and name, colour, scale and sorting order.
using UnityEngine;

public class tk2dSpriteDefinition
{
    public string name;
}

public class tk2dSpriteCollectionData
{
    public string spriteCollectionName;
    public Texture[] textures = new Texture[0];
    public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

    public int GetSpriteIdByName(string name)
    {
        for (int i = 0; i < spriteDefinitions.Length; i++)
            if (spriteDefinitions[i].name == name) return i;
        return -1;
    }
}

public abstract class tk2dBaseSprite : MonoBehaviour
{
    public tk2dSpriteCollectionData Collection;
    public int spriteId;
    public string spriteName;
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;
    public int SortingOrder;

    public static T AddComponent<T>(GameObject go, tk2dSpriteCollectionData spriteCollection, int spriteId) where T : tk2dBaseSprite
    {
        var sprite = go.AddComponent<T>();
        sprite.SetSprite(spriteCollection, spriteId);
        return sprite;
    }

    public bool SetSprite(string spriteName)
    {
        int id = Collection == null ? -1 : Collection.GetSpriteIdByName(spriteName);
        if (Collection != null && id < 0)
        {
            Debug.LogError("SetSprite - Sprite not found in collection: " + spriteName);
            return false;
        }
        spriteId = id < 0 ? spriteId : id;
        this.spriteName = spriteName;
        return true;
    }

    public void SetSprite(tk2dSpriteCollectionData newCollection, int spriteId)
    {
        Collection = newCollection;
        this.spriteId = spriteId;
        var defs = newCollection == null ? null : newCollection.spriteDefinitions;
        spriteName = defs != null && spriteId >= 0 && spriteId < defs.Length ? defs[spriteId].name : null;
    }

    /// <summary>
    /// Builds nothing here, so ForceBuild and sprite changes create no mesh, whereas the real
    /// toolkit rebuilds the sprite's mesh.
    /// </summary>
    public virtual void Build() { }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dTiledSprite : tk2dBaseSprite
{
    public Vector2 dimensions = new Vector2(50f, 50f);

    public void ForceBuild() { Build(); }
}
