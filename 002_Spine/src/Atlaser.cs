/*
 * Shows one tile of a tilesX by tilesY texture atlas on the mesh, and picks a random tile at Start
 * when randomize_on_spawn is set.
 */
using UnityEngine;

public class Atlaser : MonoBehaviour 
{
	public int tilesX = 1;
	public int tilesY = 1;
	public bool randomize_on_spawn;
	
	// Use this for initialization
	void Start ()
	{
		if (randomize_on_spawn)
		{
			int x = Random.Range(0, tilesX);
			int y = Random.Range(0, tilesY);
			
			set_sequence(x, y);
		}
	}

	private void set_sequence(int x, int y)
	{
		Renderer renderer = GetComponent<Renderer>();
		Vector2 size = new Vector2 (1f/tilesX, 1f/tilesY);
		
		// Flips the row index. With tilesX 4 and tilesY 2, tile (1, 0) becomes row 1, so the rect
		// starts at (0.25, 0.5) with size (0.25, 0.5).
		y = tilesY - y - 1;
		
		Vector2 offset = new Vector2(x * size.x, 1f - (y * size.y));
		
		Mesh mesh = renderer.GetComponent<MeshFilter>().mesh;
		MeshExtensions.EnforceUV(mesh, new Rect(offset.x, offset.y, size.x, size.y));
	}
}
