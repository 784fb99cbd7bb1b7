/*
 * Runs the battle screen and registers itself in shared on Awake. SynInspector looks up the nodes
 * by path, and InstanceSelf then hides the templates and the panel. InstanceSelf depends on those
 * lookups, so it must run after SynInspector. While a timer is running, Update counts the turn
 * down in real seconds from StartTime and ends the turn through JalralinBattleCtrl when time runs
 * out. CreateSkill clones one button for each hero that has a big skill and names it by the hero's
 * instance id; clicks, SetSkillStatu and UpdateEnergy use that name to find the button again.
 * Fight tips queue in TipsManager and are shown one after another, three seconds each.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EldaTix;

//战斗界面(FightUI/ui): 回合与倒计时, 双方魔法, 英雄大招按钮, 下一回合/自动/加速, 英雄属性, 战斗提示, 血条
public class UIBattle : JalralinUICtrl
{
	/// <summary>
	/// The first argument is the hero's instance id and the second is the button state last set
	/// through SetSkillStatu (0, 1 or 2). OnSkillClick ignores the returned int.
	/// </summary>
	public delegate int SkillDelegate(int instanceId, int uiState);

	//战斗提示, 每场每种只提示一次
	public class TipsManager
	{
		/// <summary>
		/// Keys stay here for the whole life of the manager, so a tip is offered only once per
		/// battle; InstanceFightTips swaps in a fresh manager for the next battle.
		/// </summary>
		protected List<string> shown = new List<string>();
		protected Queue<string> waiting = new Queue<string>();

		public bool IsShow(string key)
		{
			return shown.Contains(key);
		}

		/// <summary>
		/// Adds without checking shown, so a key added twice is queued twice; IsShow is the check
		/// against that.
		/// </summary>
		public void AddNewmultipletTips(string key)
		{
			shown.Add(key);
			waiting.Enqueue(key);
		}

		public string Next()
		{
			// Returns null once the queue is empty, and ShowFightTips treats null as the end of
			// the chain.
			return waiting.Count > 0 ? waiting.Dequeue() : null;
		}
	}

	/// <summary>
	/// Set in Awake. It is cleared in OnDestroy only while it still points to the instance being
	/// destroyed, so an older copy going away does not wipe a newer one.
	/// </summary>
	public static UIBattle shared = null;
	public TipsManager tipsManager = new TipsManager();
	public Camera uiCamera;
	public Transform EffectRoot;
	public GameObject SelectCtrl;
	public Transform hpRoot;
	public GameObject hpTemplate;
	[HideInInspector]
	public float StartTime;
	[HideInInspector]
	public bool isAllowFight = false;
	protected Transform panel;
	protected UILabel turnLabel;
	protected UILabel timeLabel;
	protected UILabel opStateLabel;
	protected UILabel tipsLabel;
	protected UILabel chatLabel;
	/// <summary>
	/// Index 0 is the own side's bar and index 1 the other side's, as chosen in SetMagicNum.
	/// </summary>
	protected UISprite[] magicBars = new UISprite[2];
	protected Transform skillTemplate;
	protected Transform heroInfo;
	protected GameObject roundEffect;
	protected GameObject roundTips;
	/// <summary>
	/// Maps a hero instance id to its button state. It is filled only by CreateSkill and
	/// SetSkillStatu, so ids without a button have no entry.
	/// </summary>
	protected Dictionary<int, int> skillStates = new Dictionary<int, int>();
	protected SkillDelegate onSkill;
	protected bool isTiming = false;
	/// <summary>
	/// Cycles through 0, 1 and 2 in BtnSpeed. A new instance starts at 0, which matches the normal
	/// scale that InstanceSelf sets.
	/// </summary>
	protected int speedLv = 0;

	public override void Awake()
	{
		base.Awake();
		shared = this;
		_autoClose = false;
		_autoBlurMask = false;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		if (shared == this)
		{
			shared = null;
		}
	}

	public override void SynInspector()
	{
		base.SynInspector();
		// Every path here must exist under this object; a missing node makes the chained
		// GetComponent or gameObject call throw.
		uiCamera = transform.Find("Camera").GetComponent<Camera>();
		panel = transform.Find("Camera/Panel");
		turnLabel = panel.Find("Turn").GetComponent<UILabel>();
		timeLabel = panel.Find("Time").GetComponent<UILabel>();
		opStateLabel = panel.Find("OpState").GetComponent<UILabel>();
		magicBars[0] = panel.Find("Magic0").GetComponent<UISprite>();
		magicBars[1] = panel.Find("Magic1").GetComponent<UISprite>();
		// The first skill button serves only as a template; CreateSkill puts its clones under the
		// same parent.
		skillTemplate = panel.Find("Skills/0");
		roundEffect = panel.Find("BtnNextTurn/Effect").gameObject;
		heroInfo = panel.Find("HeroInfo");
		SelectCtrl = panel.Find("Select/Frame").gameObject;
		chatLabel = panel.Find("Chat").GetComponent<UILabel>();
		// The tips live under Camera/Tips, outside the panel, so hiding the panel in EndBattle
		// leaves them as they are.
		tipsLabel = transform.Find("Camera/Tips/Label").GetComponent<UILabel>();
		roundTips = transform.Find("Camera/Tips/Round").gameObject;
		EffectRoot = transform.Find("Camera/Effect");
		hpRoot = transform.Find("Camera/HpRoot");
		hpTemplate = hpRoot.Find("HeroItem").gameObject;
	}

	public override void InstanceSelf()
	{
		base.InstanceSelf();
		// Templates stay hidden, and every clone made from them is switched on explicitly.
		hpTemplate.SetActive(false);
		skillTemplate.gameObject.SetActive(false);
		panel.gameObject.SetActive(false);
		heroInfo.gameObject.SetActive(false);
		SelectCtrl.SetActive(false);
		roundEffect.SetActive(false);
		roundTips.SetActive(false);
		// Each new battle screen starts at normal speed, whatever speed the last battle used.
		JalralinRootCtrl.timeScale = JalralinRootCtrl.normalTimeScale;
	}

	void Update()
	{
		if (!isTiming || JalralinBattleCtrl.shared == null)
		{
			return;
		}
		// For example, with aTurnTime 30 and 12.3 seconds gone, left is 17.7 and the label shows
		// 18. At -0.2 the label shows 0 and the turn ends.
		float left = BattleConfig.shared.aTurnTime - (Time.realtimeSinceStartup - StartTime);
		timeLabel.text = string.Empty + Mathf.Max(0, Mathf.CeilToInt(left));
		if (left <= 0)
		{
			// The flag is cleared before the call so the turn ends only once; the next turn needs
			// StartTurnTimer again.
			isTiming = false;
			JalralinBattleCtrl.shared.BtnNextTurn();
		}
	}

	#region 开始与结束
	//显示战斗界面, 开始第一回合
	public void FirstShow()
	{
		panel.gameObject.SetActive(true);
		// Quick chat buttons are shown only in online battles.
		panel.Find("Chats").gameObject.SetActive(JalralinBattleCtrl.shared.isOnline);
		JalralinBattleCtrl.shared.EnterOperating();
	}

	public void PveFightUIShow()
	{
		// Behaves exactly like FirstShow.
		FirstShow();
	}

	public void EndBattle()
	{
		isTiming = false;
		panel.gameObject.SetActive(false);
		heroInfo.gameObject.SetActive(false);
	}

	//服务器结算后的战斗结果: 胜负, 星级, 奖励; 点击回城
	public void ShowResult(BattleFinishInfo info)
	{
		Transform result = transform.Find("Camera/Result");
		result.gameObject.SetActive(true);
		// Key "4" is used on a win and "5" on a loss in the UIBattle table.
		TEPublicFunc.FillLabel(result, "Title", TELocalization.Localize("UIBattle", info.isWin ? "4" : "5"));
		// One star character per point of info.star, so 3 gives three stars; a negative star count
		// would make the string constructor throw.
		TEPublicFunc.FillLabel(result, "Star", new string('★', info.star));
		string rewards = string.Empty;
		// Each goods entry is a list that getRewardItemName reads by ref, and element 2 is printed
		// as the count. Lines are joined with newlines and nothing comes before the first, giving
		// for example "name X5\nname X2".
		foreach (List<object> item in info.goodsInfo)
		{
			List<object> reward = item;
			rewards += (rewards.Length > 0 ? "\n" : string.Empty) + ActivityManger.Instance().getRewardItemName(ref reward) + " X" + reward[2];
		}
		TEPublicFunc.FillLabel(result, "Reward", rewards);
	}

	public void BtnBackCity()
	{
		transform.Find("Camera/Result").gameObject.SetActive(false);
		// The Loading window opens with BackLoading as its callback, and the city scene is
		// requested one second later through ShowCity.
		TEWindowManager.OpenWindow(TESceneMagBase.GetManager().GetCurrentScene(), "Loading/ui", TEWindow.WindowLayer.Dialog, BackLoading, WindowModel.Loding_UI);
		Invoke("ShowCity", 1f);
	}

	//新手第一场战斗结束: 回城
	public void NewHelp_OneEnd()
	{
		// The flag is set and the screen returns to the city only inside the callback, that is,
		// after CloseBattle calls it.
		JalralinBattleCtrl.shared.CloseBattle(true, () =>
		{
			FightManger.getInstance().IsBattleServered = true;
			BtnBackCity();
		});
	}

	void BackLoading(TEWindow win)
	{
		win.GetComponent<loading>().SetParam(1);
	}

	void ShowCity()
	{
		TESceneMagBase.GetManager().BackToCityFromFight();
	}
	#endregion

	#region 回合
	public void StartTurnTimer()
	{
		// Restarting sets StartTime to now, so every turn gets the full aTurnTime.
		StartTime = Time.realtimeSinceStartup;
		isTiming = true;
	}

	public void StopTurnTimer()
	{
		isTiming = false;
	}

	//opState: 0自己操作 1敌方操作 2队友操作
	public void ShowOpState(int opState, int turnNum)
	{
		// opState 0 to 2 maps to localization keys "1" to "3"; for example opState 1 reads key
		// "2".
		opStateLabel.text = TELocalization.Localize("UIBattle", string.Empty + (opState + 1));
		turnLabel.text = turnNum + "/" + BattleConfig.maxTurnNum;
		// Every new turn clears the end-turn highlight until SetRoundEffect turns it on again.
		SetRoundEffect(false);
	}

	/// <summary>
	/// An iterator, so its body runs only when it is iterated, for example by StartCoroutine. It
	/// sets the fill to per, expected between 0 and 1, and then yields one frame.
	/// </summary>
	public IEnumerator SetMagicNum(bool isSelf, float per)
	{
		magicBars[isSelf ? 0 : 1].fillAmount = per;
		yield return null;
	}

	//魔法用完或没有可移动的英雄时提示结束回合
	public void SetRoundEffect(bool show)
	{
		roundEffect.SetActive(show);
	}

	public void ShowOrHideTips(bool isSelf, bool show)
	{
		roundTips.SetActive(isSelf && show);
	}

	public void GuideStepSelect()
	{
		// Only while guide step 0 is unfinished, and only when the current camp index is 0.
		if (!TEGuideManager.Manager().StepFinish(0))
		{
			ShowOrHideTips(JalralinBattleCtrl.shared.CurCampIdx == 0, true);
		}
	}

	public void BtnNextTurn()
	{
		JalralinBattleCtrl.shared.BtnNextTurn();
	}

	//自动战斗
	public void BtnAuto()
	{
		// Flips the AI's leftSwitch, passes the new value to the battle, and shows the auto icon
		// while auto is on.
		bool isAuto = !JalralinAICtrl.shared.leftSwitch;
		JalralinAICtrl.shared.leftSwitch = isAuto;
		JalralinBattleCtrl.shared.AutoPlayer(isAuto);
		panel.Find("TopRight/btnAuto/Sprite").gameObject.SetActive(isAuto);
	}

	//加速: 1.1 -> 1.5 -> 2.5
	public void BtnSpeed()
	{
		// Goes 0, 1, 2, 0 and so on: level 0 selects normalTimeScale, 1 speedOneTimeScale and 2
		// speedTwoTimeScale.
		speedLv = (speedLv + 1) % 3;
		JalralinRootCtrl.timeScale = speedLv == 0 ? JalralinRootCtrl.normalTimeScale : speedLv == 1 ? JalralinRootCtrl.speedOneTimeScale : JalralinRootCtrl.speedTwoTimeScale;
	}
	#endregion

	#region 英雄
	public void CreateSkill(SkillDelegate onClick, List<JalralinBtLogicCharactor> heros)
	{
		onSkill = onClick;
		Transform parent = skillTemplate.parent;
		// Every child except the template is removed. Names are cleared first because Destroy
		// takes effect only at the end of the frame, and SkillBtn finds buttons by name, so it
		// could otherwise still find a dying button.
		for (int i = parent.childCount - 1; i >= 0; i--)
		{
			if (parent.GetChild(i) != skillTemplate)
			{
				parent.GetChild(i).name = string.Empty;
				Destroy(parent.GetChild(i).gameObject);
			}
		}
		skillStates.Clear();
		int idx = 0;
		foreach (JalralinBtLogicCharactor h in heros)
		{
			// Heroes without a big skill get no button and do not use up an index, so the buttons
			// stay packed from the left.
			if (!h.btNode.HasMagicSk())
			{
				continue;
			}
			GameObject btn = NGUITools.AddChild(parent.gameObject, skillTemplate.gameObject);
			// The instance id as the name is how OnSkillClick and SkillBtn map a button back to
			// its hero.
			btn.name = string.Empty + h.GetInstanceID();
			// Buttons are 100 units apart along x; the third button sits at the template position
			// plus (200, 0, 0).
			btn.transform.localPosition = skillTemplate.localPosition + new Vector3(100 * idx++, 0, 0);
			btn.SetActive(true);
			btn.transform.Find("Icon").GetComponent<UISprite>().spriteName = h.cateName;
			UIEventListener.Get(btn).onClick = OnSkillClick;
			// The state is stored here as well, so the key exists even before SetSkillStatu looks
			// up the new button.
			skillStates[h.GetInstanceID()] = 0;
			SetSkillStatu(h.GetInstanceID(), 0);
			UpdateEnergy(h.GetInstanceID(), h.btNode.PerMagic());
		}
	}

	void OnSkillClick(GameObject btn)
	{
		// The name must be an instance id written by CreateSkill; int.Parse throws on anything
		// else.
		int id = int.Parse(btn.name);
		if (onSkill != null)
		{
			onSkill(id, skillStates[id]);
		}
	}

	protected Transform SkillBtn(int instanceId)
	{
		// Returns null for a hero without a button, and every caller then does nothing.
		return skillTemplate.parent.Find(string.Empty + instanceId);
	}

	//state: 0普通 1死亡 2大招已激活
	public void SetSkillStatu(int instanceId, int state)
	{
		Transform btn = SkillBtn(instanceId);
		if (btn == null)
		{
			return;
		}
		// The state is stored only when the button exists, so SetSkillStatu adds no entry for an
		// unknown id.
		skillStates[instanceId] = state;
		// State 1 shows Dead and 2 shows Active; state 0 hides both.
		btn.Find("Dead").gameObject.SetActive(state == 1);
		btn.Find("Active").gameObject.SetActive(state == 2);
	}

	public void UpdateEnergy(int instanceId, float per)
	{
		Transform btn = SkillBtn(instanceId);
		if (btn != null)
		{
			btn.Find("Energy").GetComponent<UISprite>().fillAmount = per;
		}
	}

	public void HeroMagicFinish(JalralinBtLogicCharactor hero)
	{
		// After a big skill the button goes back to 0 if the hero is alive, or to 1 (dead) if not.
		SetSkillStatu(hero.GetInstanceID(), hero.life > 0 ? 0 : 1);
	}

	public void Touch_SelectHero(JalralinBtLogicCharactor hero)
	{
		// A null hero hides the selection frame.
		SelectCtrl.SetActive(hero != null);
		if (hero != null)
		{
			SelectCtrl.transform.Find("Name").GetComponent<UILabel>().text = hero.btNode.RoleName;
		}
	}

	public void HeroMoveFinish(JalralinBtLogicCharactor hero)
	{
		Touch_SelectHero(hero);
		ShowOrHideTips(true, false);
	}

	//长按进度
	public void ShowHeroInfo(float pressTime)
	{
		// The bar fills over 0.8 seconds of pressing; 0.4 seconds gives 0.5.
		heroInfo.Find("Press").GetComponent<UISprite>().fillAmount = pressTime / 0.8f;
	}

	public void ShowHeroParam(JalralinBtLogicCharactor hero)
	{
		JalralinBtModule m = hero.btNode;
		float p;
		heroInfo.gameObject.SetActive(true);
		TEPublicFunc.FillLabel(heroInfo, "Name", m.RoleName);
		TEPublicFunc.FillLabel(heroInfo, "Life", m.life + "/" + m.maxLife);
		TEPublicFunc.FillLabel(heroInfo, "Atk", string.Empty + m.Wl);
		TEPublicFunc.FillLabel(heroInfo, "MagicAtk", string.Empty + m.FS);
		// HjDef and MkDef are called with null and their out value p is not used.
		TEPublicFunc.FillLabel(heroInfo, "Def", string.Empty + m.HjDef(null, out p));
		TEPublicFunc.FillLabel(heroInfo, "MagicDef", string.Empty + m.MkDef(null, out p));
		TEPublicFunc.FillLabel(heroInfo, "AtkSpeed", string.Empty + m.DmSpeed);
	}

	public void StopShowHeroInfo()
	{
		heroInfo.gameObject.SetActive(false);
		heroInfo.Find("Press").GetComponent<UISprite>().fillAmount = 0;
	}

	//新手引导指向的位置
	public Transform GuideTran(int id, int step)
	{
		// Guide id 0 step 3, or id 6 steps 7 to 10, points at the first unit of units[2], or at
		// null when that list is empty.
		if ((id == 0 && step == 3) || (id == 6 && step >= 7 && step <= 10))
		{
			List<JalralinBtLogicCharactor> heros = JalralinBattleCtrl.shared.units[2];
			return heros.Count > 0 ? heros[0].transform : null;
		}
		if ((id == 0 && step == 12) || id == 12)
		{
			// Returns the child at index 1 when the skill parent has more than one child, and the
			// template itself otherwise.
			return skillTemplate.parent.childCount > 1 ? skillTemplate.parent.GetChild(1) : skillTemplate;
		}
		if (id == 32)
		{
			return panel.Find("TopRight/btnAuto");
		}
		// Any other guide step points at the next-turn button.
		return panel.Find("BtnNextTurn");
	}
	#endregion

	#region 提示
	public void InstanceFightTips()
	{
		// A fresh manager forgets which tips were already shown.
		tipsManager = new TipsManager();
		tipsLabel.gameObject.SetActive(false);
	}

	public void ShowFightTips()
	{
		string key = tipsManager.Next();
		if (key == null)
		{
			return;
		}
		tipsLabel.text = TELocalization.Localize("FightTips", key);
		tipsLabel.gameObject.SetActive(true);
		// Cancelling first means a call made while a tip is showing replaces it right away and
		// restarts its three seconds.
		CancelInvoke("HideFightTips");
		Invoke("HideFightTips", 3f);
	}

	void HideFightTips()
	{
		tipsLabel.gameObject.SetActive(false);
		// Hiding one tip shows the next, so the queue drains one tip every three seconds until
		// Next returns null.
		ShowFightTips();
	}

	//快捷聊天按钮(按钮名为聊天序号), 发给联网对手
	public void BtnChat()
	{
		// The pressed button's name must be the shortcut index; int.Parse throws otherwise.
		JalralinBtNetCtrl.shared.Post_ChatShortcut(int.Parse(UIButton.current.name));
	}

	//联网对手的快捷聊天
	public void ShowChat(int shortcutIdx)
	{
		chatLabel.text = TELocalization.Localize("FightChat", string.Empty + shortcutIdx);
		chatLabel.gameObject.SetActive(true);
		CancelInvoke("HideChat");
		// A new chat arriving within three seconds restarts the hide timer.
		Invoke("HideChat", 3f);
	}

	void HideChat()
	{
		chatLabel.gameObject.SetActive(false);
	}
	#endregion
}
