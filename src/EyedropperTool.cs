using UnityEngine;
using UnityEditor;
using System;

public class EyedropperTool : TileMapTool
{
    public EyedropperTool()
        : base()
    {
        buttonTex = (Texture)Resources.Load("Tools/eyedropper", typeof(Texture));
        buttonActiveTex = (Texture)Resources.Load("Tools/eyedropper_active", typeof(Texture));

        LMBText = "Pick";
        RMBText = "Index:";

    }


    public override void Visible(bool visible)
    {

    }

    public override void EditArea(Vector3 start, Vector3 end, int mouseBtn, TileMapEditor mapEditor)
    {
        Vector2i[] sizeAndPoint = GetSizeAndPoint(start, end, mapEditor.tileMap);//we first fetch the mouse position for both.

        // The picked index comes from the lower-left corner of the dragged area, not from the
        // cursor end point.
        mapEditor.tileMap.selectedIndex = mapEditor.tileMap.GetTileIndex(sizeAndPoint[1].x, sizeAndPoint[1].y);

        // The right button hint is used to show the picked index, as the eyedropper has no right
        // button action.
        RMBText = "Index: " + mapEditor.tileMap.selectedIndex;
        if (TileMapWindow.IsOpen())
        { //make sure window is updated if it is open.
            // The palette window only redraws on demand, so it is repainted to show the new
            // selection.
            TileMapWindow.main.Repaint();
        }
        //after that we select the edit tool immediately so that the user does not need to click twice.
        if (TileMapEditor.mapTools[0].GetType() == typeof(EditTool))
        {
            // Only isSelected is set here; DrawButton then switches the editor's selected tool on
            // its next draw.
            TileMapEditor.mapTools[0].isSelected = true;
        }
    }


    public override void Init()
    {
        /* Eyedropper Tool does not require external initialization */
    }

    public override Vector2i GetRestrictedPositionFromMouseLocation(Vector3 mousePos, TileMap map)
    {
        Vector3 position = new Vector3(mousePos.x / map.cTileSize, mousePos.y / map.cTileSize, map.transform.position.z);

        position = new Vector3((int)Math.Round(position.x, 5), (int)Math.Round(position.y, 5), 0.0f);
        // Clamped to sizeX - 1 and sizeY - 1 so the picked cell always lies in the map.
        int x = (int)Mathf.Clamp(position.x, 0, map.cSizeX - 1);
        int y = (int)Mathf.Clamp(position.y, 0, map.cSizeY - 1);

        return new Vector2i(x, y);
    }

}
