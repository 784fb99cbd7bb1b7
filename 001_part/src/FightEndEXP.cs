/*
 * Animates the battle-result experience display with DOTween: the label counts from fromExp up to
 * exp, and the bar moves from its current fill to progress toward the next level.
 */
using UnityEngine;
using DG.Tweening;

//结算界面的经验条: 数字从0涨到获得的经验, 经验条涨到当前等级的进度
public class FightEndEXP : MonoBehaviour
{
	public UILabel expLabel;
	public UISprite expBar;
	public float time = 1f;

	public void StartUpdate(int exp, int fromExp)
	{
		if (expLabel == null)
		{
			expLabel = transform.Find("Label").GetComponent<UILabel>();
			expBar = transform.Find("Bar").GetComponent<UISprite>();
		}
		int need = PlayerData.Mananger().GetObj(JalralinAccount.Manager().Level + 1).Exp;
		// Progress is current experience over the next level's requirement, so 300 of 1200 gives
		// 0.25; a requirement of 0 or less fills the bar.
		float to = need > 0 ? JalralinAccount.Manager().MyInfo.Exp * 1f / need : 1f;
		DOVirtual.Float(fromExp, exp, time, (v) => { expLabel.text = "+" + (int)v; });
		DOVirtual.Float(expBar.fillAmount, to, time, (v) => { expBar.fillAmount = v; });
	}
}
