/*
 * In-process event bus that keeps handlers per EventId in registration order. sendEvent calls a
 * snapshot of the list, so handlers may register or unregister while an event is being dispatched.
 */
using System.Collections.Generic;

//客户端内部事件的派发
public class ClientEvent
{
	public delegate void EventDelegate(EventId eve, EventBase data);

	private static ClientEvent instance = null;

	private Dictionary<EventId, List<EventDelegate>> events = new Dictionary<EventId, List<EventDelegate>>();

	public static ClientEvent singleton()
	{
		if (instance == null)
		{
			instance = new ClientEvent();
		}
		return instance;
	}

	public void registerEvent(EventId eve, EventDelegate del)
	{
		List<EventDelegate> list;
		if (!events.TryGetValue(eve, out list))
		{
			list = new List<EventDelegate>();
			events.Add(eve, list);
		}
		// Delegate equality compares method and target, so the same handler on the same object is
		// added at most once per id.
		if (!list.Contains(del))
		{
			list.Add(del);
		}
	}

	public void unregisterEvent(EventId eve, EventDelegate del)
	{
		List<EventDelegate> list;
		if (events.TryGetValue(eve, out list))
		{
			// Removing a handler that was never registered does nothing.
			list.Remove(del);
		}
	}

	public void sendEvent(EventId eve, EventBase data)
	{
		List<EventDelegate> list;
		if (!events.TryGetValue(eve, out list))
		{
			return;
		}
		foreach (EventDelegate del in list.ToArray())
		{
			del(eve, data);
		}
	}
}
