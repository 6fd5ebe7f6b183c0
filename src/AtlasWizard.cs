/*
 * Editor wizard that collects a name, a texture and the tile counts for a new atlas. It builds the
 * atlas through AtlasInitializer only while the inputs pass the checks in OnWizardUpdate.
 */
using UnityEngine;
using UnityEditor;

public class AtlasWizard : ScriptableWizard {

	public string atlasName = "NewTileAtlas";
	public Texture2D texture;
	public byte tileCountX = 8;
	public byte tileCountY = 8;
	
	float textureRatio = 1;
	float cellRatio =  1;
	
	// Unity refuses Resources.Load in a field initializer, so the default texture is set here.
	void OnEnable() {
		if (texture == null)
			texture = (Texture2D)Resources.Load("Textures/DefaultAtlasTexture", typeof(Texture));
	}
	
	void OnWizardCreate() {
        EditorUtility.FocusProjectWindow();
        // Selecting the returned asset highlights the new atlas in the project window that was
        // just focused.
        Selection.activeObject = AtlasInitializer.CreateAtlas(texture, atlasName, tileCountX, tileCountY);
    }
	
	void OnWizardUpdate () {
		
		// With no texture, the ratios keep their last values, but the missing-texture check below
		// still blocks creation.
		if (texture != null) {
			textureRatio = (float)texture.width / (float)texture.height;
			cellRatio = (float)tileCountX / (float)tileCountY;
		}
		
		// Floats are compared exactly. A 512x256 texture with 8x4 tiles gives 2 and 2, so it is
		// valid.
		if (textureRatio == cellRatio)
		{
			errorString = string.Empty;
			isValid = true;
		} else {
			errorString = "TEXTURE AND CELLCOUNT RATIOS DONT MATCH" + "\n" + "Texture Ratio: 1:" + textureRatio + ", TileCount Ratio: 1:" + cellRatio;
			isValid = false;
		}
		
		// The checks run in order and each one overwrites errorString, so an empty name is
		// reported before any other error.
		if (texture == null) {
			errorString = "MISSING ATLAS TEXTURE";
			isValid = false;
		}
		
		if (atlasName == string.Empty) {
			errorString = "ATLASNAME IS NOT VALID";
			isValid = false;
		}
		
		
	}
	
}
