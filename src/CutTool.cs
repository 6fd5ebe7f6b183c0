/*
 * Cuts a block of tiles out of the tile map into a separate ToolMap buffer, then stamps that
 * buffer back onto the map. A left-button drag runs Copy, which sizes the buffer to the selection,
 * moves each non-empty tile into it and empties the source cells. A right-button drag runs Paste,
 * which writes the buffered tiles at the drag start, clamped so the whole block fits. UpdateTool
 * keeps the buffer following the marker and matching the map's tile size and atlas. Init must run
 * before any other call, since every other member reads toolTileMap. The block size is kept in the
 * static lastCopySize, which all tools share.
 */
using UnityEngine;
using UnityEditor;
using System;

public class CutTool : TileMapTool
{
    /// <summary>
    /// Buffer holding the cut tiles at local coordinates (0,0) up to lastCopySize minus one; Init
    /// either finds it in the scene or creates it.
    /// </summary>
    private ToolMap toolTileMap;

    public CutTool()
        : base()
    {
        buttonTex = (Texture)Resources.Load("Tools/cut", typeof(Texture));
        buttonActiveTex = (Texture)Resources.Load("Tools/cut_active", typeof(Texture));
        
        LMBText = "Copy";
        RMBText = "Paste";
    }

    public override void UpdateTool(TileMapEditor mapEditor)
    {
        Vector3 pos = mapEditor.tileMap.markerPointer; //we first fetch the mouse position for both.

        //update the tool map to follow the marker
        if (toolTileMap != null)
        {
            // Moves the buffer half a tile down and left from the marker pointer before it is
            // placed.
            pos.x -= 0.5f * toolTileMap.cTileSize;
            pos.y -= 0.5f * toolTileMap.cTileSize;
            mapEditor.UpdateRectMarker(lastCopySize); //we resize the marker to the amount of tiles we select with the edit tool.
            toolTileMap.transform.position = pos;
            // Re-creates the buffer's tiles when the map's tile size or atlas has changed since
            // the last update, so the preview draws at the map's scale and with its atlas.
            if (toolTileMap.cTileSize != mapEditor.tileMap.cTileSize)
            {
                toolTileMap.tileSize = mapEditor.tileMap.cTileSize;
                mapEditor.ResizeNU(toolTileMap);
            }
            if (toolTileMap.cAtlasName != mapEditor.tileMap.cAtlas.name)
            {
                toolTileMap.cAtlasName = mapEditor.tileMap.cAtlas.name;
                mapEditor.ResizeNU(toolTileMap);
            }

        }

    }

    public override void Visible(bool visible)
    {
        toolTileMap.Show(visible);
    }


    /// <summary>
    /// Gives the top-left paste cell for a mouse point so the held block fits inside the map. On a
    /// 10-wide map with a 3-wide block, tile 9 is clamped to 7, so the block covers columns 7 to 9.
    /// </summary>
    public override Vector2i GetRestrictedPositionFromMouseLocation(Vector3 mousePos, TileMap map)
    {
        Vector3 position = new Vector3(mousePos.x / map.cTileSize, mousePos.y / map.cTileSize, map.transform.position.z);

        // Rounding to five decimals before the int cast stops a value such as 2.9999999 from being
        // truncated to 2.
        position = new Vector3((int)Math.Round(position.x, 5), (int)Math.Round(position.y, 5), 0.0f);
        // If the block is wider than the map, the upper bound is negative and the clamp returns
        // that bound. For a 12-wide block on a 10-wide map, the mouse at tile 4 gives -2, which
        // the next check catches.
        int x = (int)Mathf.Clamp(position.x, 0, map.cSizeX - lastCopySize.x);
        int y = (int)Mathf.Clamp(position.y, 0, map.cSizeY - lastCopySize.y);

        if ((x < 0 || y < 0)) // sizeX/sizeY have priority over the defined lastCopySize
        {

            // The message is set only when the lock first turns on, and the lock clears on the
            // first call where the block fits.
            if (!isLocked)
            {
                errorText = "Copied area exceeds tileMap size.";
                isLocked = true;
            }
            x = 0;
            y = 0;
        }
        else
            if (isLocked)
                isLocked = false;

        return new Vector2i(x, y);
    }


