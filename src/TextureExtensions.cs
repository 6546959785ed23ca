/*
 * Texture helpers. One wraps a whole texture in a centre-pivoted sprite, and the other builds a
 * vertically mirrored copy.
 */
using UnityEngine;

public static class TextureExtensions{
	public static Sprite CreateSpriteFromTexture(this Texture2D tex2D){
		// A null texture yields a sprite over a new blank 64x64 texture instead of throwing.
		if (tex2D == null)
			return Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
		
		var texture = tex2D;
		var rect = new Rect(0.0f, 0.0f, texture.width, texture.height);
		var pivot = new Vector2(0.5f, 0.5f);
		return Sprite.Create(texture, rect, pivot);
	}

	public static Texture2D FlipTexture(this Texture2D original) {
		var flipedTexture = new Texture2D(original.width, original.height);       
		
		int xN = original.width;
		int yN = original.height;
		
		for(int i=0; i<xN; i++){
			for(int j=0; j<yN; j++){
				// Row j goes to row yN-j-1, so in a height-4 texture row 0 lands at row 3 and row
				// 3 at row 0.
				flipedTexture.SetPixel(i, yN-j-1, original.GetPixel(i, j));
			}
		}
		flipedTexture.Apply();
		
		return flipedTexture;
	}	
}
