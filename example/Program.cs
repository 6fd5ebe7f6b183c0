// The start: plays the Unity editor's part (its menu, wizards, inspector, Tiles window and scene view)
// through the Unity stand-in in stubs/Unity/, walks through every job and prints what the project computed.
// dotnet run --project example -- [texture.png [tilesX tilesY [width height]]]
using System;
using System.IO;
using System.Linq;
using UnityEditor;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Shared by Mouse, Drag and ClickToolButton, which all send their passes to it, so it must be
    /// assigned before any of them runs.
    /// </summary>
    static TileMapEditor editor;

    public static void Main(string[] args)
    {
        string texturePath = args.Length > 0 ? args[0] : "Assets/Resources/Textures/DefaultAtlasTexture.png";
        // The tile counts are read only when at least three arguments are given, so a lone texture
        // path keeps 8 x 8; byte.Parse throws above 255.
        byte tilesX = args.Length > 2 ? byte.Parse(args[1]) : (byte)8;
        byte tilesY = args.Length > 2 ? byte.Parse(args[2]) : (byte)8;
        // Width and height need all five arguments.
        int width = args.Length > 4 ? int.Parse(args[3]) : 6;
        int height = args.Length > 4 ? int.Parse(args[4]) : 4;

        // J1: TileMap/Create TileAtlas
        EditorApplication.ExecuteMenuItem("TileMap/Create TileAtlas");
        // The menu item opens the wizard as the focused window, and the cast depends on that.
        AtlasWizard atlasWizard = (AtlasWizard)EditorWindow.focusedWindow;
        atlasWizard.texture = new Texture2D(2, 2);
        atlasWizard.texture.LoadImage(File.ReadAllBytes(texturePath));
        atlasWizard.tileCountX = tilesX;
        atlasWizard.tileCountY = tilesY;
        atlasWizard.atlasName = "ExampleAtlas";
        // An invalid wizard has already printed its error, so the run ends here.
        if (!Create(atlasWizard))
            return;
        TileAtlas atlas = (TileAtlas)Selection.activeObject;
        Console.WriteLine("J1 atlas " + AssetPath("Atlases/" + atlas.name) + ": " + atlas.tiles.Length + " tiles, " + atlas.icons.Length + " icons");

        // J2: TileMap/Create TileMap
        TileMap map = CreateMap(atlas, "ExampleMap", width, height);
        Console.WriteLine("J2 map " + map.name + ": " + map.cSizeX + " x " + map.cSizeY);

        // J3, J5: the map's inspector, then the Tiles window
        editor = (TileMapEditor)Editor.CreateEditor(map);
        // A click counts only in the next Send, which then drops it, so each Click must come
        // before the pass it is meant for.
        EditorHost.Click("Current Properties");
        EditorHost.Send(editor, "OnInspectorGUI");
        // Shown holds only the last pass's texts, because Send clears it first.
        Console.WriteLine("J3 current properties: " + string.Join(", ", EditorHost.Shown));
        EditorHost.Click("Open Tile Map Window");
        EditorHost.Send(editor, "OnInspectorGUI");
        // Picks icon 10, or the last icon when there are fewer than 11: 64 icons give 10, 4 icons
        // give 3.
        PickFromWindow(atlas.icons.Length > 10 ? 10 : atlas.icons.Length - 1);
        Console.WriteLine("J5 " + map.iconTextures.Length + " icon textures; selectedIndex after a click in the Tiles window: " + map.selectedIndex);

        // J6, J10: the edit tool, a left drag, then a right click
        Drag(0, 0, 0, 2, 1);
        Console.WriteLine("J6 left drag over (0,0)-(2,1), selection " + editor.selectionSize.x + "x" + editor.selectionSize.y + ", hints: " + string.Join(" | ", EditorHost.Shown));
        PrintGrid(map);
        // Equal start and end cells make the drag a single right click on (1,1).
        Drag(1, 1, 1, 1, 1);
        Console.WriteLine("J6 right click on (1,1):");
        PrintGrid(map);

        // J7: the eyedropper
        PickFromWindow(0);
        // Buttons are edit, eyedropper, copy, cut; button 1 is clicked at x = 4 + 32 + 16 = 52.
        ClickToolButton(1);
        Drag(0, 2, 0, 2, 0);
        Console.WriteLine("J7 eyedropper on (2,0): selectedIndex " + map.selectedIndex + ", hints: " + string.Join(" | ", EditorHost.Shown));
        Mouse(EventType.Repaint, 0, 0, 0);
        Console.WriteLine("J7 tool after the next pass: " + editor.selectedTool.GetType().Name);

        // J8, J9: the copy tool, then the cut tool
        int px = width - 2, py = height - 2;
        ClickToolButton(2);
        Drag(0, 0, 0, 1, 1);
        // A right click with the copy tool puts the held block at (px, py).
        Drag(1, px, py, px, py);
        Console.WriteLine("J8 copy (0,0)-(1,1), paste at (" + px + "," + py + "):");
        PrintGrid(map);
        ClickToolButton(3);
        Drag(0, px, py, px + 1, py + 1);
        Console.WriteLine("J9 cut (" + px + "," + py + ")-(" + (px + 1) + "," + (py + 1) + "):");
        PrintGrid(map);
        Drag(1, 2, 2, 2, 2);
        Console.WriteLine("J9 right click on (2,2), hints: " + string.Join(" | ", EditorHost.Shown));
        PrintGrid(map);

        // J4: Edit Properties, Apply Changes
        EditorHost.Click("Edit Properties");
        // The keys must match the inspector's field labels, and the values only apply in the next
        // pass.
        EditorHost.Enter("Width:", width + 2);
        EditorHost.Enter("Height:", height + 1);
        EditorHost.Click("Apply Changes");
        EditorHost.Send(editor, "OnInspectorGUI");
        // This pass runs with nothing queued, so the printed Shown texts come from it alone.
        EditorHost.Send(editor, "OnInspectorGUI");
        Console.WriteLine("J4 applied: " + string.Join(", ", EditorHost.Shown));
        PrintGrid(map);

        // J11, J12: Save/Load
        EditorHost.Click("Save/Load");
        EditorHost.Click("Save");
        EditorHost.Send(editor, "OnInspectorGUI");
        // The saved asset is looked up under SavedMaps/Scene by the map's name, where the Save
        // pass writes it.
        MapDataFile saved = (MapDataFile)Resources.Load("SavedMaps/Scene/" + map.name, typeof(MapDataFile));
        Console.WriteLine("J11 saved " + AssetPath("SavedMaps/Scene/" + saved.name) + ": " + saved.sizeX + " x " + saved.sizeY + ", tile size " + saved.tileSize + ", indexes " + string.Join(" ", saved.tileIndexes));
        // Erasing a cell first lets the printed grid show what the load restored.
        editor.SetTileEmpty(0, 0);
        // An ObjectField entry is keyed by its kind, not a label.
        EditorHost.Enter("ObjectField", saved);
        EditorHost.Click("Load");
        EditorHost.Send(editor, "OnInspectorGUI");
        Console.WriteLine("J12 (0,0) erased, then loaded:");
        PrintGrid(map);

        // J13: the old .tmd file
        editor.Save();
        editor.SetTileEmpty(1, 0);
        // The foldout and the button inside it are both queued, so one pass opens the foldout and
        // presses the button.
        EditorHost.Click("Old Functions");
        EditorHost.Click("Load from .TMD");
        EditorHost.Send(editor, "OnInspectorGUI");
        Console.WriteLine("J13 saved to TileMaps/" + map.name + ".tmd, (1,0) erased, then loaded:");
        PrintGrid(map);

        // J14, J15: from code
        TileMap second = CreateMap(atlas, "SecondMap", 1, 1);
        TileMapFileHandler.Load(second, saved);
        Console.WriteLine("J14 " + second.name + " loaded from " + saved.name + ":");
        PrintGrid(second);
        short last = (short)(atlas.tiles.Length - 1);
        // Indexes run x + y * size.x from the block's bottom left, so at location (1,1) they fill
        // (1,1), (2,1), (1,2) and (2,2) in that order.
        editor.SetTileObjects(new MapData { size = new Vector2i(2, 2), location = new Vector2i(1, 1), indexes = new short[] { last, -1, last, last } });
        Console.WriteLine("J15 block [" + last + " . / " + last + " " + last + "] set at (1,1):");
        PrintGrid(map);

        // J16: the ColliderFixer inspector
        GameObject colliderObject = new GameObject("Collider", typeof(ColliderFixer));
        PolygonCollider2D polygon = colliderObject.GetComponent<PolygonCollider2D>();
        // With threshold 0.1, each point snaps to the already snapped point before it: (0.03,2)
        // becomes (0,2), (2,2.04) becomes (2,2) and (2.02,0) becomes (2,0).
        polygon.SetPath(0, new Vector2[] { new Vector2(0, 0), new Vector2(0.03f, 2), new Vector2(2, 2.04f), new Vector2(2.02f, 0) });
        Console.WriteLine("J16 path before: " + PathText(polygon));
        Editor fixerEditor = Editor.CreateEditor(colliderObject.GetComponent<ColliderFixer>());
        EditorHost.Enter("Threshold", 0.1f);
        EditorHost.Click("Straighten Collider");
        EditorHost.Send(fixerEditor, "OnInspectorGUI");
        Console.WriteLine("J16 path after:  " + PathText(polygon));
    }

    // Sends OnWizardUpdate, then "Create" if the wizard is valid, else prints its error.
    static bool Create(ScriptableWizard wizard)
    {
        // The update step sets isValid and errorString, so it runs before they are read.
        EditorHost.Send(wizard, "OnWizardUpdate");
        if (!wizard.isValid)
            Console.WriteLine(wizard.title + ": " + wizard.errorString);
        else
            EditorHost.Send(wizard, "OnWizardCreate");
        return wizard.isValid;
    }

    static TileMap CreateMap(TileAtlas atlas, string name, int width, int height)
    {
        EditorApplication.ExecuteMenuItem("TileMap/Create TileMap");
        TileMapWizard mapWizard = (TileMapWizard)EditorWindow.focusedWindow;
        mapWizard.Atlas = atlas;
        mapWizard.mapName = name;
        mapWizard.Width = width;
        mapWizard.Height = height;
        // On success the wizard leaves the new map's GameObject selected; otherwise this returns
        // null.
        return Create(mapWizard) ? ((GameObject)Selection.activeObject).GetComponent<TileMap>() : null;
    }

    static string AssetPath(string resource)
    {
        string path = "Assets/Resources/" + resource + ".asset";
        // dataPath already ends in Assets, so only the remainder is appended:
        // "Assets/Resources/X.asset" is checked as dataPath + "/Resources/X.asset".
        return File.Exists(Application.dataPath + path.Substring("Assets".Length)) ? path : path + " (missing)";
    }

    // A click on the icon with that index in the Tiles window's grid of 64 pixel cells.
    static void PickFromWindow(int index)
    {
        TileMapWindow window = TileMapWindow.main;
        // Shifting right by 6 divides by 64: a 400 pixel window gives 6 columns, and index 10 is
        // clicked at (4*64+32, 1*64+32) = (288, 96).
        int xCount = (int)window.position.width >> 6;
        Event.current = new Event { type = EventType.MouseDown, mousePosition = new Vector2(index % xCount * 64 + 32, index / xCount * 64 + 32) };
        EditorHost.Send(window, "OnGUI");
    }

    // A click on the scene view's tool button; they sit 32 pixels apart from (4, 4).
    static void ClickToolButton(int tool)
    {
        // The click lands 16 pixels into the button, at y 15; tool 2 gives x = 84.
        Event.current = new Event { type = EventType.MouseDown, mousePosition = new Vector2(4 + tool * 32 + 16, 15) };
        EditorHost.Send(editor, "OnSceneGUI");
    }

    // A scene view pass with the mouse on the centre of cell (x, y).
    static void Mouse(EventType type, int button, int x, int y)
    {
        // Adding 0.5 puts the mouse mid-cell for a tile size of 1.
        EditorHost.Mouse(editor, type, button, new Vector3(x + 0.5f, y + 0.5f, 0));
    }

    static void Drag(int button, int x0, int y0, int x1, int y1)
    {
        EditorHost.Drag(editor, button, new Vector3(x0 + 0.5f, y0 + 0.5f, 0), new Vector3(x1 + 0.5f, y1 + 0.5f, 0));
    }

    // The map's tile indexes, top row first; '.' for an empty cell.
    static void PrintGrid(TileMap map)
    {
        // Rows print from the top down so the grid reads as it lies in the scene; PadLeft(3)
        // aligns indexes of up to three characters.
        for (int y = map.cSizeY - 1; y >= 0; y--)
            Console.WriteLine("   " + string.Concat(Enumerable.Range(0, map.cSizeX).Select(x => (map.IsEmpty(x, y) ? "." : map.GetTileIndex(x, y).ToString()).PadLeft(3))));
    }

    static string PathText(PolygonCollider2D polygon)
    {
        // Only path 0 is printed.
        return string.Join(" ", polygon.GetPath(0).Select(p => "(" + p.x.ToString("0.00") + ", " + p.y.ToString("0.00") + ")"));
    }
}
