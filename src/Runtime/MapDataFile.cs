using UnityEngine;

/// <summary>
/// A saved map: its size, tile size and one tile index a cell (x + y * sizeX, -1 for an empty cell).
/// </summary>
public class MapDataFile : ScriptableObject
{
    public int sizeX;
    public int sizeY;
    public float tileSize;
    public short[] tileIndexes;

    public void Init(int sizeX, int sizeY, float tileSize, string name)
    {
        this.sizeX = sizeX;
        this.sizeY = sizeY;
        this.tileSize = tileSize;
        this.name = name;
        tileIndexes = new short[sizeX * sizeY];
    }
}
