/*
 * Tests for the map wizard, the map's inspector sections and the Tiles window. Wizard checks
 * follow the same OnWizardUpdate-then-OnWizardCreate order as the atlas wizard. Inspector checks
 * enter field values through EditorHost, press buttons with Inspector, and read the result back
 * through Grid, EditorHost.Shown and EditorHost.Logged.
 */
using System.Linq;
using UnityEditor;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// J2 to J5: the map wizard, the map's inspector and the Tiles window
public class TileMapTests : EditorTest
{
    [Fact]
    public void CreateTileMapMenuMakesAndSelectsAnEmptyMap()
    {
        TileMap created = CreateMap(AtlasInitializer.CreateAtlas(CellTexture(4, 2), "Atlas", 4, 2), 5, 3, "Level");

        Assert.Same(created, Object.FindObjectOfType(typeof(TileMap)));
        Assert.Equal("Level", created.name);
        Assert.Equal(new[] { 5, 3 }, new[] { created.cSizeX, created.cSizeY });
        // A 5 x 3 map has 15 tile slots, and each starts empty.
        Assert.Equal(15, created.tileObjects.Length);
        Assert.All(created.tileObjects, tile => Assert.True(tile == null));
    }

    [Fact]
    public void MapWizardNeedsAnAtlasAndANameAndClampsTheSize()
    {
        // The missing atlas is reported first. The out-of-range size, -3 by 2000, is only checked
        // after creation: it is clamped to 1 by 1024.
        TileMapWizard wizard = MapWizard(null, "Level", -3, 2000);
        Assert.False(wizard.isValid);
        Assert.Equal("Atlas has not been set", wizard.errorString);

        wizard.Atlas = AtlasInitializer.CreateAtlas(CellTexture(4, 2), "Atlas", 4, 2);
        wizard.mapName = string.Empty;
        EditorHost.Send(wizard, "OnWizardUpdate");
        Assert.False(wizard.isValid);
        Assert.Equal("ATLASNAME IS NOT VALID", wizard.errorString);

        wizard.mapName = "Level";
        EditorHost.Send(wizard, "OnWizardUpdate");
        Assert.True(wizard.isValid);
        EditorHost.Send(wizard, "OnWizardCreate");
        TileMap created = ((GameObject)Selection.activeObject).GetComponent<TileMap>();
        Assert.Equal(new[] { 1, 1024 }, new[] { created.cSizeX, created.cSizeY });
    }

    [Fact]
    public void CurrentPropertiesShowTheAtlasSizeAndTileCount()
    {
        Inspect(3, 2);
        Paint("1../..2");
        Inspector("Current Properties");
        // Shown holds the boxed texts in drawing order. TileCount counts the two painted cells.
        Assert.Equal(new[] { "Atlas: Atlas", "Width: 3", "Height: 2", "TileSize: 1", "TileCount: 2" }, EditorHost.Shown);

        Object.DestroyImmediate(atlas);
        // With no clicks, this only redraws the inspector, and the section is still open.
        Inspector();
        Assert.Equal("Atlas: ATLAS MISSING", EditorHost.Shown[0]);
    }

    [Fact]
    public void ApplyChangesResizesKeepingTheSharedAreaOnTheNewLayerAndTileSize()
    {
        EditorHost.AddSortingLayer("Front");
        Inspect(3, 2);
        Paint("..2/1..");
        EditorHost.Enter("Sorting Layer:", 1);
        EditorHost.Enter("Width:", 2);
        EditorHost.Enter("Height:", 3);
        EditorHost.Enter("TileSize:", 2f);
        // The map was bottom "1.." and top "..2". Resizing to 2 x 3 keeps the shared area x < 2
        // and y < 2. So 1 stays at (0, 0) and the 2 at (2, 1) is dropped, giving "../../1.". The
        // layer popup's index 1 is expected to be Front.
        Inspector("Edit Properties", "Apply Changes");

        Assert.Equal("../../1.", Grid(map));
        Assert.Equal("Front", map.tileObjects[0].renderer.sortingLayerName);
        Assert.Equal(Vector3.one * 2, map.tileObjects[0].transform.localScale);
        Assert.Equal(2, ((ToolMap)Object.FindObjectOfType(typeof(ToolMap))).cTileSize);
    }

    [Fact]
    public void ApplyChangesWithoutAnAtlasOnlyLogs()
    {
        Inspect(3, 2);
        Paint("1../...");
        EditorHost.Enter("Atlas:", null);
        EditorHost.Enter("Width:", 5);
        Inspector("Edit Properties", "Apply Changes");

        // With no atlas, Apply Changes leaves the map at 3 x 2 and only logs one line.
        Assert.Equal("1../...", Grid(map));
        Assert.Equal(new[] { "Please set atlas before applying changes" }, EditorHost.Logged);
    }

    [Fact]
    public void TilesWindowShowsTheIconsAndAClickSelectsOne()
    {
        Inspect(3, 2);
        Inspector("Open Tile Map Window");
        // The icons keep atlas order, so their red values run 0 to 7.
        Assert.Equal(Enumerable.Range(0, 8), map.iconTextures.Select(Red));

        // the second icon of the second row, in four columns of 64 pixels
        Event.current = new Event { type = EventType.MouseDown, mousePosition = new Vector2(96, 96) };
        // At (96, 96), the column is 96 / 64 = 1 and the row is 1, so with four columns the index
        // is 1 + 1 * 4 = 5.
        EditorHost.Send(TileMapWindow.main, "OnGUI");
        Assert.Equal(5, map.selectedIndex);
    }
}
