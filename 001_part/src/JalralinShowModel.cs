/*
 * Spins its object about Y at _rotaSpeed degrees per second while _isRota is set.
 */
using UnityEngine;

//界面上展示的模型, 可自动旋转
public class JalralinShowModel : MonoBehaviour
{
	public bool _isRota = true;
	public float _rotaSpeed = 20f;

	void Update()
	{
		if (_isRota)
		{
			transform.Rotate(0, _rotaSpeed * Time.deltaTime, 0);
		}
	}
}
