/*
 * Fills the shop section of FChatRoom with the same SmithyData.GetList(0, 3) entries and purchase
 * flow as FactionShop. Items are drawn through FChatRoom.Instance.m_WrapContentShop rather than a
 * table of its own. Start loads the list and switches the panel to the shop section, and the wrap
 * content fills each item through UpdateFactionShopItems with an index. After a successful
 * purchase, the balance label on FChatRoom is updated, shopData is reloaded and the wrap content
 * is refreshed.
 */
using System.Collections.Generic;
using TEProtocol;
using UnityEngine;

public class Shop : JalralinUICtrl
{
	private List<SmithyStaticData> shopData = new List<SmithyStaticData>();

	public override void Start()
	{
		base.Start();
		// Nothing happens when FChatRoom.Instance is null, since every step below goes through it.
		if (!(FChatRoom.Instance == null))
		{
			shopData = SmithyData.Instance().GetList(0, 3);
			HandlerFactionShop();
		}
	}

	private void HandlerFactionShop()
	{
		// Selects the shop button and hides m_PartOfSkill, m_PartOfUpFaction and m_PartOfMembers
		// before showing m_PartOfShop.
		FChatRoom.Instance.HandlerBtn(FChatRoom.Instance.m_BtnShop);
		FChatRoom.Instance.m_PartOfSkill.SetActive(false);
		FChatRoom.Instance.m_PartOfUpFaction.gameObject.SetActive(false);
		FChatRoom.Instance.m_PartOfMembers.SetActive(false);
		FChatRoom.Instance.m_PartOfShop.SetActive(true);
		// An empty item dictionary means the list was never built, so it is created with
		// UpdateFactionShopItems as its fill callback. Later visits only refresh it to the current
		// count.
		if (FChatRoom.Instance.m_WrapContentShop.GetDicItem.Count < 1)
		{
			FChatRoom.Instance.m_WrapContentShop.CreateItemsList(new Vector2(185f, -193f), 3, 12, shopData.Count, UpdateFactionShopItems);
		}
		else
		{
			FChatRoom.Instance.m_WrapContentShop.RefreshList(shopData.Count);
		}
	}

	private void UpdateFactionShopItems(GameObject item, int index)
	{
		// index comes from the wrap content rather than from a cell name, so it must stay below
		// the shopData.Count passed when the list was built or refreshed.
		SmithyStaticData smithyStaticData = shopData[index];
		MyHeroInfo myHeroInfo = null;
		GoodsInfo goodsInfo = null;
		if (smithyStaticData.Part == 21)
		{
			myHeroInfo = JalralinConfig.shared.GetHeroInfoWithGMID(smithyStaticData.Itemid);
		}
		else
		{
			goodsInfo = Local_Goods_Info.Manager().GetObj(smithyStaticData.Itemid);
		}
		Transform transform = item.transform.Find("Texture");
		Transform transform2 = item.transform.Find("SQ");
		transform2.gameObject.SetActive(false);
		if (smithyStaticData.Part == 21)
		{
			TEPublicFunc.LoadGoodsByGoodsInfo(transform, null, "icon/Ico_hm_" + myHeroInfo.KeyName + myHeroInfo.HeroID + "_1.png");
		}
		else
		{
			MiniIconManager.Manager().LoadSpriteByName("icon/" + goodsInfo.Icon + ".png", transform.gameObject, false);
			transform2.gameObject.SetActive(goodsInfo.ID > 6100 && goodsInfo.ID < 6400);
		}
		// Unlike FactionShop, the quality frame is the PZ child, and the price and flag icon sit
		// directly under the item.
		UISprite component = item.transform.Find("PZ").GetComponent<UISprite>();
		component.color = HeroInfoMan.GetPZColorByIndex(smithyStaticData.Quality);
		component.spriteName = "pz_1";
		UILabel component2 = item.transform.Find("Name").GetComponent<UILabel>();
		component2.text = HeroInfoMan.GetPZStrColorByIndex(smithyStaticData.Quality) + smithyStaticData.Name;
		Transform transform3 = item.transform.Find("Buy");
		transform3.gameObject.SetActive(true);
		Transform transform4 = item.transform.Find("Statue");
		transform4.gameObject.SetActive(false);
		if (smithyStaticData.Part == 21)
		{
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
		UILabel component3 = item.transform.Find("Need").GetComponent<UILabel>();
		component3.text = string.Empty + smithyStaticData.Integral;
		Transform transform5 = item.transform.Find("flag");
		TEPublicFunc.LoadGoodsByGoodsInfo(transform5, null, "18");
		// Assigns 33 to height and then the same 33 to width, giving a 33 by 33 flag icon after it
		// is loaded.
		transform5.GetComponent<UISprite>().width = (transform5.GetComponent<UISprite>().height = 33);
	}

	public void PressBuy(GameObject obj)
	{
		int index = int.Parse(obj.name);
		// These are the same checks as FactionShop.PressBuy: the button name is the index, the
		// balance must cover Integral, and only non-hero entries check bag space.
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
		Wait.stopWait();
		if (response.responseCode == 1)
		{
			string decryptedData = (string)response.responseData[0];
			// Deducts the server-reported amount, so 100 minus 30 leaves 70. It then refreshes the
			// flag label through FChatRoom rather than a label in this class.
			int integral = (int)response.responseData[5];
			JalralinAccount.Manager().unionFlag = JalralinAccount.Manager().unionFlag - integral;
			FChatRoom.Instance.UpdateFlagCount();
			LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(decryptedData);
			List<List<object>> rewardobjectFromServer = ActivityManger.Instance().GetRewardobjectFromServer(jsonData, true, "工会积分兑换奖励", true);
			if (rewardobjectFromServer.Count == 1)
			{
				TEPublicFunc.AddFlySpriteAndLabel(TELocalization.Localize("UIAuctions", "32"));
			}
			// shopData is reloaded and the list is refreshed to its count, instead of patching
			// cells as FactionShop does.
			shopData = SmithyData.Instance().GetList(0, 3);
			FChatRoom.Instance.m_WrapContentShop.RefreshList(shopData.Count);
		}
		else
		{
			TEPublicFunc.AddFlySpriteAndLabel(response.getServerDebug());
		}
	}

	public void PressShowInfo(GameObject obj)
	{
		int index = int.Parse(obj.name);
		SmithyStaticData smithyStaticData = shopData[index];
		// Part 21 opens the hero panel. Part 12 and any other Part open the goods icon panel with
		// different arguments, anchored on this object's Camera child.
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
