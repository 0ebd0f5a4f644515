using UnityEngine;
using System.Collections;

/// <summary>
/// Animates a sprite sheet by moving the texture offset one tile per frame interval. Columns and
/// rows must be above zero.
/// </summary>
class AnimateTiledTexture : MonoBehaviour
{
	public int columns = 2;
	public int rows = 2;
	public float framesPerSecond = 10f;
	
	// Position of the current frame in the tileset.
	private int index;
	
	void Start ()
	{
		// Repeat texture
		StartCoroutine(updateTiling());
		// Size of every tile
		Vector2 size = new Vector2 (1.0f / columns, 1.0f / rows);
		// Split into tiles
		renderer.sharedMaterial.SetTextureScale ("_MainTex", size);      
	}
	
	private IEnumerator updateTiling()
	{
		while (true) {
			// Move to the next index
			index++;
			if (index >= rows * columns) {
				index = 0;
			}
			
			// Split into horizontal and vertical index
			var uIndex = index % columns;
			// With columns 2 and rows 2, index 3 gives u 1 and v 1, an offset of (0.5, 0.5) and a
			// scale of (0.5, 0.5).
			var vIndex = index / columns; // Integer Division
			
			// Build offset
			Vector2 offset = new Vector2 ((float)uIndex / columns - uIndex / columns , (float)vIndex / rows);
			renderer.sharedMaterial.SetTextureOffset ("_MainTex", offset);
			// A framesPerSecond of zero makes the wait infinite, so the animation stops on the
			// current tile.
			yield return new WaitForSeconds(1.0f / framesPerSecond);
		}
	}
}
