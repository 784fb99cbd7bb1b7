/*
 * Passes a click on the smith to an optional callback, and sets animator bools named after
 * AnimStatus values such as toBeat.
 */
using UnityEngine;

//铁匠铺场景中的铁匠: 动画和点击
public class SmithManaged : MonoBehaviour
{
	public enum AnimStatus
	{
		toBeat,
	}

	public delegate void OnClickDelegate(GameObject obj);
	public OnClickDelegate _onClick;

	public Animator _anim;

	public void SetBool(AnimStatus status, bool value)
	{
		_anim.SetBool(status.ToString(), value);
	}

	void OnClick()
	{
		if (_onClick != null)
		{
			_onClick(gameObject);
		}
	}
}
