/*
 * Adds a listener for one event type to an EventTrigger by wrapping the Action in a new entry;
 * each call appends its own entry, even for a type already present.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SolmeLin
{
	public static class EventTriggerExtensions
	{
		public static void AddEventTriggerListener(this EventTrigger trigger, EventTriggerType eventType, Action<BaseEventData> callback)
		{
			EventTrigger.Entry eventEntry = new EventTrigger.Entry();
			eventEntry.eventID = eventType;
			eventEntry.callback = new EventTrigger.TriggerEvent();
			eventEntry.callback.AddListener(new UnityEngine.Events.UnityAction<BaseEventData>(callback.Invoke));
			trigger.triggers.Add(eventEntry);
		}
	}
}
