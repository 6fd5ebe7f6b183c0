using UnityEngine;

/// <summary>
/// The tiles of a map and its size. sizeX, sizeY and tileSize are the pending values that the
/// inspector edits; Update applies them to cSizeX, cSizeY and cTileSize.
/// </summary>
public abstract class BaseTileMap : MonoBehaviour
{
    public TileObject[] tileObjects;

    public int sizeX;
    public int sizeY;
    public float tileSize = 1;

    public int cSizeX;
    public int cSizeY;
    public float cTileSize;

    /// <summary>
    /// Applies the pending values. The editor calls it before it sizes the array, so nothing runs it
    /// every frame.
    /// </summary>
    public virtual void Update()
    {
        cSizeX = sizeX;
        cSizeY = sizeY;
        cTileSize = tileSize;
    }

    public bool IsEmpty(int x, int y)
    {
        return tileObjects[x + y * cSizeX] == null;
    }

    public Tile GetTile(int x, int y)
    {
        return tileObjects[x + y * cSizeX].tile;
    }

    //-1 marks an empty cell
    public short GetTileIndex(int x, int y)
    {
        return IsEmpty(x, y) ? (short)-1 : GetTile(x, y).index;
    }

    public virtual void BuildTile(int index, Tile tile)
    {
        tileObjects[index].tile = tile;
        tileObjects[index].GetComponent<SpriteRenderer>().sprite = tile.sprite;
    }
}
