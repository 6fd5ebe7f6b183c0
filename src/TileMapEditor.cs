using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEditor;
using UnityEditorInternal;

/// <summary>
/// Custom inspector and scene-view editing for TileMap. The tool instances in mapTools are static,
/// so every open TileMapEditor shares them and their state.
/// </summary>
[CustomEditor(typeof(TileMap))]
public class TileMapEditor : Editor
{

    public TileMap tileMap;

    private GUIStyle boldFoldoutStyle;

    //Register Tools here
    public static readonly TileMapTool[] mapTools = {
        new EditTool(),
        new EyedropperTool(),
        new CopyTool(),
        new CutTool(),
    };

    /// <summary>
    /// This should be one of the mapTools entries. OnDisable and OnSceneGUI call it without a null
    /// check, and OnEnable only fills it when it is null.
    /// </summary>
    public TileMapTool selectedTool;

    public string[] sortingLayers;
    public int sortingLayerIndex = 0;

    //used to define where on the map mouse is pointed
    private Vector3 mouseHitPos;

    //used to define selection size;
    private Vector3 dragStart;

    private bool dragging;
    /// <summary>
    /// This is the mouse button of the drag in progress. It starts at 3 and is set to -1 when a
    /// drag ends, and it is passed to DrawMouseToolTips.
    /// </summary>
    private int currentBtn = 3;

    /// <summary>
    /// These are the tile coordinates of the drag start and the current mouse position.
    /// UpdateRectMarker builds the selection rectangle from them.
    /// </summary>
    private Vector2i tilePos0, tilePos1;

    private const string fileExt = ".tmd";
    private const string filePath = "TileMaps/";
    /// <summary>
    /// These are the slider bounds for width and height. At 1024 by 1024 the tileObjects array
    /// holds 1,048,576 entries.
    /// </summary>
    public const int maxSize = 1024;
    public const int minSize = 1;

    private string saveName;

    private bool showCurrentProperties,showEditProperties,showSaveLoad,showOldFunctions;

    private MapDataFile mdf;
    private float timer;//used for profiling

    public Vector2i selectionSize;

    /// <summary>
    /// Reads a non-public static property through reflection. If the property is not found,
    /// GetProperty returns null and the GetValue call throws.
    /// </summary>
    public string[] GetSortingLayerNames()
    {
        Type internalEditorUtilityType = typeof(InternalEditorUtility);
        PropertyInfo sortingLayersProperty = internalEditorUtilityType.GetProperty("sortingLayerNames", BindingFlags.Static | BindingFlags.NonPublic);
        return (string[])sortingLayersProperty.GetValue(null, new object[0]);
    }

    /// <summary>
    /// An unknown or removed layer name falls back to index 0, so the Popup always gets an index
    /// that exists.
    /// </summary>
    public int GetLayerIndexOf(string layerName)
    {
        for(int i = 0; i < sortingLayers.Length; i++)
        {
            if (sortingLayers[i] == layerName)
                return i;
        }
        return 0;
    }

    void OnEnable()
    {
        // Switching to the view tool keeps the move and rotate handles from moving the map while
        // tiles are edited.
        Tools.current = Tool.View;//prevent moving stuff while editing
        Tools.viewTool = ViewTool.FPS;

        //Load tilemap
        tileMap = target as TileMap;

        //save the name
        saveName = tileMap.name;

        //Get sortinglayers
        sortingLayers = GetSortingLayerNames();
        sortingLayerIndex = GetLayerIndexOf(tileMap.sortingLayer);

        //Initialize selected tool
        if (selectedTool == null)
        {
            selectedTool = mapTools[0];
        }

        // Icons are built only when none exist. After the atlas changes, they are rebuilt by the
        // "Open Tile Map Window" button or by calling CreateTileTextures.
        if (tileMap.iconTextures == null)
        {
            CreateTileTextures();
        }

        InitTools();

        InitTileWindow();

        InitStyle();
    }

    void OnDisable()
    {
        // The tools are static and outlive this editor, so the selected tool's scene icons must be
        // hidden here.
        selectedTool.Visible(false);//hide tool icons
    }

