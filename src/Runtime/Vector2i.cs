using System;

/// <summary>
/// A tile position or a size in tiles.
/// </summary>
[Serializable]
public struct Vector2i
{
    public int x;
    public int y;

    public Vector2i(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public static Vector2i one { get { return new Vector2i(1, 1); } }
    public static Vector2i zero { get { return new Vector2i(0, 0); } }
}
