/*
 * Plays a flipbook through a tilesX by tilesY sheet by moving the main texture offset. Start
 * randomizes the speed once, by up to progress_speed_random either way.
 */
using UnityEngine;

public class UVAnim : MonoBehaviour
{
	public int tilesX = 1;
	public int tilesY = 1;
	public float progress_speed = 1f;
	public float progress_speed_random = 0f;
	private int sequence = 0;
	private int prev_sequence = -1;
	private Vector2 _size;
	
	private Renderer _myRenderer;
	
	public bool kill_on_complete = false;
	
	private float calculated_progress_speed;
	
	private float life;
	
	private int transits = 0;

	void Start()
	{
	    _size = new Vector2 (1f/tilesX, 1f/tilesY);
	    _myRenderer = gameObject.GetComponent<Renderer>();
	    if (_myRenderer == null)
	    {
	    	enabled = false;
	    	return;
	    }
	    _myRenderer.material.SetTextureScale("_MainTex", _size);
	    
	    calculated_progress_speed = progress_speed + (Random.Range(-1f, 1f) * progress_speed_random);
	}

	void Update()
	{

	    life += Time.deltaTime;
	    sequence = Mathf.FloorToInt(life * calculated_progress_speed) % (tilesX * tilesY);
	    if (sequence != prev_sequence)
	    {
		   var x = sequence % tilesX;  
		   // With tilesX 4 and tilesY 2, index 5 is column 1 and row 1 from the top, flipped to 0,
		   // giving offset (0.25, 1.0).
		   var y = Mathf.FloorToInt (sequence / tilesX);      
		   y = tilesY - y - 1;
		    Vector2 offset = new Vector2 (x * _size.x, 1.0f - y * _size.y);	    	
		    _myRenderer.material.SetTextureOffset("_MainTex", offset);
		   
		    prev_sequence = sequence;
		    transits++;
	   	    // transits counts changes of index, so with 8 tiles the object is destroyed at the
	   	    // ninth change.
	   	    if (transits > (tilesX * tilesY) && kill_on_complete)
		    {	
		    	Destroy(gameObject);
		    }
	    }
	}
}
