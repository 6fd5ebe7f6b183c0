/// <summary>
/// The block that the copy and cut tools hold, shown under the marker while their tool is selected.
/// </summary>
public class ToolMap : BaseTileMap
{
    public string cAtlasName;

    public void Show(bool visible)
    {
        foreach (TileObject tileObj in tileObjects)
        {
            if (tileObj != null)
                tileObj.renderer.enabled = visible;
        }
    }
}
