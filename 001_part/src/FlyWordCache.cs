/*
 * Tracks floating word objects so they can all be destroyed at once; each add first prunes entries
 * Unity has already destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

//屏幕上的飘字提示, 游戏回到前台时立即移除
public class FlyWordCache
{
	static FlyWordCache s_Instance = null;
	List<GameObject> _flyWords = new List<GameObject>();

	public static FlyWordCache GetInstance()
	{
		if (s_Instance == null)
		{
			s_Instance = new FlyWordCache();
		}
		return s_Instance;
	}

	public void AddFlyWord(GameObject flyWord)
	{
		_flyWords.RemoveAll(w => w == null);
		_flyWords.Add(flyWord);
	}

	public void RemoveAllFlyWord()
	{
		foreach (GameObject flyWord in _flyWords)
		{
			// Unity's null check skips objects that were already destroyed elsewhere.
			if (flyWord != null)
			{
				Object.Destroy(flyWord);
			}
		}
		_flyWords.Clear();
	}
}