    private void InitTileWindow()
    {
        if (TileMapWindow.IsOpen())
        {
            TileMapWindow.main.tileMap = tileMap;
            TileMapWindow.main.Repaint();
        }
    }

    void InitStyle()
    {
    }

    public override void OnInspectorGUI()
    {
        if (boldFoldoutStyle == null)
        {
            boldFoldoutStyle = new GUIStyle(EditorStyles.foldout);
            boldFoldoutStyle.fontStyle = FontStyle.Bold;
        }

        //Current properties of the tilemap
        showCurrentProperties = EditorGUILayout.Foldout(showCurrentProperties, "Current Properties", boldFoldoutStyle);

        if (showCurrentProperties)
        {
            EditorGUI.indentLevel++;

            if (tileMap.cAtlas != null)
                EditorGUILayout.LabelField("Atlas: " + tileMap.cAtlas.name);
            else
                EditorGUILayout.LabelField("Atlas: ATLAS MISSING");

            EditorGUILayout.LabelField("Width: " + tileMap.cSizeX);
            EditorGUILayout.LabelField("Height: " + tileMap.cSizeY);
            EditorGUILayout.LabelField("TileSize: " + tileMap.cTileSize);
            EditorGUILayout.LabelField("TileCount: " + CountTiles(tileMap));

            EditorGUI.indentLevel--;
        }

        //Edit TileMap
        showEditProperties = EditorGUILayout.Foldout(showEditProperties, "Edit Properties", boldFoldoutStyle);

        if (showEditProperties)
        {
            EditorGUI.indentLevel++;

            //Atlas field
            tileMap.atlas = EditorGUILayout.ObjectField("Atlas:", tileMap.atlas, typeof(TileAtlas), false) as TileAtlas;

            // Writing the name back every frame keeps sortingLayer in step with the popup, even
            // when nothing was changed.
            sortingLayerIndex = EditorGUILayout.Popup("Sorting Layer:", sortingLayerIndex, sortingLayers);
            tileMap.sortingLayer = sortingLayers[sortingLayerIndex];

            //width slider
            tileMap.sizeX = EditorGUILayout.IntSlider("Width:", tileMap.sizeX, minSize, maxSize);

            //height slider
            tileMap.sizeY = EditorGUILayout.IntSlider("Height:", tileMap.sizeY, minSize, maxSize);

            tileMap.tileSize = EditorGUILayout.FloatField("TileSize:", tileMap.tileSize);

            EditorGUILayout.BeginHorizontal();
                EditorGUILayout.PrefixLabel("Remember:");

                //button to apply changes
                if (GUILayout.Button("Apply Changes"))
                {
                    // Resize rebuilds every kept tile through cAtlas, so it cannot run without an
                    // atlas.
                    if (tileMap.atlas != null)
                    {
                        // Undo is registered both before and after the resize, so the state on
                        // each side of it is captured.
                        Undo.RegisterCompleteObjectUndo(tileMap, "Resize TileMap");

                        //resize the TileMap
                        Resize();

                        //Make sure all tools can resize too
                        foreach (TileMapTool tool in mapTools)
                        {
                            // Each tool sizes its own data from the map, so it must run after
                            // Resize has updated the map dimensions.
                            tool.Resize(this);
                        }

                        UpdateRectMarker();

                        //Show selected tool only
                        selectedTool.Visible(true);

                        InitTileWindow();

                        Undo.RegisterCompleteObjectUndo(tileMap, "Resize TileMap");
                    }
                    else
                        Debug.Log("Please set atlas before applying changes");
                }
            EditorGUILayout.EndHorizontal();

            EditorGUI.indentLevel--;
        }

        //Save / Load Options
        showSaveLoad = EditorGUILayout.Foldout(showSaveLoad, "Save/Load", boldFoldoutStyle);

        if (showSaveLoad)
        {
            EditorGUI.indentLevel++;

            EditorGUILayout.BeginHorizontal();
                saveName = EditorGUILayout.TextArea(saveName);

                //button to save the map as a MapDataFile asset with a given name
                if (GUILayout.Button("Save") && saveName != string.Empty)
                {
                    // The button is drawn before the name is checked, so a click with an empty
                    // name does nothing.
                    TileMapFileHandler.Save(tileMap, saveName);
                }

            EditorGUILayout.EndHorizontal();

            EditorGUILayout.Space();

            EditorGUILayout.BeginHorizontal();
                mdf = EditorGUILayout.ObjectField(mdf, typeof(MapDataFile), false) as MapDataFile;
                if (GUILayout.Button("Load") && mdf != null)
                {
                    // This starts the timing that LoadAndInit2 finishes and logs.
                    timer = Time.realtimeSinceStartup;
                    LoadAndInit2(mdf);
                }
            EditorGUILayout.EndHorizontal();

            EditorGUI.indentLevel--;
        }

        //Old Save/Load
        showOldFunctions = EditorGUILayout.Foldout(showOldFunctions, "Old Functions", boldFoldoutStyle);

        if (showOldFunctions)
        {
            EditorGUI.indentLevel++;

            //button to deserialize a .TMD file with the current name and size
            EditorGUILayout.BeginHorizontal();
                EditorGUILayout.PrefixLabel("Loads with current name:");
                if (GUILayout.Button("Load from .TMD"))
                {
                    LoadAndInit();
                }

            EditorGUILayout.EndHorizontal();

            EditorGUI.indentLevel--;
        }

        //Open TileMap Window
        if (GUILayout.Button("Open Tile Map Window"))
        {
            TileMapWindow window = (TileMapWindow)EditorWindow.GetWindow(typeof(TileMapWindow));
            // The icon textures are rebuilt each time the window is opened, which picks up any
            // atlas change.
            CreateTileTextures();
            window.tileMap = tileMap;
        }

    }

