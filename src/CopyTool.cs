using UnityEngine;
using UnityEditor;
using System;

public class CopyTool : TileMapTool
{
    private ToolMap toolTileMap;

    public CopyTool()
        : base()
    {
        buttonTex = (Texture)Resources.Load("Tools/copy", typeof(Texture));
        buttonActiveTex = (Texture)Resources.Load("Tools/copy_active", typeof(Texture));

        LMBText = "Copy";
        RMBText = "Paste";
    }

    public override void UpdateTool(TileMapEditor mapEditor)
    {
        Vector3 pos = mapEditor.tileMap.markerPointer; //we first fetch the mouse position for both.

        //update the tool map to follow the marker
        if (toolTileMap != null)
        {
            // The tool map is shifted back half a tile so its tiles line up with the marker cell
            // rather than its centre.
            pos.x -= 0.5f * toolTileMap.cTileSize;
            pos.y -= 0.5f * toolTileMap.cTileSize;
            mapEditor.UpdateRectMarker(lastCopySize); //we resize the marker to the amount of tiles we select with the edit tool.
            toolTileMap.transform.position = pos;
            // A change of tile size or atlas on the edited map rebuilds the tool map so the pasted
            // preview matches it.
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

    
    public override Vector2i GetRestrictedPositionFromMouseLocation(Vector3 mousePos, TileMap map)
    {
        Vector3 position = new Vector3(mousePos.x / map.cTileSize, mousePos.y / map.cTileSize, map.transform.position.z);

        position = new Vector3((int)Math.Round(position.x, 5), (int)Math.Round(position.y, 5), 0.0f);
        // The upper clamp bound keeps the whole copied block inside the map; a 10 wide map with a
        // 4 wide copy allows x from 0 to 6.
        int x = (int)Mathf.Clamp(position.x, 0, map.cSizeX - lastCopySize.x);
        int y = (int)Mathf.Clamp(position.y, 0, map.cSizeY - lastCopySize.y);

        // A copy wider or taller than the map makes the bound negative, so x or y drops below zero
        // and pasting is locked.
        if ((x < 0 || y < 0)) // sizeX/sizeY have priority over the defined lastCopySize
        {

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
        // The left button copies; the right button pastes at the start point unless the copy does
        // not fit.
        if (mouseBtn == 0)  //it means that lmb is selected
        {
            Copy(sizeAndPoint, mapEditor);
        }
        #endregion

        if (mouseBtn == 1 && !isLocked)
            Paste(sizeAndPoint, GetRestrictedPositionFromMouseLocation(start, mapEditor.tileMap), mapEditor);


    }

    public override void Init()
    {

        // A ToolMap already in the scene is reused, so the last copied block survives tool
        // switches and is restored into lastCopySize.
        toolTileMap = (ToolMap)UnityEngine.Object.FindObjectOfType(typeof(ToolMap));
        /* We keep looking for a preinstantiated ToolMap, in case we don't find any we
        * instantiate a brand new one. 
        * If we find an active ToolMap selection the lastCopySize it remembers */
        if (toolTileMap == null)
        {
            GameObject go = new GameObject("ToolMap", typeof(ToolMap));
            toolTileMap = go.GetComponent<ToolMap>();
            // A fresh tool map starts as one tile, matching the default lastCopySize of one by
            // one.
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

    public override void Resize(TileMapEditor mapEditor)
    {
            toolTileMap.tileSize = mapEditor.tileMap.cTileSize;
            mapEditor.ResizeNU(toolTileMap);
        
            Visible(false);
    }


    void Copy(Vector2i[] sizeAndPoint, TileMapEditor mapEditor)
    {
        // lastCopySize is static on TileMapTool, so copying here also sets the paste size for the
        // cut tool.
        lastCopySize = sizeAndPoint[0];
        toolTileMap.sizeX = sizeAndPoint[0].x;
        toolTileMap.sizeY = sizeAndPoint[0].y;
        toolTileMap.cAtlasName = mapEditor.tileMap.cAtlas.name;
        // The array is rebuilt for the new size before filling, so no tiles from the previous copy
        // remain.
        TileMapEditor.InitArrayNU(toolTileMap);


        for (int i = 0; i < sizeAndPoint[0].x; i++)
        {
            for (int j = 0; j < sizeAndPoint[0].y; j++)
            {
                Vector2i restrictedPos = new Vector2i(sizeAndPoint[1].x + i, sizeAndPoint[1].y + j);
                // Empty source cells are skipped and stay empty in the tool map, so pasting leaves
                // the target's tiles there untouched.
                if (!mapEditor.tileMap.IsEmpty(restrictedPos.x, restrictedPos.y))
                    mapEditor.SetTileObjectNU(i, j, mapEditor.tileMap.GetTile(restrictedPos.x, restrictedPos.y), toolTileMap);
            }
        }
    }

    void Paste(Vector2i[] sizeAndPoint, Vector2i restrictedPos, TileMapEditor mapEditor)
    {
        // The passed array is overwritten with the copy size and paste point; callers should not
        // rely on it afterwards.
        sizeAndPoint[0] = lastCopySize;
        sizeAndPoint[1] = restrictedPos;
       
        
        // Undo is recorded before and after the writes so the whole paste is undone as one step.
        Undo.RegisterCompleteObjectUndo(mapEditor.tileMap, "Editing " + mapEditor.tileMap.name);
        for (int i = 0; i < lastCopySize.x; i++)
        {
            for (int j = 0; j < lastCopySize.y; j++)
            {
                if (!toolTileMap.IsEmpty(i,j))
                {
                    Vector2i pastePosition = new Vector2i(restrictedPos.x + i, restrictedPos.y + j);
                    mapEditor.SetTileObject(pastePosition.x, pastePosition.y, toolTileMap.GetTileIndex(i,j));
                }
            }
        }
        Undo.RegisterCompleteObjectUndo(mapEditor.tileMap, "Editing " + mapEditor.tileMap.name);
    }
}
