/*
 * Runs a shop window where the player spends the account's unionFlag balance on the items and
 * heroes returned by SmithyData.GetList(0, 3). SynInspector finds the grid, and InstanceSelf makes
 * this controller the grid's listener, loads shopData once and draws it through numberInTableView
 * and tableView. Those two methods map each cell to an entry by the cell's name. PressBuy checks
 * the balance and bag space before calling the server. Its callback deducts the cost the server
 * reports and shows Statue instead of Buy on cells whose hero is no longer locked.
 */
using System.Collections.Generic;
using TEProtocol;
using UnityEngine;

public class FactionShop : JalralinUICtrl
{
	public UILabel flagCount;

	public JalralinTable _EquipTable;

	private List<SmithyStaticData> shopData = new List<SmithyStaticData>();

	public override void Start()
	{
		base.Start();
	}

	public override void Awake()
	{
		base.Awake();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
	}

	public override void OnDisable()
	{
		base.OnDisable();
	}

	public override void OnEnable()
	{
		base.OnEnable();
	}

	public override void SynInspector()
	{
		base.SynInspector();
		// _EquipTable stays null until this path lookup runs, and InstanceSelf dereferences it.
		_EquipTable = base.transform.Find("Camera/root/EquipList/UIGrid").GetComponent<JalralinTable>();
	}

	public override void InstanceSelf()
	{
		base.InstanceSelf();
		// The listener and shopData are set before the reload, so the rows counted and drawn come
		// from the freshly loaded list.
		_EquipTable.listener = this;
		shopData = SmithyData.Instance().GetList(0, 3);
		_EquipTable.reloadWithResetPos();
		TEPublicFunc.LoadGoodsByGoodsInfo(base.transform.Find("Camera/root/Attention/Sprite"), null, "18");
		UpdateFlagCount();
	}

	public override void UpdateSelf()
	{
		base.UpdateSelf();
		// This redraws from the existing shopData; the list itself is not reloaded here.
		_EquipTable.reloadWithResetPos();
		UpdateFlagCount();
	}

	public override void CloseUI()
	{
		base.CloseUI();
	}

	public void ClickBack()
	{
		TEPublicFunc.CloseWindow(base.gameObject);
	}

	public void UpdateFlagCount()
	{
		// Concatenating with an empty string turns the int balance into text, so 120 becomes
		// "120".
		flagCount.text = string.Concat(JalralinAccount.Manager().unionFlag, string.Empty);
	}

	public override int numberInTableView(JalralinTable table)
	{
		return shopData.Count;
	}

	public override void tableView(JalralinTable table, GameObject tableCell)
	{
		// Cell names must be the decimal index into shopData. A non-numeric name makes int.Parse
		// throw, and an index past the end of the list throws on the lookup.
		int index = int.Parse(tableCell.name);
		SmithyStaticData smithyStaticData = shopData[index];
		MyHeroInfo myHeroInfo = null;
		GoodsInfo goods = null;
		// Part 21 entries are resolved as heroes through GetHeroInfoWithGMID, and every other Part
		// as goods. The later Part checks use only the object filled here.
		if (smithyStaticData.Part == 21)
		{
			myHeroInfo = JalralinConfig.shared.GetHeroInfoWithGMID(smithyStaticData.Itemid);
		}
		else
		{
			goods = Local_Goods_Info.Manager().GetObj(smithyStaticData.Itemid);
		}
		Transform transform = tableCell.transform.Find("Texture");
		Transform transform2 = tableCell.transform.Find("SQ");
		// SQ, Buy and Statue are reset on every call before being decided, so a cell drawn earlier
		// for another entry keeps none of its old state.
		transform2.gameObject.SetActive(false);
		if (smithyStaticData.Part == 21)
		{
			TEPublicFunc.LoadGoodsByGoodsInfo(transform, null, "icon/Ico_hm_" + myHeroInfo.KeyName + myHeroInfo.HeroID + "_1.png");
		}
		else
		{
			MiniIconManager.Manager().LoadSpriteByName("icon/" + goods.Icon + ".png", transform.gameObject, false);
			// SQ shows only for goods IDs strictly between 6100 and 6400. IDs 6101 and 6399 show
			// it; 6100 and 6400 do not.
			transform2.gameObject.SetActive(goods.ID > 6100 && goods.ID < 6400);
		}
		UISprite component = tableCell.transform.GetComponent<UISprite>();
		component.color = HeroInfoMan.GetPZColorByIndex(smithyStaticData.Quality);
		component.spriteName = "pz_1";
		UILabel component2 = tableCell.transform.Find("Name").GetComponent<UILabel>();
		component2.text = HeroInfoMan.GetPZStrColorByIndex(smithyStaticData.Quality) + smithyStaticData.Name;
		Transform transform3 = tableCell.transform.Find("Buy");
		transform3.gameObject.SetActive(true);
		Transform transform4 = tableCell.transform.Find("Statue");
		transform4.gameObject.SetActive(false);
		if (smithyStaticData.Part == 21)
		{
			// A hero that is not locked gets Statue in place of Buy, while a locked hero keeps
			// Buy.
			if (!myHeroInfo.IsLock)
			{
				transform3.gameObject.SetActive(false);
				transform4.gameObject.SetActive(true);
			}
			else
			{
				transform3.gameObject.SetActive(true);
			}
		}
		UILabel component3 = tableCell.transform.Find("Buy/Need").GetComponent<UILabel>();
		component3.text = string.Empty + smithyStaticData.Integral;
		TEPublicFunc.LoadGoodsByGoodsInfo(transform3.Find("Sprite"), null, "18");
	}

