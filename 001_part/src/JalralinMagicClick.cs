/*
 * Remembers a caster and a target through LinkFor; ClikTarget passes both to the battle's magic
 * controller, so LinkFor must run first.
 */
using UnityEngine;

//主动技能目标标记, 点击时对目标释放
public class JalralinMagicClick : MonoBehaviour
{
	protected JalralinBtLogicCharactor sponsor;
	protected MonoBehaviour target;

	public void LinkFor(JalralinBtLogicCharactor hero, MonoBehaviour tg)
	{
		sponsor = hero;
		target = tg;
	}

	public void ClikTarget()
	{
		JalralinBattleCtrl.shared._magicCtrl.DoOpMagicForTarget(sponsor, target);
	}
}