    public override void EditArea(Vector3 start, Vector3 end, int mouseBtn, TileMapEditor mapEditor)
    {
        Vector2i[] sizeAndPoint = GetSizeAndPoint(start, end, mapEditor.tileMap); //we first get the size of the selected area and the starting point

        #region LMB Command
        // The left button cuts; the right button pastes the held block at the start point unless
        // it is locked.
        if (mouseBtn == 0)  //it means that lmb is selected
        {
            Copy(sizeAndPoint, mapEditor);
        }
        #endregion

        // isLocked is read before this paste's own position call runs, so the test uses the state
        // left by an earlier call.
        if (mouseBtn == 1 && !isLocked)
            Paste(sizeAndPoint, GetRestrictedPositionFromMouseLocation(start, mapEditor.tileMap), mapEditor);


    }

    public override void Init()
    {

        // Any ToolMap already in the scene is reused, including one another tool created, and its
        // size becomes the shared block size.
        toolTileMap = (ToolMap)UnityEngine.Object.FindObjectOfType(typeof(ToolMap));
        /* We keep looking for a preinstantiated ToolMap, in case we don't find any we
        * instantiate a brand new one. 
        * If we find an active ToolMap selection the lastCopySize it remembers */
        if (toolTileMap == null)
        {
            GameObject go = new GameObject("ToolMap", typeof(ToolMap));
            toolTileMap = go.GetComponent<ToolMap>();
            toolTileMap.sizeX = 1;
            toolTileMap.sizeY = 1;
            toolTileMap.cAtlasName = string.Empty; //initialize string.empty
            TileMapEditor.InitArrayNU(toolTileMap);
        }
        else
        {
            lastCopySize.x = toolTileMap.cSizeX;
            lastCopySize.y = toolTileMap.cSizeY;
        }
    }

    /// <summary>
    /// Matches the buffer to the map's tile size and atlas, then hides it.
    /// </summary>
    public override void Resize(TileMapEditor mapEditor)
    {
        toolTileMap.tileSize = mapEditor.tileMap.cTileSize;
        toolTileMap.cAtlasName = mapEditor.tileMap.cAtlas.name;
        mapEditor.ResizeNU(toolTileMap);
            

            Visible(false);
    }


    void Copy(Vector2i[] sizeAndPoint, TileMapEditor mapEditor)
    {
        lastCopySize = sizeAndPoint[0];
        toolTileMap.sizeX = sizeAndPoint[0].x;
        toolTileMap.sizeY = sizeAndPoint[0].y;
        toolTileMap.cAtlasName = mapEditor.tileMap.cAtlas.name;
        TileMapEditor.InitArrayNU(toolTileMap);

        // Records the map's state before cells are emptied, so one undo brings the cut tiles back.
        Undo.RegisterCompleteObjectUndo(mapEditor.tileMap, "Editing " + mapEditor.tileMap.name);
        for (int i = 0; i < sizeAndPoint[0].x; i++)
        {
            for (int j = 0; j < sizeAndPoint[0].y; j++)
            {
                // The selection origin is the smallest corner. Dragging from (4,1) to (2,3) gives
                // origin (2,1) and size 3x3, so i=1, j=2 reads map cell (3,3).
                Vector2i restrictedPos = new Vector2i(sizeAndPoint[1].x + i, sizeAndPoint[1].y + j);
                // Empty source cells are skipped and stay empty in the newly initialised buffer.
                if (!mapEditor.tileMap.IsEmpty(restrictedPos.x, restrictedPos.y))
                {
                    mapEditor.SetTileObjectNU(i, j, mapEditor.tileMap.GetTile(restrictedPos.x, restrictedPos.y), toolTileMap);
                    mapEditor.SetTileEmpty(restrictedPos.x, restrictedPos.y);
                }
            }
        }
        Undo.RegisterCompleteObjectUndo(mapEditor.tileMap, "Editing " + mapEditor.tileMap.name);
    }

    void Paste(Vector2i[] sizeAndPoint, Vector2i restrictedPos, TileMapEditor mapEditor)
    {
        sizeAndPoint[0] = lastCopySize;
        sizeAndPoint[1] = restrictedPos;
        
        
        Undo.RegisterCompleteObjectUndo(mapEditor.tileMap, "Editing " + mapEditor.tileMap.name);
        for (int i = 0; i < lastCopySize.x; i++)
        {
            for (int j = 0; j < lastCopySize.y; j++)
            {
                // Only filled buffer cells are written, so gaps in the cut block leave the tiles
                // under them unchanged.
                if (!toolTileMap.IsEmpty(i, j))
                {
                    Vector2i pastePosition = new Vector2i(restrictedPos.x + i, restrictedPos.y + j);
                    mapEditor.SetTileObject(pastePosition.x, pastePosition.y, toolTileMap.GetTileIndex(i, j));
                }
            }
        }
        Undo.RegisterCompleteObjectUndo(mapEditor.tileMap, "Editing " + mapEditor.tileMap.name);
    }
}
