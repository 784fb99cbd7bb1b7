//世界聊天窗口
public class ChatSysUI : JalralinUICtrl
{
	public static ChatSysUI shared = null;

	public override void Awake()
	{
		base.Awake();
		shared = this;
	}

	public override void OnDestroy()
	{
		// Cleared only if it still refers to this window, so a newer instance stays registered.
		if (shared == this)
		{
			shared = null;
		}
		base.OnDestroy();
	}

	public void BtnClose()
	{
		TEPublicFunc.CloseWindow(gameObject);
	}
}
