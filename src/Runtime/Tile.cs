using System;
using UnityEngine;

/// <summary>
/// One cell of an atlas: its sprite and its index in the atlas.
/// </summary>
[Serializable]
public class Tile
{
    public Sprite sprite;
    public short index;

    public Tile(Sprite sprite, short index)
    {
        this.sprite = sprite;
        this.index = index;
    }
}
