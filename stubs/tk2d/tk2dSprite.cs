// Stand-in for 2D Toolkit (tk2d) sprites: only the members the game calls. Without collection data, a collection names its
// sprites as they are asked for, so ids and names stay consistent.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition
{
    public string name;
}

public class tk2dSpriteCollectionData
{
    internal static readonly tk2dSpriteCollectionData Shared = new tk2dSpriteCollectionData();
    internal readonly List<tk2dSpriteDefinition> spriteDefinitions = new List<tk2dSpriteDefinition>();

    internal int GetSpriteIdByName(string name)
    {
        int id = spriteDefinitions.FindIndex(d => d.name == name);
        if (id >= 0) return id;
        spriteDefinitions.Add(new tk2dSpriteDefinition { name = name });
        return spriteDefinitions.Count - 1;
    }
}

public class tk2dBaseSprite : MonoBehaviour
{
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;
    public bool FlipX;
    public int SortingOrder;
    public tk2dSpriteCollectionData Collection = tk2dSpriteCollectionData.Shared;
    public int spriteId;

    public tk2dSpriteDefinition CurrentSprite =>
        spriteId >= 0 && spriteId < Collection.spriteDefinitions.Count ? Collection.spriteDefinitions[spriteId] : null;

    public int GetSpriteIdByName(string name) => Collection.GetSpriteIdByName(name);

    public void SetSprite(string spriteName) { spriteId = GetSpriteIdByName(spriteName); }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite { }

public class tk2dTiledSprite : tk2dBaseSprite
{
    public Vector2 dimensions = new Vector2(50, 50);
}
