// Stand-in for the Unity engine: event data, EventSystem and EventTrigger (UnityEngine.EventSystems).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	/// <summary>Base of the uGUI components.</summary>
	public class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive()
		{
			return isActiveAndEnabled;
		}
	}

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }
	}

	public class BaseEventData
	{
		/// <summary>
		/// The event system argument is ignored in this stub, while Unity's BaseEventData keeps it.
		/// </summary>
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public enum EventTriggerType
	{
		PointerEnter = 0, PointerDown = 2, PointerUp = 3, PointerClick = 4
	}

	/// <summary>Calls each entry whose eventID matches the pointer event it receives.</summary>
	public class EventTrigger : MonoBehaviour
	{
		[Serializable]
		public class TriggerEvent : UnityEvent<BaseEventData> { }

		[Serializable]
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		public List<Entry> triggers = new List<Entry>();

		private void Execute(EventTriggerType id, BaseEventData eventData)
		{
			foreach (Entry entry in triggers.ToArray())
			{
				if (entry.eventID == id && entry.callback != null)
				{
					entry.callback.Invoke(eventData);
				}
			}
		}

		/// <summary>
		/// Only pointer down and pointer up reach Execute in this stub; Unity's EventTrigger also
		/// forwards enter, click and its other event types to matching entries.
		/// </summary>
		public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
		public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
	}
}
