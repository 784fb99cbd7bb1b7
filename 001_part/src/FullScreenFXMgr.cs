/*
 * Turns off every FullScreenEffects component on this object and its active children.
 */
using UnityEngine;

public class FullScreenFXMgr : MonoBehaviour
{
	public void FadeFullscreenEffectsOut()
	{
		foreach(FullScreenEffects effect in GetComponentsInChildren<FullScreenEffects>())
		{
			effect.enabled = false;
		}
	}
}
