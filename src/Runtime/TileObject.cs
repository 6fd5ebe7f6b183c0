/*
 * One cell's scene object; BuildTile sets its tile and sprite.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class TileObject : MonoBehaviour
{
    public Tile tile;
}
