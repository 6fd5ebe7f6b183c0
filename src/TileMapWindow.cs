using UnityEngine;
using UnityEditor;

//Simple PopUpWindow which allows TileMap.selectedIndex to be selected
public class TileMapWindow : EditorWindow
{
    //static instance of the open window
    public static TileMapWindow main;

    public TileMap tileMap;

    public int oldIndex;
    public Texture2D[] iconTextures;

    /// <summary>
    /// Shifting right by 6 is integer division by 64, so a 300 pixel wide window gives 300 &gt;&gt;
    /// 6 = 4 icons per row.
    /// </summary>
    private static readonly int cellSizeShift = 6; //shifting the window width by this amount divides it by the cell size.
    private static readonly int cellSize = 64; //this is the size of each icon in pixels

    private int gridWidth;
    private int gridHeight;
    private int xCount;

    public Vector2 scrollPos = Vector2.zero;

    //returns whether the PopUpWindow is open
    public static bool IsOpen()
    {
        return main != null;
    }

    private void OnGUI()
    {

        if (tileMap != null && tileMap.cAtlas != null)
        {
            //This is wizardry on determining the width and height of the window automagically
            xCount = (int)position.width >> cellSizeShift;
            gridWidth = xCount * cellSize;
            // Rows are rounded up so a partial last row still gets height; 10 icons over 4 columns
            // gives 3 rows, 192 pixels.
            gridHeight = Mathf.CeilToInt(tileMap.cAtlas.icons.Length/(float)xCount)  * cellSize;

            scrollPos = GUILayout.BeginScrollView(scrollPos);

            // The grid writes straight into tileMap.selectedIndex, so a click here changes the
            // map's brush with no further step.
            tileMap.selectedIndex = GUILayout.SelectionGrid(tileMap.selectedIndex, tileMap.cAtlas.icons, xCount, GUILayout.Height(gridHeight), GUILayout.Width(gridWidth));
            
            if(oldIndex!= tileMap.selectedIndex)
            {
                oldIndex = tileMap.selectedIndex;
            }
            GUILayout.EndScrollView();
        }

    }
    //called when the window is enabled.
    private void OnEnable()
    {
        title = "Tiles";
        main = this;
    }
}
