// Stands in for Thinksquirrel CameraShake: shakes its transform's local position and rotation over the frame loop.
using System;
using System.Collections;
using UnityEngine;

namespace Thinksquirrel.Utilities
{
	public class CameraShake : MonoBehaviour
	{
		public enum ShakeType { CameraMatrix }

		public ShakeType shakeType = ShakeType.CameraMatrix;

		/// <summary>
		/// This stub ignores shakeType and always moves the local transform, unlike the library,
		/// whose CameraMatrix mode shakes the camera matrix.
		/// </summary>
		public void Shake(ShakeType shakeType, int numberOfShakes, Vector3 shakeAmount, Vector3 rotationAmount, float distance, float speed, float decay, float uiShakeModifier, bool multiplyByTimeScale, Action callback)
		{
			StartCoroutine(Shaking(numberOfShakes, shakeAmount, rotationAmount, distance, speed, decay, callback));
		}

		IEnumerator Shaking(int numberOfShakes, Vector3 shakeAmount, Vector3 rotationAmount, float distance, float speed, float decay, Action callback)
		{
			Vector3 position = transform.localPosition;
			Quaternion rotation = transform.localRotation;
			float strength = distance;
			for (int i = 0; i < numberOfShakes; i++, strength *= 1f - decay)
			{
				float side = i % 2 == 0 ? 1f : -1f;
				transform.localPosition = position + shakeAmount * strength * side;
				transform.localRotation = rotation * Quaternion.Euler(rotationAmount * strength * side);
				yield return new WaitForSeconds(speed > 0f ? 1f / speed : 0f);
			}
			transform.localPosition = position;
			transform.localRotation = rotation;
			if (callback != null) callback();
		}
	}
}
