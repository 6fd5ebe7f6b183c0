using System;

/// <summary>
/// A block of tile indexes (x + y * size.x, -1 for an empty cell) to set at location.
/// </summary>
[Serializable]
public class MapData
{
    public Vector2i size;
    public Vector2i location;
    public short[] indexes;

    public short GetIndex(int x, int y)
    {
        return indexes[x + y * size.x];
    }
}
