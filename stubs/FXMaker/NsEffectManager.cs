// Stands in for FXMaker's NsEffectManager.
using UnityEngine;

public class NsEffectManager
{
	public static GameObject CreateReplayEffect(GameObject tarPrefab)
	{
		if (tarPrefab == null) return null;
		GameObject instanceObj = (GameObject)Object.Instantiate(tarPrefab);
		instanceObj.SetActive(false);
		return instanceObj;
	}
}