    void OnSceneGUI()
    {
        if (UpdateHitPosition())
        {
            SceneView.RepaintAll();
        }

        RecalculateMarkerPosition(mouseHitPos, false);

        Event e = Event.current;

        // Only the left and right buttons (0 and 1) start edits. The button number reaches the
        // tool through EditArea.
        if (e.button < 2)//ignores every other button, may open for other modifying options...
        {
            // Use() consumes the click, so the scene view does not also treat it as a selection or
            // camera input.
            if (IsMouseOnLayer() && e.type == EventType.MouseDown)
            {
                dragging = true;
                dragStart = mouseHitPos;
                currentBtn = e.button;

                e.Use();
            }

            if (dragging)//edit tilemap on drag
            {
                if (e.type == EventType.MouseDrag)
                {
                    // While dragging, the selection spans from the drag start to the current mouse
                    // position.
                    RecalculateMarkerPosition(dragStart, false);
                }
                if (e.type == EventType.MouseUp)
                {
                    RecalculateMarkerPosition(dragStart, true);

                    // This takes the button from the MouseUp event, not the stored currentBtn.
                    selectedTool.EditArea(dragStart, mouseHitPos, e.button, this);
                    currentBtn = -1;
                    dragging = false;
                }
            }
        }

        //only update marker on draw
        if (!dragging)
        {
            selectedTool.UpdateTool(this);
        }

        Handles.BeginGUI();

        selectedTool.DrawMouseToolTips(currentBtn, selectionSize);

        // Tool buttons sit 32 px apart, starting at x = 4. The first and last use the left and
        // right mini-button end styles.
        for (int i = 0; i < mapTools.Length; i++)
        {
            //Pick appropriate style
            GUIStyle style;

            if (i == 0)
            {
                style = EditorStyles.miniButtonLeft;
            }
            else if (i == mapTools.Length-1)
            {
                style = EditorStyles.miniButtonRight;
            }
            else
            {
                style = EditorStyles.miniButtonMid;
            }

            mapTools[i].DrawButton(new Vector2i((4 + i * 32), 4), this, style);
        }

        Handles.EndGUI();
    }

    /// <summary>
    /// Initializes the tools and marks the selected tool
    /// </summary>
    void InitTools()
    {
        foreach (TileMapTool tool in mapTools)
        {
            tool.Init();

            //If the tool doesnt need resizing in the future change this function
            tool.Resize(this);
        }

        TileMapTool.InitMouseIcons();

        selectedTool.isSelected = true;
    }

