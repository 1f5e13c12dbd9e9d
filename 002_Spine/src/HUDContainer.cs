/*
 * Holds a duplicate-free list of contained HUD items, returns copies of it as arrays, finds a
 * child by name, and passes a child's input event to this container's own handler.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class HUDContainer : HUDElement 
{
    
	protected List<HUDContainable > items = new List<HUDContainable >();
	protected internal void child_reports_input(InputEvent evt) 
    {
		receive_event_over_me(evt);
	}
    public HUDContainable[] all_items 
    {
        get 
        {
            // Returns a new array, so callers cannot change the list.
            return items.ToArray();
        }
    }
    
    protected internal void receive_item(HUDContainable new_child) 
    {
        if (items.Contains(new_child)) return;
        items.Add(new_child);
    }
    
    public HUDContainable find_child(string id) 
    {
        foreach (HUDContainable n in all_items) 
        {
            // The first item whose name matches wins.
            if (n.name == id) 
            {
                return n;
            }
        }
        return null;
    }
    
}
