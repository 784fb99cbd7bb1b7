/*
 * Hides everything a camera draws by zeroing its culling mask after the frame ends, and remembers
 * the old mask so CloseDim can restore it. Only one camera is dimmed at a time, because each call
 * restores the previous one first. ShowDimByCamera must run as a coroutine.
 */
using System.Collections;
using UnityEngine;

public class DimAnimation
{
	private static DimAnimation instance = null;
	public static DimAnimation Manager()
	{
		if(instance == null)
		{
			instance = new DimAnimation();
		}
		return instance;
	}

	Camera dimCamera;
	int dimMask;

	public IEnumerator ShowDimByCamera(GameObject cameraObj)
	{
		yield return new WaitForEndOfFrame();
		CloseDim();
		Camera camera = cameraObj != null ? cameraObj.GetComponent<Camera>() : null;
		if(camera != null)
		{
			dimCamera = camera;
			dimMask = camera.cullingMask;
			camera.cullingMask = 0;
		}
	}

	public void CloseDim()
	{
		if(dimCamera != null)
		{
			dimCamera.cullingMask = dimMask;
		}
		dimCamera = null;
	}
}
