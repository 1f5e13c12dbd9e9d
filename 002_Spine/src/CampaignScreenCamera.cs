using UnityEngine;

/// <summary>
/// Campaign screen camera, looks after panning and handles some input events.
/// The map is scrollable - there is enough stuff ther for a full-screen map and few more locations.
/// </summary>
public class CampaignScreenCamera : MonoBehaviour {
	
	/// <summary>
	/// Camera movements.
	/// </summary>
	public enum ScrollDir{
		none, up, right, down, left
	}
	
	public float min_x;
	public float max_x;
	public float min_z;
	public float max_z;
	
    /// <summary>
    /// The y component holds the world z coordinate of the target.
    /// </summary>
    private Vector2 target_coords;
    /// <summary>
    /// Camera height is taken once in Start and never changes.
    /// </summary>
    private float ycrd;


    private Vector3 _scroll_velocity = Vector3.zero;
    public float scroll_time = 0.2f;
    public float scroll_speed = 20.0f;
    public bool scroll_immediate = false;
    
    /// <summary>
    /// Keep the camera target inside the scroll bounds.
    /// </summary>
    /// <param name='v'>
    /// amount to pan on x and z axes
    /// </param>
    public void scroll(Vector2 v) {
        scroll(v.x, v.y);
    }


    /// <summary>
    /// Jumps straight to an edge: negative goes to min_x, positive to max_x, and zero leaves the
    /// target unchanged.
    /// </summary>
    public void step_scroll(int direction){
        if(direction < 0){
            target_coords.x = min_x;
        }
        if(direction > 0) {
            target_coords.x = max_x;
        }
    }

    public void scroll(float dx, float dz) {
        target_coords.x += dx;
        target_coords.y += dz;
        target_coords.x = Mathf.Clamp(target_coords.x, min_x, max_x);
        target_coords.y = Mathf.Clamp(target_coords.y, min_z, max_z);
    }

    public void scroll_signal(ScrollDir dir){
        // Left sends the target to max_x, matching can_scroll(left); every other direction,
        // including none, goes to min_x.
        step_scroll(dir == ScrollDir.left ? 1 : -1);
    }

    /// <summary>
    /// Determines whether this instance can scroll into the specified direction.
    /// </summary>
    public bool can_scroll(ScrollDir direction){
        // Buttons hide within 2 units of an edge, e.g. max_x 50 and x 48.5 means left is not
        // possible.
        const float EPS = 2.0f;
        switch(direction){
            case ScrollDir.up: return target_coords.y - min_z > EPS;
            case ScrollDir.down: return max_z - target_coords.y > EPS;
            case ScrollDir.left: return max_x - target_coords.x > EPS;
            case ScrollDir.right: return target_coords.x - min_x > EPS;
        }
        return false;
    }
    
	void Start () {
        target_coords.x = transform.localPosition.x;
        target_coords.y = transform.localPosition.z;
        ycrd = transform.localPosition.y;
        // A zero scroll clamps the starting position into the bounds.
        scroll(0, 0);
	}
	
	
	
	void Update () {

        Vector3 destination = new Vector3(target_coords.x, ycrd, target_coords.y);
        if (scroll_immediate)
        {
            transform.localPosition = destination;
        }
        else
        {
            // SmoothDamp eases toward the target over about scroll_time seconds, keeping its
            // velocity between frames.
            transform.localPosition = Vector3.SmoothDamp(transform.localPosition, destination, ref _scroll_velocity, scroll_time);
        }


        #region handle clicks

        // Taps are ignored while the HUD holds the cursor or a swipe is still suppressing input.
        if (!HUDManager.active_instance.cursor_captured && SwipeSurface.prohibition_frames_left <= 0)
        {
            var taps = TapProcessor.list_events(InputEventID.tap_end);
            foreach (var tap in taps)
            {
                GameObject obj = Utility.raycast(camera, tap.related_data.position);
                LocationIcon icon = null;
                if (obj)
                {
                    icon = obj.GetComponent<LocationIcon>();
                }
                if (icon)
                {
                    icon.on_select();
                }
            }
        }
        #endregion
        update_button_visibility();
	}

	private void update_button_visibility() {
		HUDManager.active_instance["Button:Scroll:Left"].visible = can_scroll(ScrollDir.left);
		HUDManager.active_instance["Button:Scroll:Right"].visible = can_scroll(ScrollDir.right);
	}

}
