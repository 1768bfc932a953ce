/*
 * Loads all sprites of a Resources sheet once per collection and finds one by name; a collection
 * named "Icons" loads from "Icons/Icons".
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class SpriteLoader
{
    private static Dictionary<string, Sprite[]> SpriteData = new Dictionary<string, Sprite[]>();

    public static Sprite GetSpriteFromSheet(string CollectionName, string SpriteName)
    {
        Sprite[] SpriteCollection;

        if (!SpriteData.TryGetValue(CollectionName, out SpriteCollection))
        {
            SpriteData.Add(CollectionName, Resources.LoadAll<Sprite>(CollectionName + "/" + CollectionName));
            SpriteData.TryGetValue(CollectionName, out SpriteCollection);
        }

        // Returns null when no sprite matches; SingleOrDefault throws if two sprites share the
        // name.
        return SpriteCollection.SingleOrDefault(item => item.name == SpriteName.ToString());
    }
}
