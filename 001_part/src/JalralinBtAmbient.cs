/*
 * Runs special battle modes by spawning monsters from a MonsterIdInfo list onto side 1 of the
 * battle controller. Init and the battle-start callback may come in either order; isStarted makes
 * the first spawn happen in whichever comes second. Spawning is asynchronous: spawning counts
 * characters still loading, and while it is above zero a new turn waits in AmbientCheck until
 * OnSpawned calls EnterOperating.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 战斗氛围(特殊玩法): kTdMod 怪物按回合(Round)进场, kCloneMod 分身被全部击杀后重新生成(CloneFBCLoop为次数),
/// kDemoMod 演示战斗(英雄不会死亡)
/// </summary>
public class JalralinBtAmbient : MonoBehaviour
{
	public enum AmbientType
	{
		kNone,
		kTdMod,
		kCloneMod,
		kDemoMod,
	}

	public AmbientType _type = AmbientType.kNone;
	public int CloneFBCLoop = 0;
	protected JalralinBattleCtrl ctrl;
	protected List<MonsterIdInfo> monsters;
	//正在生成的怪物数
	protected int spawning = 0;
	//已生成的最大回合
	protected int spawnedRound = 0;
	protected bool enterOpAfterSpawn = false;
	//资源同步加载时战斗会在Init之前开始
	protected bool isStarted = false;

	public void Init(JalralinBattleCtrl battle, AmbientType type, List<MonsterIdInfo> list)
	{
		ctrl = battle;
		_type = type;
		monsters = list;
		if (isStarted)
		{
			OnFirstOpBattleStartDelegate();
		}
	}

	public void OnFirstOpBattleStartDelegate()
	{
		isStarted = true;
		if (ctrl == null)
		{
			return;
		}
		if (_type == AmbientType.kTdMod)
		{
			Spawn(1);
		}
		else if (_type == AmbientType.kCloneMod)
		{
			Spawn(-1);
		}
	}

	//回合的buffer结算后: 塔防放入下一回合的怪, 全部进场后进入操作阶段
	public void OnTriggerEachTurnAmbientDelegate(bool isFirst)
	{
		if (_type == AmbientType.kTdMod)
		{
			// With side 1 empty this jumps to the next round that has monsters, otherwise it asks
			// for the round after this turn. E.g. TurnNum 2, rounds {1,3,6}, spawnedRound 3: an
			// empty field gives NextRound 6.
			Spawn(ctrl.units[1].Count == 0 ? NextRound() : ctrl.TurnNum + 1);
		}
		if (spawning > 0)
		{
			ctrl.state = BtState.AmbientCheck;
			enterOpAfterSpawn = true;
		}
		else
		{
			ctrl.EnterOperating();
		}
	}

	//每个英雄行动完: 分身全部被击杀时重新生成
	public void HeroAnimPlayingZero()
	{
		// A respawn only starts when heroes are alive and no earlier wave is still loading, so one
		// cleared wave adds one to CloneFBCLoop.
		if (_type == AmbientType.kCloneMod && ctrl.units[1].Count == 0 && ctrl.units[0].Count > 0 && spawning == 0)
		{
			CloneFBCLoop++;
			Spawn(-1);
		}
	}

	//还有怪物会进场时阻止战斗结束
	public bool OnBattleFinishTriggerDelegate(BtEndType flag)
	{
		if (ctrl.units[0].Count == 0)
		{
			return false;
		}
		// Clone mode keeps the battle going as long as heroes live, respawning if the field is
		// clear; tower defence keeps it going only while a later round exists.
		if (_type == AmbientType.kCloneMod)
		{
			HeroAnimPlayingZero();
		}
		else if (_type != AmbientType.kTdMod || NextRound() < 0)
		{
			return false;
		}
		if (ctrl.state == BtState.BufferCheck)
		{
			OnTriggerEachTurnAmbientDelegate(false);
		}
		return true;
	}

	protected int NextRound()
	{
		int ret = -1;
		if (monsters != null)
		{
			foreach (MonsterIdInfo m in monsters)
			{
				// Picks the smallest round later than both the current turn and the last spawned
				// round, or -1 if there is none.
				if (m.Round > Mathf.Max(ctrl.TurnNum, spawnedRound) && (ret < 0 || m.Round < ret))
				{
					ret = m.Round;
				}
			}
		}
		return ret;
	}

	//生成第round回合进场的怪, -1为全部
	protected void Spawn(int round)
	{
		if (monsters == null)
		{
			return;
		}
		if (round >= 0)
		{
			// Each numbered round spawns at most once; round -1 skips this check and spawns the
			// whole list again, which clone mode relies on.
			if (round <= spawnedRound)
			{
				return;
			}
			spawnedRound = round;
		}
		foreach (MonsterIdInfo m in monsters)
		{
			if (round >= 0 && m.Round != round)
			{
				continue;
			}
			RoleInitNode node = BattleData.GenBattleHeroByID(m.MonsterId, 1);
			node.TDMoveDistance = m.MoveDistance;
			spawning++;
			// MonsterPos is split by 5 into a quotient and a remainder, e.g. 7 gives 1 and 2.
			ctrl.AsyncMakeCharacter(OnSpawned, node, node.name, m.MonsterPos / 5, m.MonsterPos % 5, 1);
		}
	}

	void OnSpawned()
	{
		spawning--;
		if (spawning == 0 && enterOpAfterSpawn)
		{
			enterOpAfterSpawn = false;
			ctrl.EnterOperating();
		}
	}
}