    /// <summary>
    /// Checks if mouse position was over visible scene
    /// </summary>
    /// <returns></returns>
    private bool IsMouseOnLayer()
    {
        Vector2 mousePos = Event.current.mousePosition;

        // Clicks in the top-left 96 x 74 px area of the scene view are not treated as map clicks.
        if (mousePos.x < 96 && mousePos.y < 74)
        {
            return false;
        }
        // The bounds are exclusive and in map-local space. For example, with a width of 10 and a
        // tile size of 2, a click counts only for 0 < x < 20.
        return (mouseHitPos.x > 0 && mouseHitPos.x < tileMap.cSizeX * tileMap.cTileSize) && (mouseHitPos.y > 0 && mouseHitPos.y < tileMap.cSizeY * tileMap.cTileSize);
    }

    /// <summary>
    /// Sets the marker to a position based on where mouse is pointed
    /// </summary>
    /// <param name="mousePos"></param>
    /// <param name="endDrag"></param>
    private void RecalculateMarkerPosition(Vector3 mousePos, bool endDrag)
    {
        //We allways snap the marker to the closest possible place
        Vector2i posI = selectedTool.GetRestrictedPositionFromMouseLocation(mouseHitPos, tileMap);

        // The marker snaps to the tile centre. Tile (3,2) with tile size 2 gives a local position
        // of (7,5), which is then offset by the map's position.
        tileMap.markerPointer = tileMap.transform.position + new Vector3(posI.x * tileMap.cTileSize + tileMap.cTileSize * 0.5f, posI.y * tileMap.cTileSize + tileMap.cTileSize * 0.5f, 0);

        //Recalculate tilemap selection
        if (mousePos != mouseHitPos)
        {
            tilePos0 = TileMapTool.GetTilePositionFromMouseLocation(mousePos, tileMap);
            tilePos1 = TileMapTool.GetTilePositionFromMouseLocation(mouseHitPos, tileMap);

            // Both ends are inclusive. Tiles (2,5) and (4,3) give a 3 x 3 selection.
            selectionSize = new Vector2i(Mathf.Abs(tilePos1.x - tilePos0.x) + 1, Mathf.Abs(tilePos1.y - tilePos0.y) + 1);

            UpdateRectMarker();
        }
        else if (endDrag)
        {
            tileMap.rectMarkerPosition = tileMap.markerPointer;
            tileMap.rectMarkerSize = new Vector3(1, 1, 0) * tileMap.cTileSize;
        }
    }

    /// <summary>
    /// Returns the number of tiles currently used on a tilemap
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    private int CountTiles(BaseTileMap target)
    {
        int count = 0;

        foreach (TileObject tileObj in target.tileObjects)
        {
            if (tileObj != null)
                count++;
        }

        return count;
    }

    /// <summary>
    /// Moves the selection marker to the current selection, Useful if you use the marker for other things than drag place
    /// For variable size selection markers use the other version
    /// </summary>
    private void UpdateRectMarker()
    {
        // This is the midpoint between the two tiles. Tiles (2,3) and (4,3) with tile size 1 give
        // x = 3, and the half-tile offset below moves it to 3.5.
        Vector3 tempPos = new Vector3(((tilePos0.x + tilePos1.x) * 0.5f) * tileMap.cTileSize, ((tilePos0.y + tilePos1.y) * 0.5f) * tileMap.cTileSize, 0);
        Vector3 tempSize = new Vector3(tileMap.cTileSize * (Mathf.Abs(tilePos1.x - tilePos0.x) + 1), tileMap.cTileSize * (Mathf.Abs(tilePos1.y - tilePos0.y) + 1), 1);//z value prevents errors(shouldnt matter)
        tileMap.rectMarkerPosition = tileMap.transform.position + new Vector3(tempPos.x + tileMap.cTileSize * 0.5f, tempPos.y + tileMap.cTileSize * 0.5f, 0);//offset position by half a tile so corners are on tile borders
        tileMap.rectMarkerSize = tempSize;
    }
    /// <summary>
    /// Moves and resizes the selection marker
    /// </summary>
    /// <param name="tSize"></param>
    public void UpdateRectMarker(Vector2i tSize)
    {
        Vector3 tempPos = new Vector3(tSize.x * 0.5f * tileMap.cTileSize, tSize.y * 0.5f * tileMap.cTileSize, 0);
        Vector3 tempSize = new Vector3(tileMap.cTileSize * tSize.x, tileMap.cTileSize * tSize.y, 1);//z unit doesnt matter
        tileMap.rectMarkerPosition = tempPos + tileMap.markerPointer - new Vector3(0.5f, 0.5f, 0.5f)*tileMap.cTileSize;
        tileMap.rectMarkerSize = tempSize;
    }

