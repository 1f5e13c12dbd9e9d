using System;
using System.Collections.Generic;

/// <summary>
/// Static event hub; each event type has its own listener list, indexed by the enum value.
/// </summary>
public class EventManager
{
	//--- Types ---
	
	/// An Event Type must be passed to the system when registering or unregistering, and every Post
	/// Since this is not an actually part of any other MonoBehaviour I have to eliminate the built-in NONE, hence the array size
	public enum EType
	{
		/// <summary>
		/// NONE is -1 so the first real event is 0 and COUNT equals the number of real events,
		/// sizing the arrays.
		/// </summary>
		NONE = -1,
		
		// Events go here
		LEVEL_STARTED,
		LEVEL_ENDED,
		HEAD_DROPPED,
		HEAD_KICKED,
		PAUSE_TOGGLED,
		POWER_PICKED_UP,
		POWER_USED,
		ENEMY_KILLED,
		SCORE_SCREEN_APPEAR,
		SCORE_SCREEN_CLOSED,
		WEAPON_UNLOCKED,
		WEAPON_UPGRADED,
		WEAPON_MAXED,
		POWER_UNLOCKED,
		ENEMY_ATTACHED_TO_PLAYER,
		KICK_USED,
		ENEMY_SPAWNED,
		BUFFALO_STUNNED,
		POWER_SLOTS_FULL,
		WEAPON_RELOAD,
		WEAPON_EMPTY,
		WEAPON_OVERHEAT,
		WEAPON_SWIPE_DISPLAYED,
		WEAPON_SWITCHED,


		/// <summary>
		/// Must stay last; new events go above it or they get no listener list.
		/// </summary>
		COUNT
	}
	
	private class EventListener
	{
		public enum State
		{LIVE,DEAD};
		public IEventListener listener;
		public State state;
	}
	
	//--- Static ---
	
	private static bool init = false;
	private static bool someoneUnregistered = false;
	
	/// <summary>
	/// The lists are only created in Init, which every public method calls first.
	/// </summary>
	private static List< EventListener >[] listeners = new List< EventListener >[ (int)EType.COUNT ];
	
	/// Automatically called once on any post/register/deregister call
	public static void Init()
	{
		if (!init)
		{
			init = true;
			someoneUnregistered = false;
			for(int i = 0; i < (int)EType.COUNT; ++i)
			{
				listeners[ i ] = new List< EventListener >();
			}
		}
	}
	
	public static void RegisterListener( IEventListener listener, EType eventType )
	{
		Init();
		List< EventListener > eventListeners = listeners[ (int)eventType ];
		foreach(EventListener eventListener in eventListeners)
		{
			// Duplicate registration of a live listener is ignored, so one listener gets one call
			// per post.
			if (eventListener.listener==listener && eventListener.state == EventListener.State.LIVE)
			{
				// This same listener is already on the same list
				return;
			}
		}
		
		EventListener newListenerEntry = new EventListener();
		newListenerEntry.state = EventListener.State.LIVE;
		newListenerEntry.listener = listener;
		eventListeners.Add( newListenerEntry );
	}
	
	/// This isn't optimized, so don't use it in loops
	public static void UnRegisterListener( IEventListener listener, EType eventType )
	{
		Init();
		List< EventListener > eventListeners = listeners[ (int)eventType ];
		foreach(EventListener eventListener in eventListeners)
		{
			if (eventListener.listener==listener)
			{
				// Entries are only marked dead here and removed on the next post, so unregistering
				// during a post does not change the list being iterated.
				eventListener.state = EventListener.State.DEAD;
				eventListener.listener = null;
				// Signal to cleanup the list at any post
				someoneUnregistered = true;
			}
		}
	}
	
	/// Triggers all the listeners for this event type
	/// Each listener receives the event type and the optional argument
	public static void PostEvent( EType eventType, System.Object argument = null)
	{
		Init();
		
		// Clean up dead subscriptions 
		if (someoneUnregistered)
		{
			// Only when someone has unregistered, but we don't need this to be a thread-safe operation, the worst consequence 
			// is that a list is cleaned up before was really needed
			someoneUnregistered = false;
			// Cleanup walks every event type, not just the one being posted.
			for(int i = 0; i < (int)EType.COUNT; ++i)
			{
				List< EventListener > eventListeners = listeners[ i ];
				// Reversed, otherwise you couldn't delete
				for(int index=eventListeners.Count-1;index>=0;--index)
				{
					if (eventListeners[index].state == EventListener.State.DEAD)
					{
						eventListeners.RemoveAt(index);
					}
				}
			}
		}
		
		// A copy: a listener that registers, or unregisters and posts, during this post does not
		// change the list walked here.
		IList< EventListener > eventListenersToNotify = new List< EventListener >( listeners[ (int)eventType ] );

        foreach (EventListener eventListener in eventListenersToNotify)
        {
            // A listener unregistered earlier in this same post is skipped.
            if (eventListener.state == EventListener.State.LIVE)
            {
                eventListener.listener.EventTriggered(eventType, argument);
            }
        }
    }
}
