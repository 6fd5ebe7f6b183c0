using UnityEngine;

/// <summary>
/// A texture cut into sizeX by sizeY tiles, indexed row by row from the bottom left.
/// </summary>
public class TileAtlas : ScriptableObject
{
    public Texture2D texture;
    public byte sizeX;
    public byte sizeY;
    //the size of one tile as a fraction of the texture
    public float uvSizeX;
    public float uvSizeY;

    public Tile[] tiles;
    public Texture2D[] icons;

    public void Init(string name, Texture2D texture, byte sizeX, byte sizeY)
    {
        this.name = name;
        this.texture = texture;
        this.sizeX = sizeX;
        this.sizeY = sizeY;
        uvSizeX = 1f / sizeX;
        uvSizeY = 1f / sizeY;
    }

    public Tile GetTile(int index)
    {
        return tiles[index];
    }
}
