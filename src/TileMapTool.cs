/*
 * Base for tile map editor tools. It draws a tool's toggle button and its mouse-button hints, and
 * it turns a mouse drag into a clamped tile rectangle for the subclasses. Subclasses fill in
 * EditArea, Visible, Init and the mouse-position clamp. Selecting one tool through DrawButton
 * deselects the previous one and calls Visible on both. The static lastCopySize is shared by every
 * tool. InitMouseIcons should run before DrawMouseToolTips so the hint icons are loaded.
 */
using UnityEngine;
using UnityEditor;

public abstract class TileMapTool 
{
	public bool isSelected;
	/// <summary>
	/// When true, the tool has refused its current action and DrawMouseToolTips shows errorText.
	/// </summary>
	public bool isLocked = false;
	
	protected Texture buttonTex;
	protected Texture buttonActiveTex;
	
	protected string LMBText = "ToolTip Missing";
	protected string RMBText = "ToolTip Missing";

    protected string errorText = "Name this error";
	
	private static Texture RMBIcon;
	private static Texture RMBIconDown;
	
	private static Texture LMBIcon;
	private static Texture LMBIconDown;
	
	private static Texture selectionIcon;
	
	/// <summary>
	/// Size in tiles of the block last copied or cut. It is shared by all tools and starts at 1x1.
	/// </summary>
	public static Vector2i lastCopySize = Vector2i.one;
	
	
    public void DrawButton(Vector2i position, TileMapEditor mapEditor, GUIStyle style)
	{
		isSelected = GUI.Toggle(new Rect(position.x, position.y, 32, 22), isSelected, (isSelected?buttonActiveTex:buttonTex), style);
		
		// Runs only on the frame the button turns on, and it assumes mapEditor already has a
		// selected tool to switch away from.
		if(isSelected && mapEditor.selectedTool != this)
		{
			mapEditor.selectedTool.Toggle(false); //Deselect the previously selected tool
			mapEditor.selectedTool = this;
			mapEditor.selectedTool.Toggle(true); //select current tool.
		}
	}
	
	public void Toggle(bool toggle)
	{
		// Visible runs before the flag changes, so a tool hides or shows its preview while it is
		// switched.
		Visible(toggle);
		isSelected = toggle;
	}
	
	public static void InitMouseIcons()
	{
		RMBIcon = (Texture)Resources.Load("Tools/rmb", typeof(Texture));
		RMBIconDown = (Texture)Resources.Load("Tools/rmb_active", typeof(Texture));
		
		LMBIcon = (Texture)Resources.Load("Tools/lmb", typeof(Texture));
		LMBIconDown = (Texture)Resources.Load("Tools/lmb_active", typeof(Texture));
		
		selectionIcon = (Texture)Resources.Load("Tools/selection", typeof(Texture));
		
	}
	
	public void DrawMouseToolTips(int mouseBtn, Vector2i selectionSize)
	{
		// The hints stack upward from the bottom of the screen in 22-pixel rows: selection size,
		// left button, right button, and then the error row while the tool is locked.
		GUI.Box(new Rect(4, Screen.height - 130, 32, 22), selectionIcon, EditorStyles.miniButtonLeft);
        GUI.Box(new Rect(36, Screen.height - 130, 60, 22), selectionSize.x.ToString() + "x"+ selectionSize.y.ToString(), EditorStyles.miniButtonRight);
		GUI.Box(new Rect(36, Screen.height - 108, 60, 22), LMBText, EditorStyles.miniButtonRight);
        GUI.Box(new Rect(36, Screen.height - 86, 60, 22), RMBText, EditorStyles.miniButtonRight);
		
		if(mouseBtn == 0)
        {
		  GUI.Toggle(new Rect(4, Screen.height - 108, 32, 22), true, LMBIconDown, EditorStyles.miniButtonLeft);
        }
        else
        {
           GUI.Toggle(new Rect(4, Screen.height - 108, 32, 22), false, LMBIcon, EditorStyles.miniButtonLeft);
        }

		if(mouseBtn == 1)
        {
		   GUI.Toggle(new Rect(4, Screen.height - 86,  32, 22), true, RMBIconDown, EditorStyles.miniButtonLeft);
        }
        else
        {
            GUI.Toggle(new Rect(4, Screen.height - 86,  32, 22), false, RMBIcon, EditorStyles.miniButtonLeft);
        }

		if(isLocked)
        {	
			GUI.Box(new Rect(4, Screen.height - 64,  256, 22), errorText, EditorStyles.miniButton);
        }
		
		

		
	}
	
