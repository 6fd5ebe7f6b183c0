/*
 * Tests for the atlas-creation menu item, driven through EditorHost the way a user would. The
 * wizard validates its fields only when it is sent OnWizardUpdate, so each test sends that after
 * changing a field and before reading isValid or errorString. Sending OnWizardCreate writes the
 * atlas, its sprites and its icons under Assets/Resources/Atlases. The tests then compare each
 * tile and icon with the red value CellTexture gave its cell.
 */
using System.IO;
using UnityEditor;
using Xunit;

// J1: TileMap/Create TileAtlas
public class AtlasTests : EditorTest
{
    /// <summary>
    /// The texture is always 4 x 2 cells of 2 x 2 pixels. The tile counts are cast to byte.
    /// </summary>
    private AtlasWizard OpenWizard(int tilesX, int tilesY)
    {
        EditorApplication.ExecuteMenuItem("TileMap/Create TileAtlas");
        AtlasWizard wizard = (AtlasWizard)EditorWindow.focusedWindow;
        wizard.texture = CellTexture(4, 2);
        wizard.tileCountX = (byte)tilesX;
        wizard.tileCountY = (byte)tilesY;
        EditorHost.Send(wizard, "OnWizardUpdate");
        return wizard;
    }

    [Fact]
    public void CreateWritesTheAtlasASpriteAndAnIconCutFromEachCell()
    {
        AtlasWizard wizard = OpenWizard(4, 2);
        wizard.atlasName = "Terrain";
        EditorHost.Send(wizard, "OnWizardUpdate");
        Assert.True(wizard.isValid);
        EditorHost.Send(wizard, "OnWizardCreate");

        TileAtlas atlas = (TileAtlas)Selection.activeObject;
        string atlases = folder + "/Assets/Resources/Atlases/";
        Assert.True(File.Exists(atlases + "Terrain.asset"));
        // With 4 x 2 = 8 cells, one sprite asset and one PNG icon are expected per cell.
        Assert.Equal(8, Directory.GetFiles(atlases + "Terrain_tileSprites", "*.asset").Length);
        Assert.Equal(8, Directory.GetFiles(atlases + "Terrain_tileIcons", "*.png").Length);
        for (int i = 0; i < 8; i++)
        {
            Assert.Equal(i, atlas.tiles[i].index);
            // the icon as read back from its PNG
            Assert.Equal(i, Red(atlas.icons[i]));
        }
    }

    [Fact]
    public void WizardReportsRatioMismatchThenMissingTextureThenEmptyName()
    {
        // Asking for 4 x 4 cells on a texture of 4 x 2 cells is expected to fail with the ratio
        // message.
        AtlasWizard wizard = OpenWizard(4, 4);
        Assert.False(wizard.isValid);
        Assert.StartsWith("TEXTURE AND CELLCOUNT RATIOS DONT MATCH", wizard.errorString);

        wizard.texture = null;
        EditorHost.Send(wizard, "OnWizardUpdate");
        Assert.Equal("MISSING ATLAS TEXTURE", wizard.errorString);

        // With the texture missing and the name empty at the same time, the name message is the
        // one expected.
        wizard.atlasName = string.Empty;
        EditorHost.Send(wizard, "OnWizardUpdate");
        Assert.Equal("ATLASNAME IS NOT VALID", wizard.errorString);
        Assert.False(wizard.isValid);
    }
}
