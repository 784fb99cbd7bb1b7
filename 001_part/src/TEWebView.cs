/*
 * Stores a URL and a show flag; a URL load shows the view only when forceShow is true.
 */
using UnityEngine;

public class TEWebView : MonoBehaviour
{
	public string url;
	public bool isShow;

	public void ShowWebView(bool show)
	{
		isShow = show;
	}

	public void LoadURLForceShow(string url, bool forceShow)
	{
		this.url = url;
		if(forceShow)
		{
			ShowWebView(true);
		}
	}
}