	public void PressBuy(GameObject obj)
	{
		// The pressed object's name is the same index used for cell names. The balance check is
		// local: with unionFlag 50 and Integral 60, the shortage message shows and no request is
		// sent. Hero entries skip the bag check.
		int index = int.Parse(obj.name);
		SmithyStaticData smithyStaticData = shopData[index];
		if (JalralinAccount.Manager().unionFlag >= smithyStaticData.Integral)
		{
			if (smithyStaticData.Part != 21 && BagInfo.Manage().MyBagIsFull(smithyStaticData.Part, 1, smithyStaticData))
			{
				TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("HeroBag", "10"));
				return;
			}
			Wait.startWait(TELocalization.Localize("UISmithy", "23"));
			TEServerAPI.UnionBattleExchangeEquipAPI(JalralinAccount.Manager().UserID, smithyStaticData.Id, UnionBattleExchangeEquipCalled);
		}
		else
		{
			TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIFactionPK", "14"));
		}
	}

	private void UnionBattleExchangeEquipCalled(TEOperationCode code, TEResponse response)
	{
		// The wait is stopped first, so the indicator closes on both success and failure.
		Wait.stopWait();
		if (response.responseCode == 1)
		{
			string decryptedData = (string)response.responseData[0];
			// The amount deducted is the server's responseData[5], not the entry's Integral. A
			// balance of 100 with 30 returned leaves 70.
			int integral = (int)response.responseData[5];
			JalralinAccount.Manager().unionFlag = JalralinAccount.Manager().unionFlag - integral;
			UpdateFlagCount();
			LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(decryptedData);
			List<List<object>> rewardobjectFromServer = ActivityManger.Instance().GetRewardobjectFromServer(jsonData, true, "工会积分兑换奖励", true);
			// The reward JSON from responseData[0] is handed to ActivityManger, and this message
			// shows only when exactly one reward list comes back.
			if (rewardobjectFromServer.Count == 1)
			{
				TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIAuctions", "32"));
			}
			// Only hero cells change state after a purchase, so the grid is patched in place
			// rather than reloaded.
			ChangeStateBuyHero();
		}
		else
		{
			TEPublicFunc.AddFlySpriteAndLabel(response.getServerDebug());
		}
	}

	private void ChangeStateBuyHero()
	{
		GameObject gameObject = null;
		int num = 0;
		SmithyStaticData smithyStaticData = null;
		MyHeroInfo myHeroInfo = null;
		Transform transform = null;
		Transform transform2 = null;
		Transform transform3 = null;
		// Walks every child of the grid and reads each cell's index from its name, as tableView
		// does. Goods cells are skipped.
		for (int i = 0; i < _EquipTable.gameObject.transform.childCount; i++)
		{
			gameObject = _EquipTable.gameObject.transform.GetChild(i).gameObject;
			transform = gameObject.transform.Find("Texture");
			transform2 = gameObject.transform.Find("Buy");
			transform3 = gameObject.transform.Find("Statue");
			num = int.Parse(gameObject.name);
			smithyStaticData = shopData[num];
			// A missing entry or hero returns from the method, so the cells after it keep their
			// old state.
			if (smithyStaticData == null)
			{
				Debug.LogError("can not find item data");
				return;
			}
			else
			{
				if (smithyStaticData.Part != 21)
				{
					continue;
				}
				myHeroInfo = JalralinConfig.shared.GetHeroInfoWithGMID(smithyStaticData.Itemid);
				if (myHeroInfo == null)
				{
					Debug.LogError("can not find heroinfo");
					return;
				}
				else
				{
					TEPublicFunc.LoadGoodsByGoodsInfo(transform, null, "icon/Ico_hm_" + myHeroInfo.KeyName + myHeroInfo.HeroID + "_1.png");
					// This only switches toward Statue; a hero that is locked again is not
					// switched back to Buy here.
					if (!myHeroInfo.IsLock)
					{
						transform2.gameObject.SetActive(false);
						transform3.gameObject.SetActive(true);
					}
				}
			}
		}
	}

	public void PressShowInfo(GameObject obj)
	{
		int index = int.Parse(obj.name);
		SmithyStaticData smithyStaticData = shopData[index];
		// Part 21 opens the hero panel. Part 12 and every other Part open the goods icon panel
		// under Camera, each with different arguments.
		if (smithyStaticData.Part == 21)
		{
			MyHeroInfo heroInfoWithGMID = JalralinConfig.shared.GetHeroInfoWithGMID(smithyStaticData.Itemid);
			TEInstanceFunc.Instance().ShowHeroParam(base.transform, heroInfoWithGMID, string.Empty, 1, string.Empty, null);
		}
		else if (smithyStaticData.Part == 12)
		{
			GoodsInfo obj2 = Local_Goods_Info.Manager().GetObj(smithyStaticData.Itemid);
			TEInstanceFunc.Instance().ShowIcon(base.transform.Find("Camera"), obj2, Vector3.zero, 23, 0f);
		}
		else
		{
			GoodsInfo obj3 = Local_Goods_Info.Manager().GetObj(smithyStaticData.Itemid);
			TEInstanceFunc.Instance().ShowIcon(base.transform.Find("Camera"), obj3, Vector3.zero, 10, 0.2f, null, string.Empty, string.Empty);
		}
	}
}