	public static Vector2i RectSize(Vector2i[] Points, TileMap map)
	{
		if(Points.Length == 2)
		{
			// The size is inclusive of both corners: points (2,3) and (4,1) give |4-2|+1 by
			// |1-3|+1, which is 3x3. Any array not of length 2 gives zero.
			return new Vector2i(Mathf.Abs(Points[1].x - Points[0].x) + 1 , Mathf.Abs(Points[1].y - Points[0].y) + 1);
		}
		else
			return Vector2i.zero;
	}
	
	
	
	public virtual void Resize(TileMapEditor mapEditor)
	{
		
	}
	
	public virtual void UpdateTool(TileMapEditor mapEditor)
	{
		
	}
	
	public abstract void EditArea(Vector3 start, Vector3 end, int mouseBtn, TileMapEditor mapEditor);

	public abstract Vector2i GetRestrictedPositionFromMouseLocation(Vector3 mousePos, TileMap map);

	public abstract void Visible(bool visible);

	public abstract void Init();
	
	public static Vector2i GetTilePositionFromMouseLocation(Vector3 mousePos, TileMap map)
	{

        Vector3 position = new Vector3(mousePos.x / map.cTileSize, mousePos.y / map.cTileSize, map.transform.position.z);

         // Rounding to five places before truncation absorbs float error from the division, so an
         // exact tile boundary does not fall one tile short.
         position = new Vector3((int)System.Math.Round(position.x, 5), (int)System.Math.Round(position.y, 5), 0.0f);

        int x = (int)Mathf.Clamp(position.x, 0, map.cSizeX -1);
        int y = (int)Mathf.Clamp(position.y, 0, map.cSizeY - 1);

        return new Vector2i(x, y);
	}
	
	/// <summary>
	/// Takes the smaller x and the smaller y separately, so (2,3) and (4,1) give (2,1), the corner
	/// from which the tools iterate.
	/// </summary>
	public static Vector2i NormalizeRect(Vector2i[] Points)
	{
        if (Points.Length == 2)
        {
            Vector2i result = new Vector2i();
			if(Points[0].x < Points[1].x)
			{
				result.x = Points[0].x;
			}
			else
			{
				result.x = Points[1].x;
			}
			
			if(Points[0].y < Points[1].y)
			{
				result.y = Points[0].y;
			}
			else
			{
				result.y = Points[1].y;
			}

			return result;
		}
		else
        {
            Debug.Log("NormalizeRect functions Points.Length != 2, current value is: " + Points.Length);
            return Vector2i.zero;
		}
	}

    public static Vector2i[] GetSizeAndPoint(Vector3 startPoint, Vector3 endPoint, TileMap map)
    {
        // Both drag ends are clamped into the map first, so the rectangle never reaches past its
        // edges. Index 0 of the result holds the size and index 1 holds the origin.
        Vector2i[] points = new Vector2i[2];

        points[0] = GetTilePositionFromMouseLocation(startPoint, map);
        points[1] = GetTilePositionFromMouseLocation(endPoint, map);

        Vector2i[] sizeAndPoint = new Vector2i[2];
        sizeAndPoint[0] = RectSize(points, map);
        sizeAndPoint[1] = NormalizeRect(points);
        return sizeAndPoint;
    }
}
