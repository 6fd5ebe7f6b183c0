/*
 * Editor-only code that cuts one texture into a grid of tile sprites and PNG icons and saves them
 * with a TileAtlas asset under Assets/Resources/Atlases. CreateAtlas creates the folders, then
 * fills the atlas's tiles and icons arrays from CreateSprites and CreateIcons, and only then saves
 * the atlas itself. Both helpers read the atlas's sizeX, sizeY, uvSizeX and uvSizeY, so Init must
 * run before either of them. Both give a cell the index x + y * sizeX.
 */
using UnityEngine;
using UnityEditor;
using System.IO;

public class AtlasInitializer {
	
	/// <summary>
	/// The sprite helper is given a full "Assets/..." path, but the icon helper gets a path
	/// relative to Resources, because it reloads each icon with Resources.Load.
	/// </summary>
	public static TileAtlas CreateAtlas(Texture2D texture, string atlasName, byte sizeX, byte sizeY) {
		TileAtlas atlasInstance = ScriptableObject.CreateInstance<TileAtlas>();
		atlasInstance.Init(atlasName, texture, sizeX, sizeY);
		
		//CREATE FOLDERS
		if (!Directory.Exists(Application.dataPath + "/Resources/Atlases/")) {
			AssetDatabase.CreateFolder("Assets/Resources", "Atlases");
		}
		AssetDatabase.CreateFolder ("Assets/Resources/Atlases", atlasName + "_tileSprites");
		//CREATE SPRITES
		atlasInstance.tiles = CreateSprites("Assets/Resources/Atlases/" + atlasName + "_tileSprites/", texture, atlasInstance);
		
		AssetDatabase.CreateFolder("Assets/Resources/Atlases", atlasName + "_tileIcons");
		//CREATE ICONS
		atlasInstance.icons = CreateIcons("Atlases/" + atlasName + "_tileIcons/", texture, atlasInstance);
		
		//CREATE ATLAS
		AssetDatabase.CreateAsset(atlasInstance, "Assets/Resources/Atlases/" + atlasName + ".asset");
		
		AssetDatabase.SaveAssets();
		return atlasInstance;
		
	}
	
	/// <summary>
	/// Cell sizes are uvSizeX and uvSizeY times the texture size in pixels. For a 256-pixel-wide
	/// texture with uvSizeX 0.125, a cell is 32 px wide and a sprite is (0.125 - 0.00039) * 256,
	/// about 31.9 px wide.
	/// </summary>
	public static Tile[] CreateSprites(string folderPath, Texture2D texture, TileAtlas atlas) {
        //TEXTURE MARGINS
		float margin_x = 1f / texture.width * 0.1f;
		float margin_y = 1f / texture.height * 0.1f;
		//SPRITE SIZE MINUS MARGINS
		float spriteFactor_x = (atlas.uvSizeX - margin_x);
		float spriteFactor_y = (atlas.uvSizeY - margin_y);
		//SPRITE SIZE ON TEXTURE
		float spriteSize_x = spriteFactor_x * texture.width;
		float spriteSize_y = spriteFactor_y * texture.height;
		//CELL SIZE
		float cellSize_x = atlas.uvSizeX * texture.width;
		float cellSize_y = atlas.uvSizeY * texture.height;
		
		//CREATE ARRAY
		Tile[] tileArray = new Tile[atlas.sizeX * atlas.sizeY];
		
		//FOR EACH CELL CREATE SPRITE
		for (int x = 0; x < atlas.sizeX; ++ x) {
			for (int y = 0; y < atlas.sizeY; ++ y) {
				Rect spriteRect = new Rect(x * cellSize_x + margin_x, y * cellSize_y + margin_y, spriteSize_x, spriteSize_y);
				// Using the sprite width as pixels-per-unit makes each sprite one world unit wide,
				// with its pivot at the bottom-left corner.
				Sprite spriteInstance = Sprite.Create(texture, spriteRect, new Vector2(0,0), spriteSize_x);
				// The cell index is row-major from the bottom. With sizeX 8, x 3 and y 2 give
				// tile_19.
				AssetDatabase.CreateAsset(spriteInstance, folderPath + "tile_" + (x + y * atlas.sizeX) + ".asset");
				Tile tileInstance = new Tile(spriteInstance, (short)(x + y * atlas.sizeX));
				tileArray[x + y * atlas.sizeX] = tileInstance;
			}
		}
		
		return tileArray;
	}
	
	public static Texture2D[] CreateIcons(string folderPath, Texture2D texture, TileAtlas atlas) {
		
		int arrayLength = atlas.sizeX * atlas.sizeY;
		Texture2D[] iconArray = new Texture2D[arrayLength];
		
		int pixelWidth = (int)(texture.width * atlas.uvSizeX);
		int pixelHeight = (int)(texture.height * atlas.uvSizeY);
		// Columns run from right to left, but the index formula still puts each icon at the same
		// slot as its sprite.
		for (int i = atlas.sizeX - 1; i >-1; -- i)
		for (int j = 0; j < atlas.sizeY; ++ j) {
			
			int index = i + (j * atlas.sizeX);
			
			iconArray[index] = new Texture2D(pixelWidth, pixelHeight, TextureFormat.ARGB32, false);
			
			// GetPixels counts from the bottom-left corner of the texture, so j 0 is the bottom
			// row.
			iconArray[index].SetPixels(texture.GetPixels(i * pixelWidth, j * pixelHeight , pixelWidth, pixelHeight));
			iconArray[index].Apply();
			byte[] bytes = iconArray[index].EncodeToPNG();
			File.WriteAllBytes(Application.dataPath + "/Resources/" + folderPath + "icon_" + index + ".png", bytes);
			// The in-memory texture is destroyed once its PNG is written. The import must come
			// before Resources.Load, so the array ends up holding the imported asset and not the
			// temporary texture.
			MonoBehaviour.DestroyImmediate(iconArray[index]);
			AssetDatabase.ImportAsset("Assets/Resources/" + folderPath + "icon_" + index + ".png");
	        iconArray[index] = (Texture2D)Resources.Load(folderPath + "icon_" + index, typeof(Texture2D));
		}
		return iconArray;
	}
	
}
