/*
 * Adds two entries under the TileMap editor menu, each opening a wizard window.
 */
using UnityEngine;
using UnityEditor;

public static class TileMapMenus
{
    [MenuItem("TileMap/Create TileMap")]
    public static void CreateTileMap()
    {
        // The second string labels the wizard's confirm button.
        ScriptableWizard.DisplayWizard<TileMapWizard>("Create TileMap", "Create");
    }

    [MenuItem("TileMap/Create TileAtlas")]
    public static void CreateTileAtlas()
    {
        ScriptableWizard.DisplayWizard<AtlasWizard>("Create Atlas", "Create");
    }
}
