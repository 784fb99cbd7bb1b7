/*
 * Lazy singleton that opens the guide window on the dialog layer and, once it is open, hands the
 * window's Section component the guide id, step, both cameras, the position, the target object and
 * the callback name. The short overload uses the current scene, no parent camera and a zero
 * position. NewHelpCamera turns easy-touch control back on.
 */
using UnityEngine;
using EldaTix;

//打开新手引导界面(Section)
public class NewHelpGuide
{
	private static NewHelpGuide instance = null;
	public static NewHelpGuide Manager()
	{
		if (instance == null)
		{
			instance = new NewHelpGuide();
		}
		return instance;
	}

	//引导完成时向parentObj发送func
	public void OpenGuidUI(int id, int step, GameObject parentObj, string func = "SectionBack")
	{
		OpenGuidUI(id, step, null, Vector3.zero, parentObj, func, TESceneMagBase.GetManager().GetCurrentScene());
	}

	public void OpenGuidUI(int id, int step, Camera parentCamera, Vector3 parentPos, GameObject parentObj, string func, TEScene scene)
	{
		TEWindowManager.OpenWindow(scene, "Guide/ui", TEWindow.WindowLayer.Dialog, delegate(TEWindow win)
		{
			Camera myCamera = win.transform.Find("Camera").GetComponent<Camera>();
			// The guide's own camera is the child named "Camera" of the opened window.
			win.GetComponentInChildren<Section>().SetParam(id, step, parentCamera, myCamera, parentPos, parentObj, func);
		}, WindowModel.Guide_UI);
	}

	//主城镜头上的引导结束, 把镜头操作还给玩家
	public void NewHelpCamera(GuideStaticData data)
	{
		TESceneMagBase.GetManager().ChangeEasyTouch(true);
	}
}
