/*
 * Adds a guide hook: GuideForgeFinish opens guide 9 at step 5 only while that guide is unfinished
 * and this window is active.
 */
using UnityEngine;

//装备描述界面(DescEQ/ui): 物品说明之外有铁匠铺的引导
public class DescUI : DescInfoUI
{
	//铁匠铺引导: 打造完成后在装备描述上继续第5步
	public void GuideForgeFinish()
	{
		if (!TEGuideManager.Manager().StepFinish(9) && gameObject.activeSelf)
		{
			NewHelpGuide.Manager().OpenGuidUI(9, 5, gameObject);
		}
	}
}
