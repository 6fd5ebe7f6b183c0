/*
 * Paints or erases every cell in a dragged rectangle of the tile map. The left button writes the
 * map's selected index into each cell, and the right button empties each cell. The rectangle's
 * origin and size come from the shared GetSizeAndPoint helper, so the drag is clamped to the map.
 */
using UnityEngine;
using UnityEditor;
using System;

public class EditTool : TileMapTool 
{
	
	public EditTool()
		: base()
	{
        buttonTex = (Texture)Resources.Load("Tools/edit", typeof(Texture));
        buttonActiveTex = (Texture)Resources.Load("Tools/edit_active", typeof(Texture));
		
		LMBText = "Draw";
		RMBText = "Erase";
       
	}
	
	
	public override void Visible(bool visible)
	{
		/*No update code needed, other tools can read the rect size and do the necessary changes*/
	}
	
	/// <summary>
	/// A drag from (1,1) to (3,2) gives size 3x2, so six cells are painted or erased. Any button
	/// other than 0 or 1 walks the cells but changes nothing.
	/// </summary>
	public override void EditArea(Vector3 start, Vector3 end, int mouseBtn, TileMapEditor mapEditor)
	{
		Vector2i[] sizeAndPoint = GetSizeAndPoint(start, end, mapEditor.tileMap);
		
        Vector2i restrictedPos = Vector2i.zero;
		
        // Records the map's state before the loop, so one undo reverts the whole rectangle.
        Undo.RegisterCompleteObjectUndo(mapEditor.tileMap, "Editing " + mapEditor.tileMap.name);
        for (int i = 0; i < sizeAndPoint[0].x; i++)
        {
            for (int j = 0; j < sizeAndPoint[0].y; j++)
            {
                restrictedPos = new Vector2i(sizeAndPoint[1].x + i, sizeAndPoint[1].y + j);
                #region LMB Command
                if (mouseBtn == 0)  //it means that lmb is selected
                {
                    mapEditor.SetTileObject(restrictedPos.x, restrictedPos.y, mapEditor.tileMap.selectedIndex);
                  
                }
                else if (mouseBtn == 1)
                {
                    mapEditor.SetTileEmpty(restrictedPos.x, restrictedPos.y);
                    

                }
                #endregion
                
            }

		 }
        Undo.RegisterCompleteObjectUndo(mapEditor.tileMap, "Editing " + mapEditor.tileMap.name);
	}
	
	public override void Init()
	{
		/* Edit Tool does not require external initialization */
	}
	
	public override Vector2i GetRestrictedPositionFromMouseLocation(Vector3 mousePos, TileMap map)
	{
		Vector3 position = new Vector3(mousePos.x / map.cTileSize, mousePos.y / map.cTileSize, map.transform.position.z);
		
		position = new Vector3((int)Math.Round(position.x, 5), (int)Math.Round(position.y, 5), 0.0f);
		// Clamps the mouse point to a single cell, from 0 to size minus one, because this tool's
		// marker covers one tile.
		int x = (int)Mathf.Clamp(position.x, 0, map.cSizeX - 1);
        int y = (int)Mathf.Clamp(position.y, 0, map.cSizeY - 1);
		
		return new Vector2i(x, y);
	}
}
