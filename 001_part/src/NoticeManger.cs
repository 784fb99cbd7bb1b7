/*
 * Lazy singleton holding a list of notice strings; NetOffLineMessage empties it, so a new session
 * starts with no queued notices.
 */
using System.Collections.Generic;

//公告和跑马灯的消息队列
public class NoticeManger
{
	private static NoticeManger instance = null;
	public static NoticeManger Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new NoticeManger();
			}
			return instance;
		}
	}

	private List<string> noticeList = new List<string>();

	public void NetOffLineMessage()
	{
		noticeList.Clear();
	}
}
