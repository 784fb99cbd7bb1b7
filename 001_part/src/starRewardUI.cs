/*
 * Lists star-count reward tiers for the difficulty held in the static s_Difficulty, which must be
 * set before InstanceSelf runs. The panel registers itself as its JalralinTable's listener; the
 * table asks numberInTableView for the row count and calls tableView for each cell. tableView
 * looks up the tier by s_Difficulty*100 plus the one-based row, fills up to five reward slots, and
 * shows progress and claim state. _starRewardNum caches the total stars and is refreshed before
 * every reload. BtnGetReward validates a claim before sending it, and BtnSelectItems opens item
 * details.
 */
using UnityEngine;
using System.Collections.Generic;

public class starRewardUI : JalralinUICtrl {

	public static int s_Difficulty;
	/// <summary>
	/// Cached total stars for s_Difficulty, compared with each tier's StarNum in the table and the
	/// claim handler.
	/// </summary>
	private int _starRewardNum;
	public JalralinTable _starRewardTabel;
	/// <summary>
	/// Called on a background press, before the base handling.
	/// </summary>
	public OnClose onClose;
	public static starRewardUI m_instance = null;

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
	}

	//同步unity 编辑器
	public override void SynInspector()
	{
		base.SynInspector();
		_starRewardTabel = transform.Find("Camera/RewardList/UIGrid").GetComponent<JalralinTable>();
	}
	
	public override void InstanceSelf()
	{
		// The listener must be set before UpdateSelf reloads the table, since the reload calls
		// back into this panel.
		_starRewardTabel.listener = this;
		m_instance=this;
		UpdateSelf();
	}
	
	public override void UpdateSelf()
	{
		base.UpdateSelf();
		_starRewardNum = FightManger.getInstance().GetGuanAllStars(s_Difficulty);
		// Resets the table to position 0,0, while StarGetrewardCalled reloads without a position
		// argument.
		_starRewardTabel.reloadWithResetPos(0,0);
	}

	public void StarGetrewardCalled()
	{
		_starRewardNum = FightManger.getInstance().GetGuanAllStars(s_Difficulty);
		_starRewardTabel.reload();
	}

	/// <summary>
	/// 监听空白点击
	/// </summary>
	public override void OnPressBackGround()
	{
		if(onClose != null)
		{
			onClose();
		}
		base.OnPressBackGround();
	}

	//获取第一次领取碎片的碎片
	public void BtnGetReward()
	{
		// The button's parent is named by the zero-based row. For example, difficulty 2 and row
		// "0" give key 201, the same key tableView uses for that row.
		int serialNumber = int.Parse(UIButton.current.transform.parent.gameObject.name);
		starRewardParam param = PveDataInfo.Instance().GetStarRewardParam(s_Difficulty * 100 + serialNumber + 1);

		if (_starRewardNum >= param.StarNum)
		{

			// An already claimed tier, or a non-empty message from canGetReward, shows a notice
			// and returns. Only a tier that passes all checks reaches sendPveStarRewardAction.
			bool isGetAll = FightManger.getInstance().isGetStarReward(s_Difficulty, param.StarNum);

			if (isGetAll)
			{
				TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIActivity", "13"), null, null);
				return;
			}
			else
			{
				string reward_str = ActivityManger.Instance().canGetReward(param.RewardId);
				if (reward_str.Length > 0)
				{
					TEPublicFunc.AddFlySpriteAndLabel(reward_str, null, null);
					return;
				}
			}

		}
		else   // 星星数不足
		{
			TEPublicFunc.AddFlySpriteAndLabel(
                TELocalization.Localize("UIPoints", "16")
                , null, null);
			return;
		}
		FightManger.getInstance().sendPveStarRewardAction(s_Difficulty, param.StarNum);
	}//第一次领取碎片方式结束
	
	//选择得到的碎片事件
	public void BtnSelectItems()
	{
		// The button is named by the reward index within the row, and its grandparent by the row.
		int icons=int.Parse(UIButton.current.gameObject.name);

		int serialNumber = int.Parse(UIButton.current.transform.parent.parent.gameObject.name);
		
		starRewardParam param = PveDataInfo.Instance().GetStarRewardParam(s_Difficulty * 100 + serialNumber + 1);
		List<List<object>> items = ActivityManger.Instance().getRewardList(param.RewardId);

		// Part selects the ShowIcon mode as in the hero trial panel, except that the fallback mode
		// here is 10.
		object good= new List<List<object>>(items)[icons][0];
		int num=(int)items[icons][2];
		
		string type=good.GetType().ToString();
		
		//=====道具==========
		if(type =="GoodsInfo")
		{
			GoodsInfo goodInfo=(GoodsInfo)good;
			goodInfo.Num=num;
			if(goodInfo.Part==8)
			{
				TEInstanceFunc.Instance().ShowIcon(this.transform,(GoodsInfo)good,Vector3.zero,13,0.2f,this.gameObject,string.Empty,string.Empty);
			}else if(goodInfo.Part==4)
			{
				TEInstanceFunc.Instance().ShowIcon(this.transform,(GoodsInfo)good,Vector3.zero,14,0.2f,this.gameObject,string.Empty,string.Empty);
			}else if(goodInfo.Part>=5 &&goodInfo.Part<=7)
			{
				TEInstanceFunc.Instance().ShowIcon(this.transform,(GoodsInfo)good,Vector3.zero,15,0.2f,this.gameObject,string.Empty,string.Empty);
			}else
			{
				TEInstanceFunc.Instance().ShowIcon(this.transform,(GoodsInfo)good,Vector3.zero,10,0.2f,this.gameObject,string.Empty,string.Empty);
			}
		}else if(type=="RuneStoneParam" || type=="MagicSparParam" || type=="MagicPotionParam")
		{
			DescInfoUI.s_itemsObject=good;
			TEScene cs = TESceneMagBase.GetManager().GetCurrentScene();
			EldaTix.TEWindowManager.OpenWindow(cs, "DescInfo/DescInfoUI", TEWindow.WindowLayer.Dialog,null,EldaTix.WindowModel.Desc_Info);
		}
		
	}
	
	public override int numberInTableView(JalralinTable table)
	{
		return PveDataInfo.Instance()._starRewardCount;
	}

	public override void tableView(JalralinTable table, GameObject tableCell)
	{
		// Cell names are zero-based, while tier keys are one-based.
		int serialNumber =int.Parse(tableCell.name) + 1;
		Transform cell_transform = tableCell.transform;

		starRewardParam param = PveDataInfo.Instance().GetStarRewardParam(s_Difficulty * 100 + serialNumber);

		bool isGet = FightManger.getInstance().isGetStarReward(s_Difficulty, param.StarNum);

		List<List<object>> items = ActivityManger.Instance().getRewardList(param.RewardId);
		int count = items.Count; //个数
		int iconWidth = 100;
		
		// 先全部隐藏
		for (int i = 0; i < 5; i++)
		{
			Transform item = cell_transform.Find("RewardItem/" + i);
			if(item != null)
			{
				item.gameObject.SetActive(false);
			}

			if (i >= items.Count)
				continue;

			if (item == null)
			{
				Transform item_0 = cell_transform.Find("RewardItem/0");
				item = ((GameObject)Instantiate(item_0.gameObject)).transform;
				item.parent = item_0.parent;
				item.name = string.Format("{0}", i);
				item.localScale = Vector3.one;
			}

			// Centered with 100 spacing at y 6; for example, 3 rewards give x values of -100, 0
			// and 100.
			item.localPosition = new Vector3(-(count - 1) * iconWidth / 2 + iconWidth * i, 6, 0);
			item.gameObject.SetActive(true);
			List<object> items_0 = items[i];

			//=====icon====下来刷新
			UISprite goodImg = item.Find("Icon").GetComponent<UISprite>();
			// HeroSoul rewards load their icon from the GoodsInfo in [0], and all others load by
			// icon name.
			if (items_0[1].ToString().Contains("HeroSoul"))
			{
				GoodsInfo t_item = items_0[0] as GoodsInfo;
				TEPublicFunc.LoadGoodsByGoodsInfo(item.Find("Icon"), t_item);
			}
			else
			{
				MiniIconManager.Manager().LoadSpriteByName("icon/"+items_0[1]+".png", goodImg.gameObject, false);
			}

			//=====数量=====
			UILabel num = item.Find("Num").GetComponent<UILabel>();
			num.text = "X" + items_0[2];

			//=====品质˝====
			UISprite pz = item.Find("pz").GetComponent<UISprite>();
			pz.spriteName = "pz_1";
			pz.color = HeroInfoMan.GetPZColorByIndex((int)items_0[3]);
			//=====名称=====
			UILabel name = item.Find("Name").GetComponent<UILabel>();
			
			name.text = ActivityManger.Instance().getRewardItemName(ref items_0);
		}
	
		UISprite difficuty = cell_transform.Find("Difffcult").GetComponent<UISprite>();
		// Difficulty 1 gets its own star sprite and a purple background; every other difficulty
		// shares the alternative.
		if (s_Difficulty == 1)
		{
			difficuty.spriteName = "TC_Rstar";
		}
		else
		{
			difficuty.spriteName = "TC_Ystar";
		}
		difficuty.MakePixelPerfect();

		UISprite back = cell_transform.Find("BG").GetComponent<UISprite>();
		UISprite icon = cell_transform.Find("BG/BG").GetComponent<UISprite>();
		if (s_Difficulty == 1)
		{
			back.color = icon.color = new Color(187/255f, 48/255f, 255/255f);
		}
		else
		{
			back.color = icon.color = new Color(0f, 0.5f, 1f);
		}

		//=====进度====
		UILabel value = cell_transform.FindChild("Progress").GetComponent<UILabel>();

		// Progress is capped at the requirement: 7 of 10 shows "7/10" and 12 of 10 shows "10/10".
		value.text = (_starRewardNum >= param.StarNum ? param.StarNum : _starRewardNum) + "/" + param.StarNum;

		//=====去拿按钮====领取
		//按钮
		Transform btn_get = cell_transform.FindChild("Btn");
		//=====已领取=====
		UILabel label = cell_transform.FindChild("Statue").GetComponent<UILabel>();

		// Enough stars and already claimed hides the button and shows the claimed label. Enough
		// and unclaimed shows a white button. Too few stars shows a black button that stays
		// clickable, so BtnGetReward reports the shortage.
		btn_get.gameObject.SetActive(true);
		if (_starRewardNum >= param.StarNum)
		{
			if (isGet)
			{
				btn_get.gameObject.SetActive(false);

				label.text = TELocalization.Localize("UIActivity", "13");
				label.color = new Color(255 / 255f, 255 / 255f, 0 / 255f);
				label.gameObject.SetActive(true);
			}
			else
			{
				btn_get.GetComponent<UISprite>().color = Color.white;
				label.gameObject.SetActive(false);
			}

		}
		else
		{
			btn_get.Find("Label").GetComponent<UILabel>().color = new Color(217/255f,217/255f,217/255f);
			btn_get.GetComponent<UISprite>().color =Color.black;
			label.gameObject.SetActive(false);
		}
	}

	public delegate void OnClose();
}
