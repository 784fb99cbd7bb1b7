//玩家升级提示: 战斗中不弹出, 留到下次调用ShowUpUI时显示
public class UpLevelInfo
{
	private static UpLevelInfo instance = null;
	/// <summary>
	/// Created on first call and then kept for the rest of the process.
	/// </summary>
	public static UpLevelInfo Manager()
	{
		if (instance == null)
		{
			instance = new UpLevelInfo();
		}
		return instance;
	}

	//有还没显示的升级提示
	public bool IsUpNotShow = false;

	public void ShowUpUI()
	{
		// Returns without clearing the flag while there is no scene manager or the scene is in
		// Fight, so the notice waits. Otherwise the flag is cleared and the current level is shown
		// once.
		if (!IsUpNotShow || TESceneMagBase.GetManager() == null || TESceneMagBase.GetManager().state == TESceneMagBase.SceneState.Fight)
		{
			return;
		}
		IsUpNotShow = false;
		TEPublicFunc.AddFlySpriteAndLabel(string.Format(TELocalization.Localize("UIPublic", "UpLevel"), JalralinAccount.Manager().Level));
	}
}
