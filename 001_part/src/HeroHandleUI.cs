/*
 * Shows the hero trial stage panel: the monster lineup, the visible rewards and a comparison of
 * the player's power with the stage's required power, all read from FightManger's FightData.
 * InstanceSelf and UpdateSelf both go through refreshHeroHandel. It either redraws directly or,
 * when the stored LastHandeLevel differs from the current level, plays a slide-out/slide-in
 * animation that shows the previous stage and then the new one. While that animation runs,
 * IsAnimation makes the close, back and start-fight buttons do nothing. Rewards are recorded in
 * _selectedItemsList in slot order, so BtnSelectItems can map a clicked slot name back to its
 * reward entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class HeroHandleUI : JalralinUICtrl
{
	public Transform _MonsterTabel;
	public Transform _MaxHeroLevelTran;
	public Transform _MonsterObjData;
	/// <summary>
	/// Highest reward slot index shown by any refresh so far. allRefreshHeroHandel uses it to hide
	/// leftover slots when a later stage has fewer rewards.
	/// </summary>
	private int _MaxItemCount=0;
	
	public Transform _Itemslist ;
	public UILabel labelCombat;
	/// <summary>
	/// 需要提示的战力变弱
	/// </summary>
	public GameObject spriteCombat;

	/// <summary>
	/// True only while refreshAnimation runs; BtnClose, BtnBack and BtnStartFight return
	/// immediately while it is set.
	/// </summary>
	private bool IsAnimation = false;


	/// <summary>
	/// 选中的奖励，点击查看奖励
	/// </summary>
	private List<List<object>> _selectedItemsList = new List<List<object>>();

	public static HeroHandleUI m_instance=null;


	/// <summary>
	/// Read live from FightData on every access, so a change in FightData takes effect on the next
	/// refresh without caching.
	/// </summary>
	private int m_HeroHandleLevel
	{
		get
		{
			return FightManger.getInstance().FightData.HeroHandelLevel;
		}
	}

	private int m_HeroHandelLevelDBID
	{
		get
		{
			return FightManger.getInstance().FightData.HeroHandelLevelDBID;
		}
	}
	
	//同步unity 编辑器
	public override void SynInspector()
	{
		base.SynInspector();
		_MonsterTabel = transform.Find("Camera/LevelData/MonsterList");//怪物列表
		_Itemslist = transform.Find("Camera/LevelData/Reward/RewardItem/UIGrid");//奖励列表
		_MaxHeroLevelTran = transform.Find("Camera/MaxLevel");
		_MonsterObjData = transform.Find("Camera/LevelData");
		// labelCombat and spriteCombat are looked up under _MonsterObjData, so the LevelData find
		// above must succeed first.
		labelCombat = _MonsterObjData.Find("LabelCombat").GetComponent<UILabel>();
		spriteCombat = _MonsterObjData.Find("SpriteCombat").gameObject;
	}
	
	//初始化
	public override void Start()
	{
		base.Start();
	}
	
	public override void Awake()
	{
		base.Awake();
		
	}
	
	//销毁调用
	public override void OnDisable()
	{
		base.OnDisable();
		
	}
	
	public override void OnEnable()
	{ 
		base.OnEnable();
		
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		m_instance = null;
		_selectedItemsList.Clear();
		_selectedItemsList = null;
	}
	
	public override void InstanceSelf()
	{
		m_instance = this;
		// The instance is registered and the panel drawn before the guide is checked.
		refreshHeroHandel();
		GuideLogic();
		
	}
	
	public override void UpdateSelf()
	{

		refreshHeroHandel();

	}
	
	public void refreshHeroHandel()
	{
		IsAnimation = false;
		_selectedItemsList.Clear();
		// allRefreshHeroHandel writes LastHandeLevel, so a level change animates only once. For
		// example, last 12 and current 13 triggers the animation; afterwards both are 13 and later
		// refreshes redraw directly.
		if (FightManger.getInstance().FightData.LastHandeLevel != m_HeroHandleLevel)
		{
			StartCoroutine(refreshAnimation());
		}
		else
		{
			allRefreshHeroHandel(m_HeroHandleLevel, m_HeroHandelLevelDBID);
		}
	}

	public IEnumerator refreshAnimation()
	{
		IsAnimation = true;
		// The previous stage is taken as level minus one and DBID minus one. This draw also sets
		// LastHandeLevel to the old level until the second draw below overwrites it with the
		// current level.
		allRefreshHeroHandel(m_HeroHandleLevel - 1, m_HeroHandelLevelDBID -1);
		// Slides out for 0.7s, and the wait matches the tween length. The panel is then moved to
		// 1000 above, redrawn, and slid down to its resting Y of 34.5.
		_MonsterObjData.DOLocalMoveY(-1000f, 0.7f).SetEase(Ease.InBack);
		yield return new WaitForSeconds(0.7f);
		_MonsterObjData.localPosition = new Vector3(0, 1000f, 0);
		allRefreshHeroHandel(m_HeroHandleLevel, m_HeroHandelLevelDBID);
		_MonsterObjData.DOLocalMoveY(34.5f, 0.7f).SetEase(Ease.OutBack);
		yield return new WaitForSeconds(0.7f);
		IsAnimation = false;
	}


	public void allRefreshHeroHandel(int HeroHandleLevel, int HeroHandelLevelDBID)
	{
		// Levels above 250 show only the max-level panel and leave FightData untouched.
		if (HeroHandleLevel <= 250)
		{
			FightManger.getInstance().FightData.LastHandeLevel = HeroHandleLevel;
			_MaxHeroLevelTran.gameObject.SetActive(false);
			_MonsterObjData.gameObject.SetActive(true);

			PveParam pveModel = PveDataInfo.Instance().GetPveParam(HeroHandelLevelDBID);
			UILabel title = _MonsterObjData.Find("Title").GetComponent<UILabel>();
			title.text = pveModel.name;
			//怪物列表
			int maxHeroCount = pveModel.monsterId.Count / 2;//系统开启的个数
			int heroItemHeight = 125;//
			for (int i = 0; i < maxHeroCount; i++)
			{
				int monsterId = int.Parse(pveModel.monsterId[i * 2]);
				// The name key is taken as monsterId / 1000 % 100; for example, 123456 gives 123 %
				// 100 = 23.
				string name = TEStaticDataManger.getInstance().getStaticName(monsterId / 1000 % 100);
				MyHeroInfo tempHero = new MyHeroInfo();
				tempHero.HeroID = monsterId;
				HeroStaticInfo _HeroStaticData = tempHero.ByPhase(500);
				int pzModel = QualityData.Manager().GetCurrentInfoByQu(_HeroStaticData.Pj).Id;
				// Slots are children named "0", "1" and so on. A missing slot is cloned from slot
				// "0", so "0" must exist in the prefab.
				Transform item = _MonsterTabel.transform.Find(string.Format("{0}", i));

				if (item == null)
				{
					Transform item_0 = _MonsterTabel.transform.Find("0");
					item = ((GameObject)Instantiate(item_0.gameObject)).transform;
					item.parent = item_0.parent;
					item.name = i.ToString();
					item.localScale = item_0.localScale;

				}
				item.gameObject.SetActive(true);
				// Centers the row with 125 spacing using integer math. For 3 monsters the x values
				// are -125, 0 and 125; for 2 they are -62 and 63.
				item.localPosition = new Vector3(-(maxHeroCount - 1) * heroItemHeight / 2 + heroItemHeight * i, 0, 0);
				MiniIconManager.Manager().LoadSpriteByName("icon/"+"Ico_hm_" + name + "_" + pzModel / 100+".png", item.Find("Icon").gameObject, true);
				//刷新英雄信息====英雄需要等级
				UILabel lv = item.Find("LV").GetComponent<UILabel>();
				lv.text = "lv." + _HeroStaticData.MaxLevel;

				Transform stars =  item.Find("Stars").GetComponent<Transform>();
				// The hundreds part of pzModel picks the icon and frame colour; the remainder
				// drives the star count.
				SetCircleStar(stars, HeroInfoMan.GetQuFrameworkInt(pzModel % 100));

				//品质武将====
				TEPublicFunc.SetPzMBGByColor(item.Find("pz"), "pzC_1", pzModel / 100);
			}
			Transform extraItem;
			// Hides the slots after the last monster, stopping at the first slot name that does
			// not exist.
			for (int i = maxHeroCount; (extraItem = _MonsterTabel.transform.Find(string.Format("{0}", i))) != null; i++)
			{
				extraItem.gameObject.SetActive(false);
			}
			// Starts at -1 so that it ends as the index of the last shown reward, or -1 if no
			// reward is shown.
			int counter = -1;
			heroItemHeight = 80;
			_selectedItemsList.Clear();
			//奖励列表物品
			List<List<object>> itemList = ActivityManger.Instance().getRewardList(pveModel.rewardId);
			for (int i = 0; i < itemList.Count; i++)
			{
				List<object> items = itemList[i];
				// Entry layout as used here: [0] item object, [1] icon name, [2] count, [3]
				// quality index, [4] show flag. Only entries with a flag of 1 or more take a slot.
				int isShow = (int)items[4];

				if (isShow >= 1)  
				{
					counter++;
					Transform DescInfoItem = _Itemslist.Find(string.Format("{0}", counter));

					if (DescInfoItem == null)
					{
						Transform item_01 = ((Component)_Itemslist).transform.Find("0");
						DescInfoItem = ((GameObject)Instantiate(item_01.gameObject)).transform;
						DescInfoItem.parent = item_01.parent;
						DescInfoItem.name = string.Format("{0}", counter);
						DescInfoItem.localScale = item_01.localScale;
						//设置物品在页面的绝对坐标
						DescInfoItem.localPosition = new Vector3((heroItemHeight) * counter, 0, 0);
						DescInfoItem.parent.localPosition = new Vector3(-heroItemHeight * counter/2f, 0, 0);
					}
					DescInfoItem.gameObject.SetActive(true);
					MiniIconManager.Manager().LoadSpriteByName("icon/"+items[1] + ".png", DescInfoItem.Find("Icon").gameObject, true);

					UILabel num = DescInfoItem.Find("Num").GetComponent<UILabel>();
					num.text = "X"+items[2];
					//品质
					UISprite pz = DescInfoItem.Find("pz").GetComponent<UISprite>();
					pz.spriteName = "pz_1";
					pz.color = HeroInfoMan.GetPZColorByIndex((int)items[3]);
					UILabel goodName = DescInfoItem.Find("Name").GetComponent<UILabel>();
					goodName.text = ActivityManger.Instance().getRewardItemName(ref items);
					// The list index equals counter, which equals the slot's name, which is what
					// BtnSelectItems parses from the button name.
					_selectedItemsList.Add(items);
				}
			}

			if (counter > _MaxItemCount)
			{
				_MaxItemCount = counter;
			}
			// Hides slots from _MaxItemCount down to counter+1. For example, with a max of 4 and
			// counter 2, slots 4 and 3 are hidden.
			for (int i = _MaxItemCount; i > counter; i--)
			{
				Transform DescInfoItem = _Itemslist.Find(string.Format("{0}", i));
				DescInfoItem.gameObject.SetActive(false);
			}

			TEPublicFunc.UpdateAllHeroParam();

			string clip = "ffff00";
			string youPower = TEPublicFunc.getPKMaxPower();
			// The ratio is the first comma-separated field of the player's max power divided by
			// the stage power. For example, 9000/10000 = 0.9 falls in the lowest colour band,
			// because exactly 0.9 is not greater than 0.9. 6000/10000 = 0.6 also clears the power
			// text below.
			float areaValue = float.Parse(TEStaticDataManger.getInstance().splitByStr(youPower, ",")[0]);
			areaValue = areaValue * 1.0f / pveModel.power;
			string combat = pveModel.power.ToString();
			if ((areaValue < 1.1f) && (areaValue > 0.9f))
			{
				clip = "ffff00";
			}
			else if (areaValue >= 1.1f)
			{
				clip = "00ff00";
			}
			else if (areaValue <= 0.9f)
			{
				clip = "ff0000";
				if (areaValue < 0.7f)
				{
					combat = string.Empty;
				}
			}

			// Below 0.7 the warning sprite is shown and the label moves 20 units left to leave
			// room for it.
			spriteCombat.SetActive(areaValue < 0.7f);

			if(areaValue < 0.7f)
			{ 
				labelCombat.transform.localPosition = (Vector2)new Vector2(-20f,  -220f);
			}
			else{
				labelCombat.transform.localPosition = (Vector2)new Vector2(0f,  -220f);
			}
			//前面居中，后面基础位置
			labelCombat.text = string.Format(TELocalization.Localize("UIPoints", "14"), clip, combat);
			// Placed 5 units right of the label's right edge, using the width after the new text
			// has been assigned.
			spriteCombat.transform.localPosition =  (Vector2)new Vector2(labelCombat.transform.localPosition.x + labelCombat.width/2 + 5, -220f);
		}
		else
		{
			_MaxHeroLevelTran.gameObject.SetActive(true);
			_MonsterObjData.gameObject.SetActive(false);
		}

	}

	/// <summary>
	/// Poses the star group on an arc for counts 1 to 5; any other value keeps the previous
	/// transform. It then enables child sprites whose names are "Star" plus a number no greater
	/// than the count. For example, 3 enables Star1 to Star3, and children without a numeric suffix
	/// are left alone.
	/// </summary>
	private void SetCircleStar(Transform tran, int star)
	{
		switch (star)
		{
			case 1:
				tran.localPosition = new Vector2(48f, 46f);
				tran.localEulerAngles = new Vector3(0, 0, -30f);
				break;
			case 2:
				tran.localPosition = new Vector2(36f, 50f);
				tran.localEulerAngles = new Vector3(0, 0, -23f);
				break;
			case 3:
				tran.localPosition = new Vector2(24f, 54f);
				tran.localEulerAngles = new Vector3(0, 0, -16f);
				break;
			case 4:
				tran.localPosition = new Vector2(14f, 56f);
				tran.localEulerAngles = new Vector3(0, 0, -10f);
				break;
			case 5:
				tran.localPosition = new Vector2(-0f, 56f);
				tran.localEulerAngles = Vector3.zero;
				break;
		}

		UISprite[] sprites = tran.GetComponentsInChildren<UISprite>(true);
		foreach(var sprite in sprites)
		{
			int temp = 0;
			if(int.TryParse(sprite.name.Replace("Star", string.Empty), out temp))
			{
				sprite.enabled = temp <= star;
			}
		}
	}

	//关闭窗口事件
	public void BtnClose()
	{ 
		if(IsAnimation)
			return;
		// Unlike BtnBack, this also closes the dim overlay; both then close FightEnter_ui and
		// restore the normal music.
		DimAnimation.Manager().CloseDim();
		TEPublicFunc.CloseWindow(this.gameObject);

		TEPublicFunc.CloseWindow("FightEnter_ui");
		TEMusicManger.Instance().addBGMusic("Normal", true);
	}
	//关闭窗口事件
	public void BtnBack()
	{ 
		if(IsAnimation)
			return;
		TEPublicFunc.CloseWindow(this.gameObject);
		TEPublicFunc.CloseWindow("FightEnter_ui");
		TEMusicManger.Instance().addBGMusic("Normal", true);
	}
	//开始战斗
	public void BtnStartFight()
	{
		if(IsAnimation)
			return;
		//如果是第一次战斗
		if (FightTeamManager.GetManager().IsWarEdit && !FightTeamManager.GetManager().IsFormEdit)
		{
			TEScene cs = TESceneMagBase.GetManager().GetCurrentScene();
			EldaTix.TEWindowManager.OpenWindow(cs, "EditUI/EditHero", TEWindow.WindowLayer.SubWindow, EditBack,EldaTix.WindowModel.EditHero);
		}
		else
		{
			TEScene cs = TESceneMagBase.GetManager().GetCurrentScene();
			EldaTix.TEWindowManager.OpenWindow(cs, "Loading/ui", TEWindow.WindowLayer.Dialog, backLoading,EldaTix.WindowModel.Loding_UI);
			// Invoked by method name, so renaming EnterPVEWars breaks this call without a compile
			// error. The 0.5s delay comes after the loading window is requested.
			Invoke("EnterPVEWars", 0.5f);
		}
	}

	//打开 加载界面
	private void backLoading(TEWindow win)
	{
		loading t_loading = win.GetComponent<loading>();
		t_loading.SetParam(1);
	}

	//编辑队伍后   跳转到战斗
	private void EditBack(TEWindow win)
	{
		win.GetComponent<EditHero>().WhenWarEdit = IntoBattle;
	}

	//进入战斗
	private void IntoBattle(bool enterFight)
	{
		if (!enterFight)
			return;

		TEScene cs = TESceneMagBase.GetManager().GetCurrentScene();
		EldaTix.TEWindowManager.OpenWindow(cs, "Loading/ui", TEWindow.WindowLayer.Dialog, backLoading, EldaTix.WindowModel.Loding_UI);
		Invoke("EnterPVEWars", 0.5f);
	}
	//进入战斗
	private void EnterPVEWars()
	{
		// Clears IsFormEdit before closing both panels, logging the stage level and loading the
		// fight scene.
		FightTeamManager.GetManager().IsFormEdit = false;
		TEPublicFunc.CloseWindow(this.gameObject);
		TEPublicFunc.CloseWindow("FightEnter_ui");
		JalralinDirector.dirShared._teCounter.CounterUserBehaviorInMain("HeroHandle", "开始试练："+m_HeroHandleLevel);
		TESceneMagBase.GetManager().LoadSceneByState(TESceneMagBase.SceneState.Fight, -3);

	}

	/// <summary>
	/// 选择需要查看的物品
	/// </summary>
	public void BtnSelectItems(GameObject button)
	{
		// The button name must be the slot index, matching the order in which allRefreshHeroHandel
		// added entries.
		int icons = int.Parse(button.name);
		List<object> items = _selectedItemsList[icons];
		object good = new List<object>(items)[0];
		//获取物品数量值
		int num = (int)items[2];
		// GetType().ToString() gives the namespace-qualified name, so these comparisons match only
		// types declared without a namespace.
		string type = good.GetType().ToString();

		//=====道具==========
		if (type == "GoodsInfo")
		{
			//设置物品的数量值
			GoodsInfo goodInfo0 = (GoodsInfo)good; goodInfo0.Num = num;
			// Part selects the ShowIcon mode: 8 maps to 13, 4 to 14, 5 to 7 map to 15, and
			// anything else to 7.
			if (goodInfo0.Part == 8)
			{
				TEInstanceFunc.Instance().ShowIcon(this.transform, (GoodsInfo)good, Vector3.zero, 13, 0.2f);
			}
			else if (goodInfo0.Part == 4)
			{
				TEInstanceFunc.Instance().ShowIcon(this.transform, (GoodsInfo)good, Vector3.zero, 14, 0.2f);
			}
			else if (goodInfo0.Part >= 5 && goodInfo0.Part <= 7)
			{
				TEInstanceFunc.Instance().ShowIcon(this.transform, (GoodsInfo)good, Vector3.zero, 15, 0.2f);
			}
			else
			{
				TEInstanceFunc.Instance().ShowIcon(this.transform, (GoodsInfo)good, Vector3.zero, 7, 0.2f);
			}
		}
		else if (type == "RuneStoneParam" || type == "MagicSparParam" || type == "MagicPotionParam")
		{
			// The item is handed to the detail window through a static field that must be set
			// before the window opens.
			DescInfoUI.s_itemsObject = good;
			TEScene cs = TESceneMagBase.GetManager().GetCurrentScene();
			EldaTix.TEWindowManager.OpenWindow(cs, "DescInfo/DescInfoUI", TEWindow.WindowLayer.Dialog, null, EldaTix.WindowModel.Desc_Info);
		}
	}
	
	public void GuideLogic()
	{
		// The guide opens only while the HeroHandle step is unfinished and this panel is active.
		if(!TEGuideManager.Manager().StepFinish(FuncEnum.HeroHandle)&&gameObject.activeSelf)
		{
			NewHelpGuide.Manager().OpenGuidUI(FuncEnum.HeroHandle,1,this.gameObject);
		}
	}
	
	
	private void SectionBack(GuideStaticData data)
	{
		// Guide ids are grouped by hundreds, so for example id 1201 gives 12, which is compared
		// with FuncEnum.HeroHandle.
		if(data.id/100 == FuncEnum.HeroHandle && data.step == 1)
		{
			TEGuideManager.Manager().AddStep(FuncEnum.HeroHandle,0);
		}
		
	}

}
