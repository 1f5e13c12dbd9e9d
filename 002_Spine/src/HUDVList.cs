/*
 * Vertical scrolling list. Its items are HUDContainable children under position_compensator,
 * placed at y = -i * element_spacing after sorting by sort_index. The compensator eases toward
 * target_position, which swipes change and Update clamps to a range set by the item count. resort
 * delays sorting by 0.01 seconds and merges repeated calls into one. New items are first parked at
 * y 2000, then snap to their first slot and ease on later sorts.
 */
using UnityEngine;

[AddComponentMenu("HUD/VList")]
public class HUDVList : HUDContainer
{
    public float minimum_offset = 250.0f;
    public float target_position;
    private Vector3 _vel;
    public float transit_time = 0.4f;
    public Transform position_compensator;
    public float element_spacing = 180.0f;

    protected override void Start()
    {
        base.Start();
        // Items already under the list at start are attached the same way as those created later.
        var siblings = GetComponentsInChildren<HUDContainable>();
        foreach (var sib in siblings)
            inaugurate_element(sib);
    }
	
	public void clear_offset()
	{
		// Puts the list back at its lowest scroll position at once, with x fixed at 33 as in
		// Update.
		position_compensator.localPosition =
            new Vector3(33, lowest_allowed, position_compensator.localPosition.z);
        target_position = lowest_allowed;
	}




    protected override void Update()
    {
        base.Update();

        position_compensator.localPosition = Vector3.SmoothDamp(position_compensator.localPosition,
            new Vector3(33, target_position, 0), ref _vel, transit_time);
        // Clamping every frame pulls a target that a swipe pushed too far back into the allowed
        // range.
        target_position = Mathf.Clamp(target_position, lowest_allowed, highest_allowed);
    }

    private float lowest_allowed
    {
        get { return minimum_offset; }
    }

    private float highest_allowed
    {
        get
        {
            // With 5 items and spacing 180 the range is 540. With 3 items, 180 is below the
            // minimum of 250, so 251 is used.
            float range = (element_spacing * (all_items.Length - 2));
            if( range < lowest_allowed )
                range = lowest_allowed+1;
            return range;
        }
    }

    protected override void on_visible_changed()
    {
        if( collider )
            collider.enabled = this.visible;
    }

    public override void receive_event_over_me(InputEvent evt)
    {
        switch (evt.event_id)
        {
            case InputEventID.swipe_pulse:
                // The swipe's y movement is scaled by the platform scroll speed. The sign is
                // flipped on Android.
                float offset = evt.related_data.swipe_delta.y * Platform.GetScrollSpeed ();

		// for some reason this works how you would expect in editor and not on device
		// so I've been using this hack:
		if( Application.platform == RuntimePlatform.Android )
			offset *= -1;

                target_position -= offset;
                break;
        }
    }

    public HUDContainable instantiate_element(HUDContainable source, string name)
    {
        // The clone is parented to the compensator and attached but not sorted, so it stays parked
        // until resort runs.
        GameObject instance = Instantiate(source.gameObject);
        instance.name = name;
        instance.transform.parent = position_compensator;
        instance.transform.localPosition = Vector3.zero;
        HUDContainable child_comp = instance.GetComponent<HUDContainable>();

        inaugurate_element(child_comp);

        return child_comp;
    }

    /// <summary>
    /// Parents an element so that it's location will be respected by placement on the list. 
    /// On first resort it will be positioned instantly; subsequently, 
    /// it will ease into position.
    /// </summary>
    public void inaugurate_element(HUDContainable source)
    {
        manager.attach_child_to_container(this, source);
        // Parks the item far out of view at y 2000 until the first sort places it.
        source.jump(new Vector3(0, 2000, 0));
    }

    /// <summary>
    /// Removes the item from the list, makes it disappear and resorts the list.
    /// </summary>
    public void dispose_of_child(HUDContainable item)
    {
        // The item must be in items. Otherwise item_index returns -1 and RemoveAt throws
        // ArgumentOutOfRangeException.
        manager.unregister_element(item);
        var found_index = item_index(item);
        items.RemoveAt(found_index);

        // This reaches HUDContainable.disappear, which either destroys the item or plays its
        // disappear clip.
        item.SendMessage("disappear");
        resort();
    }

    private bool _sort_pending;

    public void resort()
    {
        // While a sort is queued, further calls do nothing, so many changes in one frame cost one
        // sort.
        if (_sort_pending)
            return;

        this.Invoke("_sort_algo", 0.01f);
        _sort_pending = true;
    }

    void _sort_algo()
    {
        // List.Sort is not stable, so items with equal sort_index may swap places between sorts.
        items.Sort(delegate(HUDContainable a, HUDContainable b)
        {
            return a.sort_index.CompareTo(b.sort_index);
        });

        for (int i = 0; i < items.Count; i++)
        {
            // Every item must be a HUDListComponent, because the cast gives null otherwise. For
            // example, index 2 with spacing 180 is placed at y -360.
            this.set_position(items[i] as HUDListComponent, -i * element_spacing);
        }

        _sort_pending = false;
    }

    void set_position(HUDListComponent item, float y)
    {
        var local = item.transform.localPosition;
        local.y = y;

        if (item.already_jumped)
        {
            item.ease(local);
        }
        else
        {
            item.jump(local);
            item.already_jumped = true;
        }
    }

    private int item_index(HUDContainable item)
    {
        return items.IndexOf(item);
    }
}
