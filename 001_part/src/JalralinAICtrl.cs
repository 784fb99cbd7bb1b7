/*
 * Runs the AI side of a battle one step per frame, and does nothing until Init supplies the battle
 * controller. Update acts only when IsAITurn passes. On the first such frame of a new
 * turn-and-camp mark, it resets the logic node and starts thinking, and moves stays null until
 * OnThinkFinish fills it. Later frames each take and perform one move. When the queue is empty, it
 * fires ready ultimates and ends the turn. Because IsAITurn waits for animations, each move
 * finishes playing before the next begins.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// AI驱动: 右边阵营(rightSwitch)和自动战斗的己方(leftSwitch)在操作阶段由JalralinAILogicNode算出移动,
/// 依次执行, 再释放满能量的立即大招, 然后结束回合
/// </summary>
public class JalralinAICtrl : MonoBehaviour
{
	public static JalralinAICtrl shared = null;
	public bool rightSwitch = true;
	public bool leftSwitch = false;
	protected JalralinBattleCtrl ctrl;
	protected JalralinAILogicNode logic;
	//已经思考过的回合(回合*2+阵营)
	protected int thinkMark = -1;
	//思考结果, 为null时在思考
	protected List<JalralinAILogicNode.AIMoveNode> moves;

	void Awake()
	{
		shared = this;
	}

	void OnDestroy()
	{
		// Clears the static only while it still points here, so an instance that set itself in a
		// later Awake is kept.
		if (shared == this)
		{
			shared = null;
		}
	}

	public void Init(JalralinBattleCtrl battle)
	{
		ctrl = battle;
		logic = new JalralinAILogicNode();
	}

	public void OnRelease()
	{
		// With both switches off, IsAITurn is false for either camp.
		rightSwitch = false;
		leftSwitch = false;
		moves = null;
	}

	protected bool IsAITurn()
	{
		if (ctrl.state != BtState.Operating || !ctrl.allowInput || ctrl.HeroAnimPlaying != 0 || JalralinBtLogicCharactor.animTimer != 0)
		{
			return false;
		}
		// This parses as camp 1 ? rightSwitch : (leftSwitch && player check), so the player-side
		// check applies only to camp 0.
		return ctrl.CurCampIdx == 1 ? rightSwitch : leftSwitch && ctrl.CurPlayerIdx == ctrl.SelfPlayerSide;
	}

	void Update()
	{
		if (ctrl == null || !IsAITurn())
		{
			return;
		}
		// Turn 3 gives 7 for camp 1 and 6 for camp 0, so each camp's turn is planned once.
		int mark = ctrl.TurnNum * 2 + ctrl.CurCampIdx;
		if (thinkMark != mark)
		{
			thinkMark = mark;
			moves = null;
			logic.Init();
			logic.Start(0, ctrl.CurCampIdx, OnThinkFinish);
			return;
		}
		if (moves == null)
		{
			return;
		}
		if (moves.Count > 0)
		{
			JalralinAILogicNode.AIMoveNode m = moves[0];
			moves.RemoveAt(0);
			// A move whose hero died or can no longer move is dropped, and it still uses up its
			// frame.
			if (m.hero != null && m.hero.life > 0 && m.hero.CanMoveState())
			{
				// The tile index is x + y * nodesXCount.
				ctrl.MoveHeroTo(m.hero, ctrl.mapCtrl[m.pos.x + m.pos.y * ctrl.mapCtrl.nodesXCount]);
			}
			return;
		}
		// If NextTurn leaves the same mark active, later frames stay idle because moves is null
		// and the mark already matches.
		moves = null;
		// ToArray gives a snapshot of the list at index 2 when CurCampIdx is 0, otherwise index 1.
		foreach (JalralinBtLogicCharactor h in ctrl.units[ctrl.CurCampIdx == 0 ? 2 : 1].ToArray())
		{
			// Only ultimates without exSk are fired, and only in the normal state with
			// canPlayExSkill; targeted ones are left alone.
			if (h.btNode.HasMagicSk() && !h.btNode.HasOpMagicSk() && h.btNode.canPlayExSkill && h.btNode.GetCurMagicState() == tMagicActState.kOrg)
			{
				ctrl._magicCtrl.ActiveMagicSkill(h);
			}
		}
		ctrl.NextTurn();
	}

	void OnThinkFinish(List<JalralinAILogicNode.AIMoveNode> result)
	{
		// Copying keeps the logic node's own list untouched while moves are removed from this one.
		moves = new List<JalralinAILogicNode.AIMoveNode>(result);
	}
}
