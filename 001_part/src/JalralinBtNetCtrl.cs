/*
 * Extends the battle controller with networked turn play. Init picks a battle type from the
 * scene's map id; for the online types it subscribes OnNetEvent to the matching network manager
 * and polls NetLogic. Local moves, magic skills, turn ends and chat are encoded as
 * underscore-joined strings that start with a NetFlag value. These are sent through PostToNetJson
 * and, when a writer is set, also appended to _battlingWriter. Incoming messages are queued and
 * replayed one at a time by NetLogic, and only when their turn number matches the current turn.
 * The world boss and union PK types also total per-unit damage and report it.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class JalralinBtNetCtrl : JalralinBattleCtrl
{

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it refers to the live instance only while one
	/// exists.
	/// </summary>
	public static JalralinBtNetCtrl shared = null;

	/* The json writer */
	JsonWriter _battlingWriter = null;
	/// <summary>
	/// InvokeRepeating the NetLogic loop does not touch it; InitNetOnlinePlay writes a "seed"
	/// property into it and then closes the enclosing object.
	/// </summary>
	public JsonWriter initJson{get;set;}

	public bool _enREC = true;

	/// <summary>
	/// Unsubscribes from the same manager Init chose, using the same _battleType test; world boss
	/// never subscribed, so nothing is removed for it.
	/// </summary>
	protected override void OnDestroy()
	{
		shared = null;

		_netMoveBuffer = null;
		
		if (isOnline) 
		{
			if (_battleType == JalralinRootCtrl.BattleType.kJJCPk) 
			{
					BattleMateManger.getInstance().battlingDelegate -= OnNetEvent;
			} 
			else if(_battleType == JalralinRootCtrl.BattleType.kTeamFB)
			{
					TeamBattleManger.getInstance().battlingDelegate -= OnNetEvent;
			}
			else if( _battleType == JalralinRootCtrl.BattleType.kUnionJJCPK )
			{
				FactionPKService.GetManager().battlingDelegate -= this.OnNetEvent;
			}
		}
		
		base.OnDestroy();
	}

	protected override void Awake()
	{
		shared = this;
		
		base.Awake();
	}

	/// <summary>
	/// Maps the scene's map id to a battle type: -6 team dungeon, -2 arena PK, -7 world boss, -11
	/// union PK, and any other id is offline.
	/// </summary>
	public override void Init(List<RoleInitNode> d, int sceneId, BtType type)
	{
		int mapId = TESceneMagBase.GetManager().GetFubenID();
		
		if (mapId == -6) 
		{
			_battleType = JalralinRootCtrl.BattleType.kTeamFB;
		} 
		else if (mapId == -2)
		{
			_battleType = JalralinRootCtrl.BattleType.kJJCPk;
		} 
		else if (mapId == -7) 
		{
			_battleType = JalralinRootCtrl.BattleType.kWorldBoss;
		} 
		else if( mapId  == -11 )
		{
			_battleType = JalralinRootCtrl.BattleType.kUnionJJCPK;
		} 
		else 
		{
			_battleType = JalralinRootCtrl.BattleType.kOffLine;
		}

		if (_battleType != JalralinRootCtrl.BattleType.kOffLine) 
		{
			/* OL */
			isOnline = true;
			
			/* 执行轮询 */
			_netMoveBuffer = new List<string>();
			// Starts polling NetLogic one second after Init at a very short repeat interval;
			// offline battles never start it and keep _netMoveBuffer null.
			InvokeRepeating("NetLogic", 1f, 0.0001f);
		}
	
		// The arena and union types send the Init flag before subscribing, while the team type
		// subscribes first and then requests the fight.
		switch (_battleType) 
		{
		    case JalralinRootCtrl.BattleType.kTeamFB:
			{
				TeamBattleManger.getInstance().battlingDelegate += OnNetEvent;

				UpdateRoomPlayerInfo(true);
				
				TeamBattleManger.getInstance().sendTeamBattleFight();
				Debug.Log("CurPlaySide:" + _selfPlayerSide);
			}break;
			case JalralinRootCtrl.BattleType.kJJCPk:
			{
				string param1 = string.Format("{0}",(byte)NetFlag.Init);
				BattleMateManger.getInstance().sendBattleMateInWait(param1);
					
				BattleMateManger.getInstance().battlingDelegate += OnNetEvent;
			}break;
			case JalralinRootCtrl.BattleType.kWorldBoss:
			{
				_wdBossPkParams = new Dictionary<int, int>();
				_wdBossBePkParams = new Dictionary<int, int>();
				
				// Dictionaries are empty here, so this posts an empty damage string with totals
				// still at zero.
				PostWdBossDataMessage(false);
				
			}break;
			case JalralinRootCtrl.BattleType.kUnionJJCPK:
			{
				string param1 = string.Format("{0}",(byte)NetFlag.Init);
				FactionPKService.GetManager().sendUnionBattleMateInWait(param1);
					
				FactionPKService.GetManager().battlingDelegate += OnNetEvent;	
				
				_wdBossPkParams = new Dictionary<int, int>();
				_wdBossBePkParams = new Dictionary<int, int>();
				
				PostWdBossDataMessage(false);
			}break;
		}

		// The right-side switch is turned off only for the two PK types.
		JalralinAICtrl.shared.rightSwitch = (_battleType != JalralinRootCtrl.BattleType.kJJCPk && _battleType != JalralinRootCtrl.BattleType.kUnionJJCPK);
		
		// Runs after the battle type, the online flag and the subscriptions are set up.
		base.Init(d, sceneId, type);	
	}

	/// <summary>
	/// Rebuilds the player id list in room actor order; _selfPlayerSide is the local user's index
	/// in that list, or -1 if absent.
	/// </summary>
	public void UpdateRoomPlayerInfo(bool upSelfPlayerSide)
	{
		_teamPlayersId = null;
		_teamPlayersId = new List<int>();
		List<TETeamRoomActor> playerInfo = TeamBattleManger.getInstance().TeamRoomInfo.actorList;
		_playerCount = playerInfo.Count;
		for(int i=0;i<playerInfo.Count;i++)
		{
			_teamPlayersId.Add( playerInfo[i].ActorID );
		}

		_selfPlayerSide = _teamPlayersId.IndexOf( JalralinAccount.Manager().UserID );

		// Units in units[2] take the new side only when the argument is false.
		if (!upSelfPlayerSide) 
		{
			foreach (JalralinBtLogicCharactor item in units[2]) 
			{
				item.PlayerSide = _selfPlayerSide;
			}
		}
	}

	protected override void Start()
	{
		base.Start();
	}

	/// <summary>
	/// Heroes of the given side are reassigned and appended to units[2] while staying in units[0];
	/// the skill UI is then rebuilt from units[2].
	/// </summary>
	public void TurnOverHeros(int formPlayerIdx, int toPlayerIdx)
	{
		foreach (JalralinBtLogicCharactor innerCharactor in units[0])
		{
			if(innerCharactor.PlayerSide == formPlayerIdx){
				units[2].Add(innerCharactor);
				innerCharactor.PlayerSide = toPlayerIdx;
				innerCharactor.uiItem.UpdateSprtie();
			}
		}
		UIBattle.shared.CreateSkill(UIClickMaxSk, units[2]);
	}
	
	/// <summary>
	/// The first player takes camp 0 and may act at once, while the other takes camp 1 with input
	/// blocked until turns pass.
	/// </summary>
	public void InitNetOnlinePlay(bool first, int timeSeed, string jsData)
	{
		if (first) 
		{
			_curCampIdx = 0;
		} 
		else 
		{
			_curCampIdx = 1;
		}
		
		_turnRandom = timeSeed;
		allowInput = first;
		allowPlayerCtrl = first;
		
		UIBattle.shared.FirstShow();


		/* 写入初始化种子 */
		if(initJson != null)
		{
			initJson.WritePropertyName("seed");
			initJson.Write(timeSeed);
			
			initJson.WriteObjectEnd();
		}
	}

	public void SetTurnRandom(int timeSeed)
	{
		_turnRandom = timeSeed;
	}
	
	/// <summary>
	/// Turn suffix for outgoing messages, e.g. turn 3 gives "_3"; NetLogic reads it back as the
	/// second field.
	/// </summary>
	private string PubNetParams()
	{
		return "_" + turnNum;
	}
	
	private string PubNetParams(int curTurnNum)
	{
		return "_" + curTurnNum;
	}

	public void Post_ChatShortcut(int shortcutIdx)
	{
		if (!isOnline) {
			return;
		}
		
		// For example, shortcut 2 on turn 3 gives "4_2_3"; chat is handled by OnNetEvent before
		// any turn check.
		string jsonResult = string.Format("{0}_{1}{2}", (int)NetFlag.Chat, shortcutIdx, PubNetParams());
		PostToNetJson(jsonResult);
	}
	
	private void Post_FinishOp()
	{
		if (!isOnline) {
			return;
		}
		
		// For example, ending turn 5 sends "1_5".
		string jsonResult = string.Format("{0}{1}", (byte)NetFlag.OpFinish, PubNetParams(turnNum));
		PostToNetJson(jsonResult);
		
		if (_battlingWriter != null) {
			_battlingWriter.Write(jsonResult);
		}
	}

	private void Post_Move(int cGId, int sX, int sY, int eX, int eY)
	{	
		if (!isOnline) {
			return;
		}
		
		// For example, hero 10 moving from (1,2) to (1,3) on turn 3 gives "2_3_10_1_2_1_3", using
		// the sender's own coordinates.
		string jsonResult = string.Format("{0}{1}_{2}_{3}_{4}_{5}_{6}", ((byte)NetFlag.MoveHero), PubNetParams(), cGId, sX, sY, eX, eY);
		PostToNetJson(jsonResult);
		
		if (_battlingWriter != null) {
			_battlingWriter.Write(jsonResult);
		}
	}

	public override void Post_UseOpMagicSkill(int cGId, int sX, int sY, int eX, int eY)
	{
		// Sends only when online, the local camp is 0 and the current player is the local one.
		if (!isOnline || CurCampIdx != 0 || _selfPlayerSide != _curPlayerIdx) {
			return;
		}
		
		string jsonResult = string.Format("{0}{1}_{2}_{3}_{4}_{5}_{6}", ((byte)NetFlag.OpMagicSkill), PubNetParams(), cGId, sX, sY, eX, eY);
		PostToNetJson(jsonResult);
		
		if (_battlingWriter != null) {
			_battlingWriter.Write(jsonResult);
		}
	}

	/// <summary>
	/// World boss and offline battles match no branch and send nothing.
	/// </summary>
	protected void PostToNetJson(string data)
	{
		if(_battleType == JalralinRootCtrl.BattleType.kTeamFB)
		{
			TeamBattleManger.getInstance().sendTeamBattleAoundFight(data);
		}
		else if( _battleType == JalralinRootCtrl.BattleType.kJJCPk )
		{
			BattleMateManger.getInstance().sendBattleMateChatMessage(data);
		}
		else if( _battleType == JalralinRootCtrl.BattleType.kUnionJJCPK )
		{
			FactionPKService.GetManager().sendUnionBattleChatMessage(data, 0);
		}
	}

	public void GhostChat(int shortcutIdx)
	{
		UIBattle.shared.ShowChat(shortcutIdx);
	}

	/// <summary>
	/// Tiles are indexed as x + y * width, and the hero is taken from the start tile rather than
	/// found by cGId. Calling base.MoveHeroTo skips this class's override, so a replayed move is
	/// not sent back.
	/// </summary>
	public void GhostMoveHero(int cGId, int sX, int sY, int eX, int eY)
	{
		JalralinTileNode node1 = mapCtrl[sX + sY * mapCtrl.nodesXCount];
		JalralinTileNode node2 = mapCtrl[eX + eY * mapCtrl.nodesXCount];
		base.MoveHeroTo(node1.units[0].character, node2);
	}
	
	/// <summary>
	/// An end position of -1 means the skill has no target and is activated on the caster alone.
	/// </summary>
	public void GhostOpMagicDone(int cGId, int sX, int sY, int eX, int eY)
	{
		JalralinDeBuger.Log ("GhostOpMagicDone cGId--" + cGId +"   sX---" + sX+ "   SY---" + sY + "   eX---"+ eX + "   eY---" + eY);
		JalralinBtLogicCharactor currentHero = mapCtrl[sX + sY * mapCtrl.nodesXCount].units[0].character;		
		if (eX != -1 && eY != -1) 
		{
			JalralinBtLogicCharactor otherPlayer = mapCtrl[eX + eY * mapCtrl.nodesXCount].units[0].character;
			_magicCtrl.DoOpMagicForTarget(currentHero, otherPlayer);
		} 
		else 
		{
			_magicCtrl.ActiveMagicSkill(currentHero);
		}
	}
		
	public enum NetFlag : byte
	{
		/* 初始化 */
		Init = 0,
			
		/* 结束回合 */
		OpFinish = 1,
			
		/* 移动英雄 */
		MoveHero = 2,
			
		/* 点击技能图标, 召唤技能 */
		OpMagicSkill = 3,

		Chat = 4,
	}

	/// <summary>
	/// Chat is shown immediately; every other message is queued for NetLogic so it waits for
	/// animations and turn order.
	/// </summary>
	public void OnNetEvent(string jsData)
	{
		string[] jsonMsgParams = jsData.Split('_');
		NetFlag flag = (NetFlag)(byte)int.Parse(jsonMsgParams[0]);
		if (flag == NetFlag.Chat) 
		{
			int shortcutIdx = int.Parse(jsonMsgParams[1]);
			GhostChat(shortcutIdx);
		}
		else
		{
			_netMoveBuffer.Add(jsData);
		}
	}
	
	List<string> _netMoveBuffer;
	/// <summary>
	/// Keeps the parsed head message while its turn has not yet come, so it is not split again on
	/// every poll.
	/// </summary>
	private string[] jsonMsgParams = null;
	/// <summary>
	/// Acts on the head message only in the operating state, with input allowed and no hero action
	/// or animation running; otherwise it waits for a later poll.
	/// </summary>
	private void NetLogic()
	{

			/* 轮询进战斗状态 */


		if (_netMoveBuffer.Count > 0 && 
		    state == BtState.Operating &&
			allowInput &&
			HeroAnimPlaying == 0 /* 等英雄行动结束 */ &&
			JalralinBtLogicCharactor.animTimer == 0 /* 等动画播放结束 */)		
		{			
			string[] jsonMsgParams = null;		
			if (this.jsonMsgParams != null ) {
				jsonMsgParams = this.jsonMsgParams;
			} else {
				jsonMsgParams = _netMoveBuffer[0].Split('_');
			}
			
			NetFlag flag = (NetFlag)(byte)int.Parse(jsonMsgParams[0]);
			int opTrunNumber = int.Parse(jsonMsgParams[1]);/* 按照转合数 */
			
			// A message for another turn stays at the head and blocks the queue until turnNum
			// reaches it.
			if (turnNum == opTrunNumber) 
			{
				switch (flag) 
				{
					case NetFlag.MoveHero: 
					{
					int player1Id = int.Parse(jsonMsgParams[2]);
					// The x coordinate is mirrored across the board: with a width of 8, a sent x
					// of 1 becomes 6. For non-PK types it is mirrored back, so x arrives
					// unchanged.
					int sx = mapCtrl.nodesXCount - 1- int.Parse(jsonMsgParams[3]);
					int sy = int.Parse(jsonMsgParams[4]);
					
					int ex = mapCtrl.nodesXCount - 1 - int.Parse(jsonMsgParams[5]);
					int ey = int.Parse(jsonMsgParams[6]);
					
					if(_battleType != JalralinRootCtrl.BattleType.kJJCPk && _battleType != JalralinRootCtrl.BattleType.kUnionJJCPK )
					{
						sx = mapCtrl.nodesXCount - 1 - sx;
						ex = mapCtrl.nodesXCount - 1 - ex;
					}
					
					
					GhostMoveHero(player1Id, sx, sy, ex, ey);

						break;
					}
					
					case NetFlag.OpMagicSkill: 
					{
					int playerId = int.Parse(jsonMsgParams[2]);
					int sx = mapCtrl.nodesXCount - 1 - int.Parse(jsonMsgParams[3]);
					int sy = int.Parse(jsonMsgParams[4]);
					
					// The target x is mirrored only for PK types and only when it is non-negative,
					// so the -1 no-target marker survives.
					int ex = int.Parse(jsonMsgParams[5]);
					int ey = int.Parse(jsonMsgParams[6]);
					
					if (ex < 0 || ey < 0) 
					{
							
					} 
					else if (_battleType == JalralinRootCtrl.BattleType.kJJCPk || _battleType == JalralinRootCtrl.BattleType.kUnionJJCPK ) 
					{
						ex = mapCtrl.nodesXCount - 1 - ex;
					}

					if(_battleType != JalralinRootCtrl.BattleType.kJJCPk && _battleType != JalralinRootCtrl.BattleType.kUnionJJCPK)
					{
						sx = mapCtrl.nodesXCount - 1 - sx;
					}
					
					GhostOpMagicDone(playerId, sx, sy, ex, ey);

					break;
						
					}

					case NetFlag.OpFinish: 
					{
							// NextTurn posts OpFinish only if the player whose turn ended is the
							// local one.
							NextTurn();
						break;
					}
				}
				
				// Clearing the cache before removing the entry makes the next poll split the new
				// head.
				this.jsonMsgParams = null;
				_netMoveBuffer.RemoveAt(0);
			} 
			else 
			{
				this.jsonMsgParams = jsonMsgParams;
				
			}
		}


	}

	public override void OnUnitEvent(JalralinBtCharactor unit, CtrlEvent eventCode, int exValue)
	{
		base.OnUnitEvent(unit, eventCode, exValue);
	}


	/// <summary>
	/// Damage from the opposite camp is summed per _gmId: hits on camp 1 go into _wdBossPkParams
	/// and hits on camp 0 into _wdBossBePkParams. The value is stored negated, so a beAtkHp of -120
	/// adds 120; TryGetValue leaves temp at 0 for a new id.
	/// </summary>
	public override void BeAttackerHitMessage(HitNode n)
	{
		if( _battleType == JalralinRootCtrl.BattleType.kWorldBoss || _battleType == JalralinRootCtrl.BattleType.kUnionJJCPK )
		{
			JalralinBtLogicCharactor currentHero = n.beAtker.body;
			if( currentHero.CampSide == 1 && n.atker.body.CampSide !=  currentHero.CampSide)
			{
				int temp = 0;
				if( _wdBossPkParams.TryGetValue(currentHero._gmId, out temp))
				{
					
				}
				_wdBossPkParams[currentHero._gmId] = temp + n.beAtkHp * -1;
			}

			if( currentHero.CampSide == 0 && n.atker.body.CampSide !=  currentHero.CampSide)
			{
				int temp = 0;
				if( _wdBossBePkParams.TryGetValue(currentHero._gmId, out temp))
				{
					
				}
				_wdBossBePkParams[currentHero._gmId] = temp + n.beAtkHp * -1;
			}
		}
		
		base.BeAttackerHitMessage(n);
	}

	/// <summary>
	/// For the world boss, data is posted once and the state locked; later calls return early, and
	/// the base finish runs from NextHeroMessage or kWorldBossAroundCalled.
	/// </summary>
	protected override void BeginFinishAction()
	{
		if(_battleType == JalralinRootCtrl.BattleType.kWorldBoss)
		{
			if( state == BtState.LockBattleFinish )
			{
				return;
			}
			
			PostWdBossDataMessage(false);
			state = BtState.LockBattleFinish;
		}
		else if(_battleType == JalralinRootCtrl.BattleType.kUnionJJCPK)
		{
			PostWdBossDataMessage(false);
			base.BeginFinishAction();		
		}
		else
		{
			base.BeginFinishAction();
		}
	}

	/// <summary>
	/// Folds pending entries into the running total and clears them, so each hit counts once while
	/// totals keep growing across calls.
	/// </summary>
	public int GetWbBossDataDamageValue()
	{
		foreach (KeyValuePair<int,int> item in _wdBossPkParams) 
		{
			_worldBossDamgeAllValue += item.Value;
		}
		_wdBossPkParams.Clear();
		return _worldBossDamgeAllValue;
	}


	public int GetWbBeBossDataDamageValue()
	{
		foreach (KeyValuePair<int,int> item in _wdBossBePkParams) 
		{
			_worldBossBeDamgeAllValue += item.Value;
		}
		_wdBossBePkParams.Clear();
		return _worldBossBeDamgeAllValue;
	}


	public Dictionary<int, int> _wdBossPkParams;
	public Dictionary<int, int> _wdBossBePkParams;
	int _worldBossDamgeAllValue =0;
	int _worldBossBeDamgeAllValue=0;

	/// <summary>
	/// Builds "id_value_id_value" with the trailing underscore trimmed; for example {5:120, 7:30}
	/// gives "5_120_7_30" in dictionary order. Both totals absorb the pending entries, but only the
	/// dealt total is reported: as the world boss star value, or with "orderDamage" for union PK.
	/// </summary>
	public void PostWdBossDataMessage(bool isWin)
	{ 
		string dataString = string.Empty;
		foreach (KeyValuePair<int,int> item in _wdBossPkParams) 
		{
			_worldBossDamgeAllValue += item.Value;
			dataString += string.Empty + item.Key + "_" + item.Value + "_";
		}
		_wdBossPkParams.Clear();
		
		foreach (KeyValuePair<int,int> item in _wdBossBePkParams) 
		{
			_worldBossBeDamgeAllValue += item.Value;
		}
		_wdBossBePkParams.Clear();
		int length1 = dataString.Length;
		if(length1>0)
		{
			dataString = dataString.Substring(0, length1-1);
		}
		
		if(_battleType == JalralinRootCtrl.BattleType.kWorldBoss)
		{
			FightManger.getInstance().IsBattleServered = false;
			FightManger.getInstance().FinishMessage.battleMessage = dataString;
			FightManger.getInstance().FinishMessage.isWin = isWin;
			FightManger.getInstance().FinishMessage.star = _worldBossDamgeAllValue;
			FightManger.getInstance().OfflineReSendBattleFinishMessage();
		}
		else if( _battleType == JalralinRootCtrl.BattleType.kUnionJJCPK )
		{
			FactionPKService.GetManager().sendUnionBattleChatMessage("orderDamage", _worldBossDamgeAllValue);	
		}
		
		JalralinDeBuger.Log("PostWdBossDataMessage-------" + dataString);
	}

	/// <summary>
	/// Reads the message in groups of four fields and uses the first two as _gmId and HP for camp 1
	/// units in units[1]. An HP of 0 on a still-living unit plays the failed-attack animation.
	/// </summary>
	public void kWorldBossAroundCalled(string bloodMessage)
	{
		List<string> bloodArray = TEStaticDataManger.getInstance().splitByStr(bloodMessage, "_");
		bool queFaGongJi=false;
		for(int i = 0; i < bloodArray.Count; i += 4)
		{
			int gmId = int.Parse(bloodArray[i]);
			int hpAmt = int.Parse(bloodArray[i+1]);
			foreach(JalralinBtLogicCharactor item in units[1])
			{
				if(item.CampSide == 1 && item._gmId == gmId)
				{
					if(hpAmt == 0 && item.btNode.life > 0)
					{
						item.btNode.life = hpAmt;
						queFaGongJi=true;
						item.SetRoleAnimation(tRoleAnim.kAttack_Failed);
					}
					else
					{
						item.btNode.life = hpAmt;
					}
					item.btNode.body.uiItem.UpdateHpSprite();
				}
			}
		}
		
		// A kill raises HeroAnimPlaying, which also pauses NetLogic; otherwise the base finish
		// starts unless the battle has already ended.
		if(queFaGongJi)
		{
			JalralinDeBuger.Log("其他玩家击杀boss");
			HeroAnimPlaying++;
		}
		else if(state != BtState.BattleEnd)
		{
			base.BeginFinishAction();
		}
	}

	/// <summary>
	/// Once locked by BeginFinishAction, the base finish runs before moving to the next hero.
	/// </summary>
	protected override void NextHeroMessage()
	{
		if( state == BtState.LockBattleFinish )
		{
			base.BeginFinishAction();
		}
		
		base.NextHeroMessage();
	}
		
	/// <summary>
	/// The current player index is captured before base.NextTurn changes it, so the post check sees
	/// who just ended the turn.
	/// </summary>
	public override bool NextTurn()
	{
		int oldPlayerIdx = _curPlayerIdx;
		bool isTurned = base.NextTurn();

		if (isOnline && _curCampIdx == 0 && oldPlayerIdx == _selfPlayerSide && isTurned)
		{
			Post_FinishOp();
		} 
		return isTurned;
	}
	
	/// <summary>
	/// Closes the writer's op array before the base finish is sent.
	/// </summary>
	public override bool SendBattleFinishMessage(BtEndType type)
	{
		if (_battlingWriter != null) {
			_battlingWriter.WriteArrayEnd();
		}
		
		return base.SendBattleFinishMessage(type);
	}

	protected override void BeginBattle()
	{
		base.BeginBattle();
	}

	/// <summary>
	/// The start position is read before the base moves the hero; the move is posted only if it
	/// succeeded and it is the local player's turn in camp 0.
	/// </summary>
	public override bool MoveHeroTo(JalralinBtLogicCharactor hero, JalralinTileNode node)
	{
		UnitPt unitop = hero.unitPos;

		bool isDone = base.MoveHeroTo(hero, node);
		if (isDone && isOnline && _curCampIdx == 0 && _curPlayerIdx == _selfPlayerSide)
		{
			UnitPt up = node.unitPos;
			Post_Move(hero._gmId, unitop.x, unitop.y, up.x, up.y);
		}
		
		return isDone;
	}
}
