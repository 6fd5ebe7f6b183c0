/*
 * Extends the base tile map with an atlas and a sorting layer: Update copies atlas into cAtlas
 * along with the base's pending values, and BuildTile also puts the tile's renderer on
 * sortingLayer.
 */
using UnityEngine;

public class TileMap : BaseTileMap
{
    public TileAtlas atlas;
    public TileAtlas cAtlas;

    public string sortingLayer = "Default";

    public int selectedIndex;
    public Texture2D[] iconTextures;

    public Vector3 markerPointer;
    public Vector3 rectMarkerPosition;
    public Vector3 rectMarkerSize;

    public override void Update()
    {
        base.Update();
        cAtlas = atlas;
    }

    public override void BuildTile(int index, Tile tile)
    {
        base.BuildTile(index, tile);
        tileObjects[index].renderer.sortingLayerName = sortingLayer;
    }

    //draws the selection marker while the map is selected
    void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireCube(rectMarkerPosition, rectMarkerSize);
    }
}
