/*
 * Stores callbacks tagged with an event type; each pointer-down or pointer-enter event runs every
 * callback of that type, in the order they were added.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public enum P_EventType
{
	OnDown,
	OnEnter
}

/// <summary>
/// A pointer area: callbacks added with an argument run on pointer down or pointer enter.
/// </summary>
public class P_EventArea : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler
{
	private List<KeyValuePair<P_EventType, System.Action>> handlers = new List<KeyValuePair<P_EventType, System.Action>>();

	public void Add<T>(System.Action<T> callback, T arg, P_EventType type)
	{
		// The lambda captures arg, so each raise passes the value given at Add.
		handlers.Add(new KeyValuePair<P_EventType, System.Action>(type, () => callback(arg)));
	}

	void Raise(P_EventType type)
	{
		// Iterating a copy lets a handler add callbacks mid-raise; those run from the next event.
		foreach (KeyValuePair<P_EventType, System.Action> handler in handlers.ToArray())
		{
			if (handler.Key == type)
			{
				handler.Value();
			}
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		Raise(P_EventType.OnDown);
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		Raise(P_EventType.OnEnter);
	}
}
