/*
 * Tests for saving and loading tile maps, stamping a block from code, and straightening a
 * collider. Most tests build a 3 x 2 map with Inspect and fill it with Paint's top-row-first grid
 * string. They then press inspector buttons, or call the save and load entry points directly.
 * Results are read back through Grid, or through Resources.Load of
 * Assets/Resources/SavedMaps/Scene/<name>.asset.
 */
using System.IO;
using UnityEditor;
using UnityEngine;
using Xunit;

// J11 to J16: saving and loading maps, stamping blocks from code, straightening a collider
public class SaveLoadTests : EditorTest
{
    private static MapDataFile Saved(string name)
    {
        // The path is relative to Resources and has no extension.
        return (MapDataFile)Resources.Load("SavedMaps/Scene/" + name, typeof(MapDataFile));
    }

    [Fact]
    public void SaveWritesAMapDataFileUnlessTheNameIsEmpty()
    {
        Inspect(3, 2);
        Paint(".2./1..");
        EditorHost.Enter("TextArea", string.Empty);
        // "Save/Load" opens the section and "Save" presses the button. With an empty name, not
        // even the SavedMaps folder may be created.
        Inspector("Save/Load", "Save");
        Assert.False(Directory.Exists(folder + "/Assets/Resources/SavedMaps"));

        EditorHost.Enter("TextArea", "Level");
        Inspector("Save");
        Assert.True(File.Exists(folder + "/Assets/Resources/SavedMaps/Scene/Level.asset"));
        MapDataFile file = Saved("Level");
        Assert.Equal(new object[] { 3, 2, 1f }, new object[] { file.sizeX, file.sizeY, file.tileSize });
        // Indexes run x first, from the bottom row up, with -1 for an empty cell. The bottom row
        // "1.." gives 1, -1, -1 and the top row ".2." gives -1, 2, -1.
        Assert.Equal(new short[] { 1, -1, -1, -1, 2, -1 }, file.tileIndexes);
    }

    [Fact]
    public void LoadRebuildsTheSavedMapWithItsAppliedTileSize()
    {
        Inspect(3, 2);
        Paint(".2./1..");
        Inspector("Save/Load", "Load");
        Assert.Equal(".2./1..", Grid(map));

        // The tile size is entered but never applied. The file saved under the map's name, Map,
        // therefore keeps size 1, and loading brings the map back to 1.
        EditorHost.Enter("TileSize:", 2f);
        Inspector("Edit Properties", "Save");
        Paint("333/333");
        EditorHost.Enter("ObjectField", Saved("Map"));
        Inspector("Load");
        Assert.Equal(".2./1..", Grid(map));
        Assert.Equal(1, map.cTileSize);
    }

    [Fact]
    public void TmdFileIsWrittenAndLoadedBack()
    {
        Inspect(3, 2);
        Paint(".2./1..");
        editor.Save();
        // The path is relative to the current directory, which EditorTest sets to the temporary
        // project folder.
        Assert.True(File.Exists(folder + "/TileMaps/Map.tmd"));

        Paint("333/333");
        Inspector("Old Functions", "Load from .TMD");
        Assert.Equal(".2./1..", Grid(map));
    }

    [Fact]
    public void FileHandlerLoadBuildsAnotherMapFromTheSavedFile()
    {
        Inspect(3, 2);
        Paint(".2./1..");
        TileMapFileHandler.Save(map, "Level");
        TileMap other = CreateMap(atlas, 1, 1, "Other");

        // The 1 x 1 map is expected to take the saved file's 3 x 2 size and tiles.
        TileMapFileHandler.Load(other, Saved("Level"));
        Assert.Equal(".2./1..", Grid(other));
    }

    [Fact]
    public void SetTileObjectsStampsTheBlockAndEmptiesItsEmptyCells()
    {
        Inspect(3, 2);
        Paint(".7./...");
        // The block is read x first from its bottom row, at (1, 0). That stamps 1 at (1, 0), 2 at
        // (2, 0) and 4 at (2, 1). The -1 at (1, 1) empties the 7 that was painted there.
        editor.SetTileObjects(new MapData { size = new Vector2i(2, 2), location = new Vector2i(1, 0), indexes = new short[] { 1, 2, -1, 4 } });
        Assert.Equal("..4/.12", Grid(map));
    }

    [Fact]
    public void StraightenColliderAlignsOnlyTheNearlyStraightEdges()
    {
        GameObject wall = new GameObject("Wall", typeof(ColliderFixer));
        PolygonCollider2D polygon = wall.GetComponent<PolygonCollider2D>();
        polygon.SetPath(0, new[] { new Vector2(0, 0), new Vector2(0.03f, 2), new Vector2(2, 2.04f), new Vector2(2.3f, 0) });
        Editor inspector = Editor.CreateEditor(wall.GetComponent<ColliderFixer>());
        EditorHost.Enter("Threshold", 0.1f);
        EditorHost.Click("Straighten Collider");
        EditorHost.Send(inspector, "OnInspectorGUI");

        // With threshold 0.1, the 0.03 x-offset and the 0.04 y-offset are snapped to 0 and 2. The
        // last edge leans by 0.3, so it is left as it is.
        Assert.Equal(new[] { new Vector2(0, 0), new Vector2(0, 2), new Vector2(2, 2), new Vector2(2.3f, 0) }, polygon.GetPath(0));
    }
}