    /// <summary>
    /// Moves the marker based on mouse position
    /// </summary>
    /// <returns></returns>
    private bool UpdateHitPosition()
    {
        // The plane passes through the map origin and faces the map's forward axis. If the ray
        // misses, hitPos stays at the world origin before it is converted to local space.
        Plane p = new Plane(tileMap.transform.TransformDirection(Vector3.forward), tileMap.transform.position);
        Ray r = HandleUtility.GUIPointToWorldRay(Event.current.mousePosition);
        Vector3 hitPos = Vector3.zero;
        float dist;
        if (p.Raycast(r, out dist))
        {
            hitPos = r.origin + r.direction.normalized * dist;
        }
        Vector3 localHitPos = tileMap.transform.InverseTransformPoint(hitPos);
        if (localHitPos != mouseHitPos)
        {
            mouseHitPos = localHitPos;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Create an empty object if tile doesnt exist and rebuild it with the new settings
    /// </summary>
    /// <param name="x">tilePos X</param>
    /// <param name="y">tilePos Y</param>
    /// <param name="tileIndex">the index of the desired tile(x+y*atlasSize)</param>
    public void SetTileObject(int x, int y, int tileIndex)
    {
        // Tiles are stored row by row. Tile (3,2) on a map 10 wide is index 23.
        int index = x + y * tileMap.cSizeX;

        if (tileMap.IsEmpty(x, y))
        {
            //create new object
            GameObject go = new GameObject("Tile_" + x + "_" + y, new Type[] { typeof(TileObject) });
            tileMap.tileObjects[index] = go.GetComponent<TileObject>();

            //change its settings
            tileMap.tileObjects[index].transform.parent = tileMap.transform;

            tileMap.tileObjects[index].transform.position = tileMap.transform.position + new Vector3(x * tileMap.cTileSize, y * tileMap.cTileSize);
            // Tiles are scaled to the tile size, so the sprites fill a cell of cTileSize.
            if (tileMap.cTileSize != 1)
            {
                tileMap.tileObjects[index].transform.localScale = Vector3.one * tileMap.cTileSize;
            }

            //allows undo on object creations
            Undo.RegisterCreatedObjectUndo(go, "Editing TileMap");
        }
        else if (tileMap.GetTileIndex(x,y) == tileIndex)
        {
            // Placing the same tile that is already there does nothing, so no undo step is
            // recorded.
            return;//so far if a tile would be placed and it is set it will simply ignores the call
        }

        //undo all changes on the tile
        Undo.RegisterCompleteObjectUndo(tileMap.tileObjects[index], "Editing TileMap");

        // The renderer is recorded as well, because BuildTile may change it.
        Undo.RecordObject(tileMap.tileObjects[index].renderer, "Editing TileMap");

        // This requires cAtlas to be set. tileIndex is looked up in the atlas.
        tileMap.BuildTile(index, tileMap.cAtlas.GetTile(tileIndex));
    }
    /// <summary>
    /// creates an empty object if the tile doesnt exist and rebuild it with the given settings
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="tile"></param>
    /// <param name="target"></param>
    public void SetTileObjectNU(int x, int y, Tile tile, BaseTileMap target)
    {
        // This is the same as SetTileObject but for any map and without undo registration. Tiles
        // that are already set are always rebuilt.
        int index = x + y * target.cSizeX;

        if (target.IsEmpty(x,y))
        {
            //create new object
            GameObject go = new GameObject("Tile_" + x + "_" + y, new Type[] { typeof(TileObject) });
            target.tileObjects[index] = go.GetComponent<TileObject>();

            //change its settings
            target.tileObjects[index].transform.parent = target.transform;

            target.tileObjects[index].transform.position = target.transform.position + new Vector3(x * target.cTileSize, y * target.cTileSize);
            if (target.cTileSize != 1)
            {
                target.tileObjects[index].transform.localScale = Vector3.one * target.cTileSize;
            }
        }
        target.BuildTile(index, tile);
    }
    /// <summary>
    /// TEST VERSION
    /// Create a given rectangular area based on a map data, empty tiles are cleared
    /// </summary>
    /// <param name="mapData">the given map data</param>
    public void SetTileObjects(MapData mapData)
    {
        for (int x = 0; x < mapData.size.x; x++)
        {
            for (int y = 0; y < mapData.size.y; y++)
            {
                short tileIndex = mapData.GetIndex(x, y);

                // -1 marks an empty cell. Existing tiles there are removed, and positions are
                // offset by mapData.location.
                if (tileIndex == -1)
                    SetTileEmpty(x + mapData.location.x, y + mapData.location.y);
                else
                    SetTileObject(x + mapData.location.x, y + mapData.location.y, tileIndex);

            }
        }
    }
    /// <summary>
    /// removes the tile at the given position of the edited tilemap if it exists
    /// </summary>
    /// <param name="x">tilePos X</param>
    /// <param name="y">tilePos Y</param>
    public void SetTileEmpty(int x, int y)
    {
        if (!tileMap.IsEmpty(x, y))
        {
            // The undoable destroy lets the removal be reverted. The array slot then reads as
            // destroyed rather than being cleared here.
            Undo.DestroyObjectImmediate(tileMap.tileObjects[x + y * tileMap.cSizeX].gameObject);
        }
    }
    /// <summary>
    /// removes the tile at the given position of the given tilemap if it exists
    /// </summary>
    /// <param name="x">tilePos X</param>
    /// <param name="y">tilePos Y</param>
    /// <param name="target">the tilemap to edit</param>
    public void SetTileEmpty(int x, int y, BaseTileMap target)
    {
        if (!target.IsEmpty(x, y))
        {
            Undo.DestroyObjectImmediate(target.tileObjects[x + y * target.cSizeX].gameObject);
        }
    }

    /// <summary>
    /// Resizes the array to given dimensions
    /// </summary>
    public void Resize()
    {
        //save old data
        short[,] tIndexes = new short[tileMap.cSizeX, tileMap.cSizeY];

        // The old dimensions must be read before InitArray replaces them.
        int oldX = tileMap.cSizeX;
        int oldY = tileMap.cSizeY;

        // Only the area shared by the old and new sizes is kept. When the map shrinks, tiles
        // beyond the new edge are lost.
        int saveWidth = oldX >= tileMap.sizeX ? tileMap.sizeX : oldX;
        int saveHeight = oldY >= tileMap.sizeY ? tileMap.sizeY : oldY;

        for (int x = 0; x < saveWidth; x++)
        {
            for (int y = 0; y < saveHeight; y++)
            {
                if (!tileMap.IsEmpty(x, y))
                {
                    tIndexes[x, y] = tileMap.GetTileIndex(x, y);
                }
                else
                {
                    tIndexes[x, y] = -1;
                }
            }
        }

        //change dimensions
        InitArray();

        //rebuild array based on old data
        for (int x = 0; x < saveWidth; x++)
        {
            for (int y = 0; y < saveHeight; y++)
            {
                if (tIndexes[x, y] != -1)
                {
                    // The indexes were read before InitArray destroyed the objects, so the kept
                    // tiles are rebuilt from those saved values.
                    SetTileObject(x, y, tIndexes[x, y]);
                }
            }
        }
    }

    /// <summary>
    /// Resizes the array to given dimensions
    /// </summary>
    public void ResizeNU(BaseTileMap target)
    {
        //save old data
        short[,] tIndexes = new short[target.cSizeX, target.cSizeY];

        int oldX = target.cSizeX;
        int oldY = target.cSizeY;

        int saveWidth = oldX >= target.sizeX ? target.sizeX : oldX;
        int saveHeight = oldY >= target.sizeY ? target.sizeY : oldY;

        for (int x = 0; x < saveWidth; x++)
        {
            for (int y = 0; y < saveHeight; y++)
            {
                if (!target.IsEmpty(x, y))
                {
                    tIndexes[x, y] = target.GetTileIndex(x, y);
                }
                else
                {
                    tIndexes[x, y] = -1;
                }
            }
        }

        //change dimensions
        InitArrayNU(target);

        //rebuild array based on old data
        for (int x = 0; x < saveWidth; x++)
        {
            for (int y = 0; y < saveHeight; y++)
            {
                if (tIndexes[x, y] != -1)
                {
                    // Tiles are looked up in this editor's tileMap.cAtlas, not in the target's
                    // atlas.
                    SetTileObjectNU(x, y, tileMap.cAtlas.GetTile(tIndexes[x, y]), target);
                }
            }
        }
    }

    /// <summary>
    /// Initializes the array in which the tiles are stored
    /// </summary>
    public void InitArray()
    {
        // Update runs first, and the new array below is sized from cSizeX and cSizeY as they stand
        // after it.
        tileMap.Update();

        // The old objects are destroyed through the old array before it is replaced. Afterwards
        // nothing here references them.
        ClearArray();

        tileMap.tileObjects = new TileObject[tileMap.cSizeX * tileMap.cSizeY];
    }
    public static void InitArrayNU(BaseTileMap target)
    {
        target.Update();

        ClearArrayNU(target);

        target.tileObjects = new TileObject[target.cSizeX * target.cSizeY];
    }

    /// <summary>
    /// Clears the array from child objects
    /// </summary>
    public void ClearArray()
    {
        if (tileMap.tileObjects != null)
        {
            for (int i = 0; i < tileMap.tileObjects.Length; i++)
            {
                if (tileMap.tileObjects[i] != null)
                {
                    Undo.DestroyObjectImmediate(tileMap.tileObjects[i].gameObject);
                }
            }
        }
    }
    public static void ClearArrayNU(BaseTileMap target)
    {
        if (target.tileObjects != null)
        {
            for (int i = 0; i < target.tileObjects.Length; i++)
            {
                if (target.tileObjects[i] != null)
                {
                    // Unlike ClearArray, this destroy is not recorded for undo.
                    DestroyImmediate(target.tileObjects[i].gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Loads tilemap from a file with a given name
    /// </summary>
    public void LoadAndInit()
    {
        Undo.RegisterCompleteObjectUndo(tileMap, "Loading " + tileMap.name + " from a file");

        // The path is relative to the process working directory. The file must exist, or File.Open
        // throws. The format is two Int32 values (width, height), then one Int16 per tile.
        using (BinaryReader reader = new BinaryReader(File.Open(filePath + tileMap.name + fileExt, FileMode.Open)))
        {
            tileMap.sizeX = reader.ReadInt32();
            tileMap.sizeY = reader.ReadInt32();

            InitArray();

            // The read order, with x as the outer loop and y as the inner loop, must match the
            // write order in Save.
            for (int x = 0; x < tileMap.cSizeX; x++)
            {
                for (int y = 0; y < tileMap.cSizeY; y++)
                {
                    short tileIndex = reader.ReadInt16();

                    //create and rebuild object if tile is not empty sets it empty otherwise
                    if (tileIndex > -1)
                    {
                        this.SetTileObject(x, y, tileIndex);
                    }
                    else
                    {
                        this.SetTileEmpty(x, y);
                    }
                }
            }

        }

        Undo.RegisterCompleteObjectUndo(tileMap, "Loading " + tileMap.name + " from a file");
    }

    /// <summary>
    /// NEW MAPDATA VERSION
    /// </summary>
    /// <param name="mdf"></param>
    public void LoadAndInit2(MapDataFile mdf)
    {
        Undo.RegisterCompleteObjectUndo(tileMap, "Loading " + tileMap.name + " from a MapDataFile named " + mdf.name);

        tileMap.sizeX = mdf.sizeX;
        tileMap.sizeY = mdf.sizeY;
        tileMap.tileSize = mdf.tileSize;

        InitArray();

        for (int x = 0; x < tileMap.cSizeX; x++)
        {
            for (int y = 0; y < tileMap.cSizeY; y++)
            {
                // MapDataFile stores indexes row by row, as x + y * width, which does not depend
                // on the loop order.
                int tileIndex = mdf.tileIndexes[x + y * tileMap.cSizeX];

                //create and rebuild object if tile is not empty
                if (tileIndex > -1)
                {
                    SetTileObject(x, y, tileIndex);
                }
            }
        }
        // This turns the start time into the elapsed seconds of the load.
        timer = Time.realtimeSinceStartup - timer;

        Debug.Log(timer.ToString());

        Undo.RegisterCompleteObjectUndo(tileMap, "Loading " + tileMap.name + " from a file");
    }

    /// <summary>
    /// Saves the tilemap to a file with current name and size
    /// </summary>
    public void Save()
    {
        // The folder is created next to the Assets folder, matching the relative path that
        // File.Open uses below.
        if (!Directory.Exists(Application.dataPath.Replace("Assets", string.Empty) + filePath))
        {
            Directory.CreateDirectory(Application.dataPath.Replace("Assets", string.Empty) + filePath);
            Debug.Log("Directory Created: " + Application.dataPath.Replace("Assets", string.Empty) + filePath);
        }

        // FileMode.Create overwrites any existing file with this name.
        using (BinaryWriter writer = new BinaryWriter(File.Open(filePath + tileMap.name + fileExt, FileMode.Create)))
        {
            writer.Write(tileMap.cSizeX);
            writer.Write(tileMap.cSizeY);

            for (int x = 0; x < tileMap.cSizeX; x++)
            {
                for (int y = 0; y < tileMap.cSizeY; y++)
                {
                    if (!tileMap.IsEmpty(x, y))
                    {
                        writer.Write(tileMap.GetTileIndex(x, y));
                    }
                    else
                    {
                        writer.Write((short)-1);
                    }
                }
            }
        }

        Debug.Log("File saved in: " + Application.dataPath.Replace("Assets", string.Empty) + filePath + tileMap.name + fileExt);
    }

    void ClearTextures()
    {
        if (tileMap.iconTextures != null)
        {
            for (int i = 0; i < tileMap.iconTextures.Length; i++)
            {
                DestroyImmediate(tileMap.iconTextures[i]);
            }
        }
        tileMap.iconTextures = null;
    }

    public void CreateTileTextures()
    {
        if (tileMap.cAtlas != null)
        {
            Texture2D atlasTexture = tileMap.cAtlas.texture;

            ClearTextures();

            tileMap.iconTextures = new Texture2D[tileMap.cAtlas.sizeX * tileMap.cAtlas.sizeY];

            // Tile pixel size comes from the atlas texture size times the UV fraction. For
            // example, 512 px times 0.125 gives 64 px.
            int tileWidth = (int)(atlasTexture.width * tileMap.cAtlas.uvSizeX);
            int tileHeight = (int)(atlasTexture.height * tileMap.cAtlas.uvSizeY);

            // Each icon fills its own slot, so the order of the loop does not change the result.
            for (int x = tileMap.cAtlas.sizeX - 1; x > -1; x--)
            {
                for (int y = 0; y < tileMap.cAtlas.sizeY; y++)
                {
                    int index = x + y * tileMap.cAtlas.sizeX;

                    tileMap.iconTextures[index] = new Texture2D(tileWidth, tileHeight, TextureFormat.ARGB32, false);
                    // GetPixels counts from the bottom left, so y = 0 is the bottom row of tiles
                    // in the atlas.
                    tileMap.iconTextures[index].SetPixels(atlasTexture.GetPixels(x * tileWidth, y * tileHeight, tileWidth, tileHeight));
                    tileMap.iconTextures[index].Apply();
                    // DontSave keeps the icons out of the saved scene. ClearTextures destroys them
                    // explicitly.
                    tileMap.iconTextures[index].hideFlags = HideFlags.DontSave;
                }
            }
        }
        else
            Debug.Log("Atlas is missing, this might cause errors");
    }
}
