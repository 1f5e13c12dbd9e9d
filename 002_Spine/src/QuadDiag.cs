/*
 * Every frame, stores the bounding box of this object's mesh UVs: the lower-left corner in u and
 * v, and the size in width and height. deep_update logs each UV (times 100) for one frame, then
 * resets itself.
 */
using UnityEngine;

public class QuadDiag : MonoBehaviour {
	
	public float u;
	public float v;
	
	public float width;
	public float height;

	public bool deep_update;
	
	void Update() {
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		var mins = new Vector2(float.MaxValue, float.MaxValue);
		var maxes = new Vector2(float.MinValue, float.MinValue);
		if (deep_update)
			Debug.Log("*************** DEEP UPDATE : ******************");

		foreach (var uv in mesh.uv) {
			if (uv.x < mins.x)
				mins.x = uv.x;
			if (uv.y < mins.y)
				mins.y = uv.y;
			if (uv.x > maxes.x)
				maxes.x = uv.x;
			if (uv.y > maxes.y)
				maxes.y = uv.y;
			if (deep_update)
				Debug.Log("vertex : " + (uv * 100).ToString());
			
			
			// These are written on every pass, so the last pass holds the full box; a mesh with no
			// UVs leaves the previous values.
			u = mins.x;
			v = mins.y;
			width = maxes.x - mins.x;
			height = maxes.y - mins.y;
		}
		
		if (deep_update)
			deep_update = false;
	}
}
