using System.Collections.Generic;
using TEProtocol;

//hands each answer of the game server to the handler of its request, and keeps the pushed events
//that arrive while nobody collects them
public class TEServerEvent
{
	public delegate void ServerEventDelegate(TEOperationCode code, TEResponse response);

	static TEServerEvent s_Singleton = null;

	//the handlers of the requests still waiting for an answer, per operation code in sending order
	//(the answers of one code come back in that order)
	Dictionary<TEOperationCode, List<ServerEventDelegate>> _eventList = new Dictionary<TEOperationCode, List<ServerEventDelegate>>();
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
			_eventList.Add(code, list);
		}
		list.Add(del);
	}

	//calls the handler of the oldest request with this code; false when there is none
	public bool sendEvent(TEOperationCode code, TEResponse response)
	{
		List<ServerEventDelegate> list;
		if (!_eventList.TryGetValue(code, out list) || list.Count == 0)
		{
			return false;
		}
		list[0](code, response);
		return true;
	}

	//the oldest request with this code is answered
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

	//drops the handlers of all waiting requests; byMsg also drops the kept events
	public void removeAllServerEvent(bool byMsg)
	{
		_eventList.Clear();
		if (byMsg)
		{
			_serverEventList.Clear();
		}
	}
}
