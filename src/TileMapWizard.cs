using UnityEngine;
using UnityEditor;

public class TileMapWizard : ScriptableWizard
{
    public TileAtlas Atlas;
    public string mapName = "NewTileMap";
    public float tileSize = 1f;
    public int Width = 64;
    public int Height = 32;
    void OnWizardCreate()
    {

        GameObject go = new GameObject(mapName, typeof(TileMap)); //create a new game object with TileMap component
        
        TileMap tileMap = go.GetComponent<TileMap>(); //get the TileMap component to modify variables on it
        
        tileMap.atlas = Atlas;
        tileMap.tileSize = tileSize;
        // Both sizes are clamped to 1..1024, so a zero or negative entry still yields a one tile
        // map.
        tileMap.sizeX = Mathf.Clamp(Width, TileMapEditor.minSize, TileMapEditor.maxSize);
        tileMap.sizeY = Mathf.Clamp(Height, TileMapEditor.minSize, TileMapEditor.maxSize);

        // The tile array must be built after sizeX and sizeY are set, since it is sized from them.
        TileMapEditor.InitArrayNU(tileMap);

        EditorUtility.FocusProjectWindow(); //focuses the project window.
        Selection.activeObject = go;//this selects the new object.

    }
    //makes sure you are selecting the correct atlas, and that mapName is not empty;
    void OnWizardUpdate()
    {
        if (Atlas == null)
        {
            errorString = "Atlas has not been set";
            isValid = false;
        }
        else
        {
            isValid = true;
            errorString = string.Empty;
        }
        
        // This check runs after the atlas check, so an empty name overrides the atlas message and
        // keeps the wizard invalid.
        if (mapName == string.Empty)
        {
            errorString = "ATLASNAME IS NOT VALID";
            isValid = false;
        }
    }

}
