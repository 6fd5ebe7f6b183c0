using System;
using System.IO;
using System.Linq;
using UnityEditor;
using UnityEngine;
using Xunit;

// The editor's tools, the scene and the stand-in are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the Unity editor in a temporary project folder, the way a user drives it.
public abstract class EditorTest : IDisposable
{
    protected readonly string folder = Path.Combine(Path.GetTempPath(), "tilemap-test-" + Guid.NewGuid());
    protected TileAtlas atlas;
    protected TileMap map;
    protected TileMapEditor editor;

    protected EditorTest()
    {
        Directory.CreateDirectory(folder + "/Assets/Resources");
        Directory.SetCurrentDirectory(folder);
        Application.dataPath = folder + "/Assets";
        EditorHost.ClearScene();
        foreach (TileMapTool tool in TileMapEditor.mapTools)
            tool.isSelected = false;
        TileMapTool.lastCopySize = Vector2i.one;
        Event.current = new Event { type = EventType.Repaint };
    }

    public void Dispose()
    {
        Directory.SetCurrentDirectory(Path.GetTempPath());
        Directory.Delete(folder, true);
    }

    // sizeX x sizeY cells of 2 x 2 pixels; the red of cell i, counted from the bottom left, is i / 255.
    protected static Texture2D CellTexture(int sizeX, int sizeY)
    {
        Texture2D texture = new Texture2D(2 * sizeX, 2 * sizeY);
        texture.SetPixels(Enumerable.Range(0, 4 * sizeX * sizeY)
            .Select(p => new Color((p % (2 * sizeX) / 2 + p / (4 * sizeX) * sizeX) / 255f, 0, 0, 1)).ToArray());
        return texture;
    }

    protected static int Red(Texture2D texture) { return (int)Math.Round(texture.GetPixels(0, 0, 1, 1)[0].r * 255); }

    protected static TileMapWizard MapWizard(TileAtlas atlas, string name, int width, int height)
    {
        EditorApplication.ExecuteMenuItem("TileMap/Create TileMap");
        TileMapWizard wizard = (TileMapWizard)EditorWindow.focusedWindow;
        wizard.Atlas = atlas;
        wizard.mapName = name;
        wizard.Width = width;
        wizard.Height = height;
        EditorHost.Send(wizard, "OnWizardUpdate");
        return wizard;
    }

    protected static TileMap CreateMap(TileAtlas atlas, int width, int height, string name = "Map")
    {
        EditorHost.Send(MapWizard(atlas, name, width, height), "OnWizardCreate");
        return ((GameObject)Selection.activeObject).GetComponent<TileMap>();
    }

    // A 4 x 2 tile atlas and a map of that size with its inspector.
    protected void Inspect(int width, int height)
    {
        atlas = AtlasInitializer.CreateAtlas(CellTexture(4, 2), "Atlas", 4, 2);
        map = CreateMap(atlas, width, height);
        editor = (TileMapEditor)Editor.CreateEditor(map);
    }

    protected void Inspector(params string[] clicks)
    {
        foreach (string label in clicks)
            EditorHost.Click(label);
        EditorHost.Send(editor, "OnInspectorGUI");
    }

    // A scene view pass with the mouse on the centre of cell (x, y).
    protected void Mouse(EventType type, int button, int x, int y)
    {
        EditorHost.Mouse(editor, type, button, new Vector3(x + 0.5f, y + 0.5f, 0));
    }

    protected void Drag(int button, int x0, int y0, int x1, int y1)
    {
        EditorHost.Drag(editor, button, new Vector3(x0 + 0.5f, y0 + 0.5f, 0), new Vector3(x1 + 0.5f, y1 + 0.5f, 0));
    }

    // Clicks tool button i of the scene view: edit, eyedropper, copy, cut.
    protected void ClickTool(int i)
    {
        Event.current = new Event { type = EventType.MouseDown, mousePosition = new Vector2(4 + i * 32 + 16, 15) };
        EditorHost.Send(editor, "OnSceneGUI");
    }

    protected void Paint(string grid)
    {
        string[] rows = grid.Split('/');
        for (int y = 0; y < rows.Length; y++)
            for (int x = 0; x < rows[y].Length; x++)
                if (rows[y][x] != '.')
                    editor.SetTileObject(x, rows.Length - 1 - y, rows[y][x] - '0');
    }

    // The map's tile indexes, top row first, '.' for an empty cell.
    protected static string Grid(TileMap map)
    {
        return string.Join("/", Enumerable.Range(0, map.cSizeY).Reverse().Select(y =>
            string.Concat(Enumerable.Range(0, map.cSizeX).Select(x => map.IsEmpty(x, y) ? "." : map.GetTileIndex(x, y).ToString()))));
    }
}
