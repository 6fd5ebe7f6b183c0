using System;
using System.IO;
using UnityEngine;
using UnityEditor;

[Serializable]
public class TileMapFileHandler
{
    /// <summary>
    /// Creates a new MapDataFile based on a given map in build with a given name
    /// </summary>
    /// <param name="map">e.g. a tilemap</param>
    /// <param name="name">A NEW name for the MapDataFile</param>
    public static void Save(TileMap map, string name)
    {
        // Takes the scene file name without its extension. For example,
        // "Assets/Levels/Level1.unity" gives "Level1"; only the text before the first dot is used.
        string[] parts = EditorApplication.currentScene.Split('/');
        string sceneName = parts[parts.Length-1].Split('.')[0];

        //Create a MapDataFile and fill it
        MapDataFile file = ScriptableObject.CreateInstance<MapDataFile>();
        // The stored size and tile size are the applied cSizeX, cSizeY and cTileSize.
        file.Init(map.cSizeX,map.cSizeY,map.cTileSize,name);

        for (int y = 0; y < map.cSizeY; y++)
        {
            for (int x = 0; x < map.cSizeX; x++)
            {
                //copy data
                if (!map.IsEmpty(x, y))
                {
                    file.tileIndexes[x + y * map.cSizeX] = map.GetTileIndex(x, y);
                }
                else
                {
                    // -1 marks an empty cell, which LoadAndInit2 skips.
                    file.tileIndexes[x + y * map.cSizeX] = -1;
                }
            }
        }

        //Save the mapfile as an asset
        if (!Directory.Exists(Application.dataPath + "/Resources/SavedMaps/"))
        {
            AssetDatabase.CreateFolder("Assets/Resources", "SavedMaps");
        }
        if (!Directory.Exists(Application.dataPath + "/Resources/SavedMaps/" + sceneName))
        {
            AssetDatabase.CreateFolder("Assets/Resources/SavedMaps", sceneName);
        }

        // The asset goes under Resources/SavedMaps/<scene>/<name>.asset.
        AssetDatabase.CreateAsset(file, "Assets/Resources/SavedMaps/" + sceneName + "/" + name + ".asset");

        AssetDatabase.SaveAssets();
    }

    /// <summary>
    /// creates a tilemap in build based on the given MapDataFile
    /// </summary>
    /// <param name="map"></param>
    /// <param name="mdf"></param>
    public static void Load(TileMap map, MapDataFile mdf)
    {
        ((TileMapEditor)Editor.CreateEditor(map)).LoadAndInit2(mdf);
    }
}
