/*
 * Keeps the shared atlas on a lazily created root object.
 */
using UnityEngine;

//游戏根节点: 公用的图集
public class TkGameRoot : MonoBehaviour
{
	private static TkGameRoot shared = null;

	public static TkGameRoot Shared
	{
		get
		{
			if (shared == null)
			{
				// AddComponent runs Awake at once, which sets shared before it is returned.
				new GameObject("TkGameRoot").AddComponent<TkGameRoot>();
			}
			return shared;
		}
	}

	public UIAtlas publicAtlas;

	void Awake()
	{
		shared = this;
	}
}
