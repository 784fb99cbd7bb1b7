/*
 * Routes each game-server response to the handler of the request waiting for it, and keeps pushed
 * events that arrive while no handler takes them. Handlers queue per operation code in
 * registration order. sendEvent calls the oldest without removing it, so the caller must follow
 * with unregisterEvent. Saved events are read and removed from the front, oldest first.
 */
using System.Collections.Generic;
using TEProtocol;

//把游戏服务器的每个应答交给其请求的处理函数, 并保留
//无人接收时到达的推送事件
public class TEServerEvent
{
	public delegate void ServerEventDelegate(TEOperationCode code, TEResponse response);

	static TEServerEvent s_Singleton = null;

	//仍在等待应答的请求的处理函数, 按操作码, 依发送顺序
	//(同一操作码的应答按此顺序返回)
	Dictionary<TEOperationCode, List<ServerEventDelegate>> _eventList = new Dictionary<TEOperationCode, List<ServerEventDelegate>>();
	/// <summary>
	/// Kept pushed events, oldest first. getFirstServerEvent only peeks; removeFirstServerEvent
	/// drops it.
	/// </summary>
	List<TEEventResponse> _serverEventList = new List<TEEventResponse>();

	public static TEServerEvent singleton()
	{
		if (s_Singleton == null)
		{
			s_Singleton = new TEServerEvent();
		}
		return s_Singleton;
	}

	public void registerEvent(TEOperationCode code, ServerEventDelegate del)
	{
		List<ServerEventDelegate> list;
		if (!_eventList.TryGetValue(code, out list))
		{
			list = new List<ServerEventDelegate>();
			// A list stays in the map after it empties and is reused by later registrations.
			_eventList.Add(code, list);
		}
		list.Add(del);
	}

	//调用该操作码最早请求的处理函数; 没有时为false
	public bool sendEvent(TEOperationCode code, TEResponse response)
	{
		List<ServerEventDelegate> list;
		if (!_eventList.TryGetValue(code, out list) || list.Count == 0)
		{
			return false;
		}
		// The handler stays queued, so a second response with this code before unregisterEvent
		// reaches the same handler again.
		list[0](code, response);
		return true;
	}

	//该操作码最早的请求已应答
	public void unregisterEvent(TEOperationCode code)
	{
		List<ServerEventDelegate> list;
		if (_eventList.TryGetValue(code, out list) && list.Count > 0)
		{
			list.RemoveAt(0);
		}
	}

	public void saveServerEvent(TEEventResponse ev)
	{
		_serverEventList.Add(ev);
	}

	public TEEventResponse getFirstServerEvent()
	{
		return _serverEventList.Count > 0 ? _serverEventList[0] : null;
	}

	public void removeFirstServerEvent()
	{
		if (_serverEventList.Count > 0)
		{
			_serverEventList.RemoveAt(0);
		}
	}

	//丢弃所有等待中请求的处理函数; byMsg时也丢弃保留的事件
	public void removeAllServerEvent(bool byMsg)
	{
		_eventList.Clear();
		if (byMsg)
		{
			// Without byMsg, kept events survive the clear and can still be read.
			_serverEventList.Clear();
		}
	}
}
