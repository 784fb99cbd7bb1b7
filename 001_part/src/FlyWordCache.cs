using System.Collections.Generic;
using UnityEngine;

//the floating tips on screen, removed at once when the game comes back to the foreground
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
			if (flyWord != null)
			{
				Object.Destroy(flyWord);
			}
		}
		_flyWords.Clear();
	}
}
