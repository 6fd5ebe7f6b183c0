/*
 * Tests for the scene view's tools and for TileMapTool's static rectangle helpers. ClickTool
 * selects a tool by sending a MouseDown into its 32-pixel button. Drag and Mouse then send events
 * at cell centres. The left button acts with the selected tool, and the right button erases or
 * pastes. The tests check the map through Grid and check the ToolMap preview and marker fields.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// J6 to J10: the scene view's tools
public class ToolTests : EditorTest
{
    [Fact]
    public void EditToolDrawsTheDraggedRectangleAndErasesOnTheRightButton()
    {
        Inspect(4, 3);
        map.selectedIndex = 3;
        // Both ends count: dragging from (2, 1) to (0, 0) fills x 0 to 2 and y 0 to 1 with index
        // 3.
        Drag(0, 2, 1, 0, 0);
        Assert.Equal("..../333./333.", Grid(map));
        Assert.Same(atlas.tiles[3].sprite, map.tileObjects[0].GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(new Vector2i(3, 2), editor.selectionSize);
        Assert.Equal(new Vector3(3, 2, 1), map.rectMarkerSize);
        Assert.Contains("3x2", EditorHost.Shown);

        // The right button erases x 1 to 2 and y 0 to 1, leaving only column 0.
        Drag(1, 1, 0, 2, 1);
        Assert.Equal("..../3.../3...", Grid(map));
    }

    [Fact]
    public void RectangleRulesCountBothEndsTakeTheLowerLeftAndClampToTheMap()
    {
        Inspect(4, 3);
        Vector2i[] points = { new Vector2i(5, 1), new Vector2i(2, 3) };
        // Both ends count: 5 - 2 + 1 = 4 and 3 - 1 + 1 = 3. NormalizeRect takes the lower
        // coordinate on each axis.
        Assert.Equal(new Vector2i(4, 3), TileMapTool.RectSize(points, map));
        Assert.Equal(new Vector2i(2, 1), TileMapTool.NormalizeRect(points));
        Assert.Equal(new Vector2i(3, 0), TileMapTool.GetTilePositionFromMouseLocation(new Vector3(7, -2, 0), map));
        // Out-of-map points clamp to the last column and row 0. A coordinate just below 3 is
        // expected to land in column 3.
        Assert.Equal(new Vector2i(3, 1), TileMapTool.GetTilePositionFromMouseLocation(new Vector3(2.999999f, 1.5f, 0), map));
    }

    [Fact]
    public void EyedropperPicksTheCellAndSelectsTheEditToolAgain()
    {
        Inspect(3, 2);
        Paint(".../.6.");
        ClickTool(1);
        Assert.IsType<EyedropperTool>(editor.selectedTool);

        // Picking the cell also puts "Index: 6" on screen and hands control back to the edit tool.
        Drag(0, 1, 0, 1, 0);
        Assert.Equal(6, map.selectedIndex);
        Assert.Contains("Index: 6", EditorHost.Shown);
        Assert.IsType<EditTool>(editor.selectedTool);
    }

    [Fact]
    public void CopyToolCopiesOnTheLeftButtonAndPastesOnTheRight()
    {
        Inspect(4, 2);
        Paint("..5./12..");
        ClickTool(2);
        Drag(0, 1, 1, 0, 0);
        Assert.Equal("..5./12..", Grid(map));

        Mouse(EventType.Repaint, 0, 2, 0);
        Assert.Equal(new Vector3(2, 0, 0), ((ToolMap)Object.FindObjectOfType(typeof(ToolMap))).transform.position);
        // The copied block's top row is empty, yet the 5 at (2, 1) survives the paste. So empty
        // copied cells here leave the target as it is, unlike SetTileObjects.
        Drag(1, 2, 0, 2, 0);
        Assert.Equal("..5./1212", Grid(map));

        // the block's marker sits on the tiles of a map away from the origin
        map.transform.position = new Vector3(0, 1, 0);
        EditorHost.Mouse(editor, EventType.Repaint, 0, new Vector3(2.5f, 1.5f, 0));
        // The map now starts at world y 1, so the 2 x 2 block spans world x 2 to 4 and y 1 to 3.
        // Its marker is expected at their centre, (3, 2), with z -0.5.
        Assert.Equal(new Vector3(3, 2, -0.5f), map.rectMarkerPosition);
    }

    [Fact]
    public void CopyLargerThanTheMapLocksPastingUntilACopyFits()
    {
        Inspect(3, 2);
        Paint("1../...");
        ClickTool(2);
        Drag(0, 0, 0, 2, 1);
        EditorHost.Enter("Width:", 2);
        // The whole 3 x 2 map was copied, and the map is now only 2 wide. Until a smaller copy is
        // made, a paste only shows the message and leaves the grid unchanged.
        Inspector("Edit Properties", "Apply Changes");

        Mouse(EventType.Repaint, 0, 1, 1);
        Assert.Contains("Copied area exceeds tileMap size.", EditorHost.Shown);
        Drag(1, 1, 0, 1, 0);
        Assert.Equal("1./..", Grid(map));

        Drag(0, 1, 1, 1, 1);
        Mouse(EventType.Repaint, 0, 1, 1);
        Assert.DoesNotContain("Copied area exceeds tileMap size.", EditorHost.Shown);
    }

    [Fact]
    public void CutToolEmptiesTheBlockOnTheLeftButtonAndPastesOnTheRight()
    {
        Inspect(3, 2);
        Paint(".../12.");
        ClickTool(3);
        Drag(0, 0, 0, 1, 0);
        Assert.Equal(".../...", Grid(map));

        Drag(1, 1, 1, 1, 1);
        // Pasting at (1, 1) puts the cut 1 and 2 at x 1 and 2 on the top row.
        Assert.Equal(".12/...", Grid(map));
    }

    [Fact]
    public void ToolButtonsSelectOneToolAndShowOnlyItsToolMap()
    {
        Inspect(3, 2);
        Paint(".../1..");
        ClickTool(2);
        Drag(0, 0, 0, 0, 0);
        Renderer preview = ((ToolMap)Object.FindObjectOfType(typeof(ToolMap))).tileObjects[0].renderer;
        Assert.Contains("Paste", EditorHost.Shown);

        ClickTool(0);
        Mouse(EventType.Repaint, 0, 1, 1);
        Assert.Equal(new[] { true, false, false, false }, TileMapEditor.mapTools.Select(tool => tool.isSelected));
        // Selecting the edit tool hides the copy tool's preview tiles and swaps the on-screen hint
        // from Paste to Erase. Selecting copy again shows the preview tiles once more.
        Assert.False(preview.enabled);
        Assert.Contains("Erase", EditorHost.Shown);

        ClickTool(2);
        Assert.True(preview.enabled);
    }
}
