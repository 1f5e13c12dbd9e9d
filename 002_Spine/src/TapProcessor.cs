/*
 * Turns raw touches into per-frame input events held in static lists, which any script can read
 * through list_events or all_events. Each Update marks every tracked finger inactive and lets this
 * frame's touches set their fingers' states. It then emits events from those states and frees
 * fingers that stayed inactive. Two close, quick taps also add a doubletap event. The static data
 * is shared by all instances, and Transitioner calls flush_state before a scene change.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("TeltazoFramework/Tap Processor")]
public class TapProcessor : MonoBehaviour
{
	public const int MAX_FINGERS = 10;
	
	private class TapHistoryItem
	{
		public Vector2 where;
		public float time_since;
			
		public TapHistoryItem(Vector2 where)
		{
			this.where = where;
			this.time_since = 0f;
		}
	}
	
	internal enum State
	{
		started,
		held,
		raised,
		inactive
	}
	
	private Vector3 prevmousepos;
	/// <summary>
	/// Indexed by finger id; null means no touch is tracked for that finger.
	/// </summary>
	private static TapData[] taps;
	private static List<InputEvent> frame_events = new List<InputEvent>();
	private static List<TapHistoryItem> tap_history = new List<TapHistoryItem>();
	
	public float tap_time_treshold = 0.1f;
	public float min_swipe_radius = 12;
	public float doubletap_max_radius = 6f;
	public float doubletap_time_treshold = 0.16f;

	public static InputEvent[] list_events(InputEventID id)
	{
		List<InputEvent> out_events = new List<InputEvent>(4);
		
		foreach (InputEvent ev in frame_events)
		{
			if (ev.event_id == id)
			{
				out_events.Add(ev);
			}
		}
		
		return out_events.ToArray();
	}
	
	public static InputEvent[] all_events
	{
		get
		{
			return frame_events.ToArray();
		}
	}
	
	internal static bool query(int my_finger_id, State state)
	{
		// True only when the finger is tracked and was in exactly this state in the latest Update.
		TapData data = taps[my_finger_id];
		
		if (data == null)
		{
			return false;
		}
		
		if (data.state == state)
		{
			return true;
		}
		
		return false;
	}
	
	void Start()
	{
		taps = new TapData[TapProcessor.MAX_FINGERS];
	}
	
	void process_input()
	{
		foreach (Touch touch in Input.touches)
		{
			if (touch.fingerId < MAX_FINGERS)
			{
				TapData data = taps[touch.fingerId];
				
				if (data == null)
				{
					taps[touch.fingerId] = new TapData(touch.fingerId);
					data = taps[touch.fingerId];
				}
				
				switch (touch.phase)
				{
					case TouchPhase.Began:
					data.state = State.started;
					data.total_time = 0f;
					data.total_delta = Vector2.zero;
					data.position = touch.position;
					break;
					
					case TouchPhase.Canceled:
					data.total_time = 0f;
					data.frame_delta = Vector2.zero;
					data.state = State.inactive;
					break;
					
					case TouchPhase.Ended:
					data.state = State.raised;
					data.frame_delta = Vector2.zero;
					data.position = touch.position;
					break;
					
					case TouchPhase.Moved:
					data.frame_delta = touch.deltaPosition;
					// total_time grows only on Moved and Stationary frames, and Began resets it,
					// so it measures how long the finger has been down.
					data.total_time += touch.deltaTime;
					data.state = State.held;
					data.position = touch.position;
					break;
					
					case TouchPhase.Stationary:
					data.frame_delta = Vector2.zero;
					data.total_time += touch.deltaTime;	
					data.state = State.held;
					data.position = touch.position;
					break;
				}
			}
		}

		prevmousepos = Input.mousePosition;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (taps == null)
		{
			return;
		}
		
		//reset all the touch states to "no change"
		for (int i = 0; i < MAX_FINGERS; ++i)
		{
			TapData data = taps[i];
			
			if (data != null)
			{
				// A finger that process_input does not report this frame stays inactive and is
				// freed below.
				data.state = State.inactive;
			}
		}
		
		process_input();

		frame_events.Clear();
		
		for (int i = 0; i < MAX_FINGERS; ++i)
		{
			TapData data = taps[i];
			
			if (data != null)
			{
				data.total_delta += data.frame_delta;

				switch (data.state)
				{
					case State.started:
					frame_events.Add(new InputEvent(InputEventID.tap_start, data));
					history_process_quicktap(data);
					break;
					
					case State.held:
					// With min_swipe_radius 12, an accumulated delta of (10, 8) has a squared
					// length of 164, which is more than 144. So a swipe_pulse fires and
					// accumulation restarts from zero. A hold event is added on every held frame,
					// pulse or not.
					if (data.total_delta.sqrMagnitude > min_swipe_radius * min_swipe_radius)
					{
						data.swipe_delta = data.total_delta;
						data.total_delta = Vector2.zero;
						frame_events.Add(new InputEvent(InputEventID.swipe_pulse, data));
					}
					frame_events.Add(new InputEvent(InputEventID.hold, data));					
					break;
					
					case State.raised:
					// Only movement since the last swipe_pulse counts here, because each pulse
					// resets total_delta.
					if (data.total_delta.magnitude > min_swipe_radius)
					{
						frame_events.Add(new InputEvent(InputEventID.swipe_release, data));
					}
					else if (data.total_time <= tap_time_treshold)
					{
						frame_events.Add(new InputEvent(InputEventID.tap_end, data));
						add_tap_to_history(data);
					}
					else
					{
						frame_events.Add(new InputEvent(InputEventID.hold_release, data));
					}
					break;
				}
				
				if (data.state == State.inactive)
				{
					taps[i] = null;
				}
			}
		}
		
		process_tap_history();
	} 
	
	private void process_tap_history()
	{
		for (int i = tap_history.Count - 1; i >= 0; --i)
		{
			tap_history[i].time_since += Time.deltaTime;
			if (tap_history[i].time_since > 2f)
			{
				tap_history.RemoveAt(i);
			}
		}
	}
	
	private void add_tap_to_history(TapData tap)
	{
		tap_history.Add(new TapHistoryItem(tap.position));
		
		if (tap_history.Count > 1)
		{
			TapHistoryItem prev_tap_item = tap_history[tap_history.Count-2];
			
			// A new tap makes a doubletap when the previous tap is at most doubletap_time_treshold
			// old and within doubletap_max_radius. With the defaults, a tap 0.1 s after and 5
			// pixels from the last one qualifies.
			if (prev_tap_item.time_since <= doubletap_time_treshold)
			{
				float distance_squared = (prev_tap_item.where - tap.position).sqrMagnitude;
				if (distance_squared <= doubletap_max_radius * doubletap_max_radius)
				{
					frame_events.Add(new InputEvent(InputEventID.doubletap, tap));
					tap.total_time = 99f; //ought to solve some stuff
				}
			}
		}
	}
	
	private void history_process_quicktap(TapData tap)
	{
	}
	
	public static void flush_state()
	{
		tap_history.Clear();
		frame_events.Clear();
	}
}

public class TapData
{
	public int finger_id;
	public Vector2 position;
	public Vector2 frame_delta;
	public Vector2 total_delta;
	public Vector2 swipe_delta;
	public float total_time;
	
	internal TapProcessor.State state;
	
	public TapData(int id)
	{
		this.finger_id = id;
	}
}

public struct InputEvent
{
	public InputEventID event_id;
	/// <summary>
	/// Refers to the shared TapData object, so later changes to that finger's data show through
	/// events already handed out.
	/// </summary>
	public TapData related_data;
	
	public InputEvent(InputEventID id, TapData data)
	{
		this.event_id = id;
		this.related_data = data;
	}
}
