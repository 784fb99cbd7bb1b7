/*
 * A dialog window that shows text and reports OK or Cancel to a callback at most once after each
 * SetParam. SynInspector binds the labels and buttons from the hierarchy, and SetParam writes to
 * those fields. Every way out ends in Finish: either button, a background press when allowed, or
 * CloseUI. Finish closes the window before it calls the callback.
 */
using UnityEngine;

//提示框窗口: 显示文字, 点确定或取消后回调
public class TEDialog : JalralinUICtrl
{
	public enum Action
	{
		OK,
		Cancel,
	}

	public delegate void Callback(TEDialog dialog, Action act);

	public const string ViewPath = "DialogBox/ui";

	public UILabel _title;
	public UILabel _text;
	public GameObject _btnOK;
	public GameObject _btnCancel;

	//请求提示框的界面
	public Transform _parent;

	private Callback _callback;
	private bool _closeOnBackground;
	private bool _done;

	public override void SynInspector()
	{
		base.SynInspector();
		Transform root = transform.Find("Camera/Root");
		_title = root.Find("Title").GetComponent<UILabel>();
		_text = root.Find("Text").GetComponent<UILabel>();
		_btnOK = root.Find("BtnOK").gameObject;
		_btnCancel = root.Find("BtnCancel").gameObject;
	}

	public void SetParam(Transform parent, string text, string okText, string cancelText, Callback callback, bool autoClose, bool hideOk, bool hideCancel)
	{
		_parent = parent;
		_callback = callback;
		_closeOnBackground = autoClose;
		// Resetting _done lets a reused dialog report again.
		_done = false;
		_text.text = text;
		SetButton(_btnOK, okText, !hideOk);
		SetButton(_btnCancel, cancelText, !hideCancel);
	}

	private void SetButton(GameObject btn, string label, bool show)
	{
		btn.SetActive(show);
		// An empty label keeps the button's existing text.
		if (!string.IsNullOrEmpty(label))
		{
			TEPublicFunc.FillLabel(btn.transform, "Label", label);
		}
	}

	public void BtnOK()
	{
		Finish(Action.OK);
	}

	public void BtnCancel()
	{
		Finish(Action.Cancel);
	}

	public override void OnPressBackGround()
	{
		if (_closeOnBackground)
		{
			Finish(Action.Cancel);
		}
	}

	public override void CloseUI()
	{
		Finish(Action.Cancel);
	}

	private void Finish(Action act)
	{
		// A second call, for example CloseUI after a button press, does nothing.
		if (_done)
		{
			return;
		}
		_done = true;
		TEPublicFunc.CloseWindow(gameObject);
		if (_callback != null)
		{
			_callback(this, act);
		}
	}
}
