using System;
using UnityEngine;

/// <summary>
/// One cell of an atlas: its sprite and its index in the atlas.
/// </summary>
[Serializable]
public class Tile
{
    public Sprite sprite;
    public byte index;

    public Tile(Sprite sprite, byte index)
    {
        this.sprite = sprite;
        this.index = index;
    }
}
