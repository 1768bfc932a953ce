// Builds the "GameEditor" scene (the level editor of the Creator build): camera, tile palettes, grid containers and the editor, wired as the scene file would.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Palette tiles go on layer 10, block cells on layer 8 and candy cells on layer 9; the
    /// editor's masks below are built from these numbers with 1 &lt;&lt; layer.
    /// </summary>
    const int EditorBlockLayer = 8, EditorCandyLayer = 9, EditorPaletteLayer = 10;

    static void BuildGameEditorScene()
    {
        // The MainCamera tag is what Unity's Camera.main looks for.
        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        cam.transform.position = new Vector3(0f, 0f, -10f);

        var blockScroll = EditorPalette("scrollForBlocks", Vector3.zero);
        // Each palette lays its 100 tiles out as a 10-wide grid starting one unit to its right.
        // With the candy palette 10 units over, the block tiles cover x 1 to 10 and the candy
        // tiles cover x 11 to 20, so the two grids never overlap.
        var candyScroll = EditorPalette("scrollForCandy", new Vector3(10f, 0f, 0f));

        var idsTxt = new GameObject("idsTxt");
        // This makes nine children, R0 to R8, each with a TextMesh that shows its own index.
        for (int i = 0; i < 9; i++)
            EditorChild("R" + i, idsTxt.transform).AddComponent<TextMesh>().text = i.ToString();
        var innerGridId = new GameObject("InnerGridID");
        // InnerGridID is handed to the editor while it is inactive.
        innerGridId.SetActive(false);

        var editor = new GameObject("GameEditor").AddComponent<GameEditor>();
        // Both skins are empty GUISkin instances made at run time, not loaded assets.
        editor.skn = ScriptableObject.CreateInstance<GUISkin>();
        editor.guiSkin = ScriptableObject.CreateInstance<GUISkin>();
        editor.BlockContainer = new GameObject("BlockContainer");
        editor.CandyContainer = new GameObject("CandyContainer");
        editor.ExtraContainer = new GameObject("ExtraContainer");
        editor.InnerGridContainer = new GameObject("InnerGridContainer");
        editor.InnerGridID = innerGridId;
        editor.idsTxt = idsTxt;
        editor.blockScroll = blockScroll;
        editor.candyScroll = candyScroll;
        editor.objectRoot = new GameObject("objectRoot");
        editor.objectRoot1 = new GameObject("objectRoot1");
        editor.SelectedObjectText = new GameObject("SelectedObjectText").AddComponent<TextMesh>();
        editor.SelectedObjectText1 = new GameObject("SelectedObjectText1").AddComponent<TextMesh>();
        // These fields hold masks, not layer numbers: defLayer is 1 << 10 = 1024 and selects only
        // palette tiles, while layer is 1 << 8 = 256 and selects only block cells.
        editor.defLayer = 1 << EditorPaletteLayer;
        editor.layer = 1 << EditorBlockLayer;

        // The grid cells the editor instantiates: Prefabs/Block_Editor and Prefabs/Candy_Editor with the parts it looks up.
        var block = (GameObject)Resources.Load("Prefabs/Block_Editor");
        // EditorCell is what adds the tk2dSprite, so finding one means this loaded prefab was
        // already set up. The check keeps a second build from adding the same parts again.
        if (block.GetComponent<tk2dSprite>() == null)
        {
            EditorCell(block, EditorBlockLayer);
            // Block_Jam, Edge and txt_Edge are created with their renderers disabled.
            EditorChild("Block_Jam", block.transform).AddComponent<MeshRenderer>().enabled = false;
            var edge = EditorChild("Edge", block.transform);
            edge.AddComponent<MeshRenderer>().enabled = false;
            var edgeText = EditorChild("txt_Edge", edge.transform);
            edgeText.AddComponent<MeshRenderer>().enabled = false;
            edgeText.AddComponent<TextMesh>();
            // stickH, stickV and goalPath each get a tk2dSprite and start inactive.
            foreach (var part in new[] { "stickH", "stickV", "goalPath" })
            {
                var p = EditorChild(part, block.transform);
                p.AddComponent<tk2dSprite>();
                p.SetActive(false);
            }
        }
        var candy = (GameObject)Resources.Load("Prefabs/Candy_Editor");
        if (candy.GetComponent<tk2dSprite>() == null)
            EditorCell(candy, EditorCandyLayer).color = new Color(0f, 0f, 0f, 0f);
    }

    // scrollFor.../ScrollableObjects/Objects with one tile Z_NN per id: tagged with the id, its "Sprite" child carries the tile's sprite.
    static GameObject EditorPalette(string name, Vector3 position)
    {
        var scroll = new GameObject(name);
        scroll.transform.position = position;
        var objects = EditorChild("Objects", EditorChild("ScrollableObjects", scroll.transform).transform);
        // The whole tile grid is shifted one unit right of the palette's origin.
        objects.transform.localPosition = new Vector3(1f, 0f, 0f);
        for (int id = 0; id < 100; id++)
        {
            // Ids are zero-padded to two digits, so id 7 becomes "Z_07" and id 42 becomes "Z_42".
            var tile = EditorChild(id < 10 ? "Z_0" + id : "Z_" + id, objects.transform);
            // The tag is the id as a string, "0" to "99".
            tile.tag = id.ToString();
            tile.layer = EditorPaletteLayer;
            // There are ten tiles per row, with rows running downward from y = 4. For example, id
            // 0 sits at (0, 4), id 9 at (9, 4), id 10 at (0, 3) and id 99 at (9, 4 - 9) = (9, -5).
            tile.transform.localPosition = new Vector3(id % 10, 4 - id / 10, 0f);
            tile.AddComponent<BoxCollider>();
            var sprite = EditorChild("Sprite", tile.transform).AddComponent<tk2dSprite>();
            // The sprite name joins the palette name and the id, for example "scrollForBlocks_42".
            sprite.SetSprite(name + "_" + id);
        }
        return scroll;
    }

    /// <summary>
    /// This puts the cell on the given layer and adds a collider and a tk2dSprite. It returns the
    /// sprite so the caller can set its colour.
    /// </summary>
    static tk2dSprite EditorCell(GameObject cell, int layer)
    {
        cell.layer = layer;
        cell.AddComponent<BoxCollider>();
        return cell.AddComponent<tk2dSprite>();
    }

    static GameObject EditorChild(string name, Transform parent)
    {
        var go = new GameObject(name);
        // Passing false keeps the new object's local position, rotation and scale at their
        // defaults relative to the parent, instead of preserving its world placement.
        go.transform.SetParent(parent, false);
        return go;
    }
}
