/*
 * Auction window with three scrolling lists: your items on sale, sale reports, and bag equipment
 * that can be listed. Opening or refreshing only sends a request. The server callbacks
 * AuctionUserSellCalled, AuctionsOnSellCalled and AuctionsGetReportCalled then redraw the lists
 * from the auction manager's data. Each row is named by its index, so button handlers can map a
 * clicked button back to its data entry through the parent's name.
 */
using System.Collections.Generic;
using UnityEngine;

//拍卖行界面: 自己出售中的物品, 交易报告, 可以上架的装备(背包中部位1-3的物品)
public class AuctionsUI : JalralinUICtrl
{
	public TEWrapContent _sellContent;
	public TEWrapContent _reportContent;
	public TEWrapContent _bagContent;
	public UIInput _price;

	/// <summary>
	/// Snapshot of bag parts 1 to 3, rebuilt whenever the sell list changes; bag row indices refer
	/// to this list, not to the bag itself.
	/// </summary>
	private List<GoodsInfo> _bagGoods = new List<GoodsInfo>();

	public override void SynInspector()
	{
		base.SynInspector();
		_sellContent = transform.Find("Camera/Sells/Items").GetComponent<TEWrapContent>();
		_reportContent = transform.Find("Camera/Reports/Items").GetComponent<TEWrapContent>();
		_bagContent = transform.Find("Camera/Bag/Items").GetComponent<TEWrapContent>();
		_price = transform.Find("Camera/Bag/Price").GetComponent<UIInput>();
	}

	public override void InstanceSelf()
	{
		base.InstanceSelf();
		UpdateSelf();
	}

	public override void UpdateSelf()
	{
		base.UpdateSelf();
		// No list is redrawn here; the rows update only when the server callback arrives.
		AuctionsManger.getInstance().sendUserGoodList();
	}

	//载入了出售列表和报告
	public void AuctionUserSellCalled()
	{
		AuctionsOnSellCalled();
		AuctionsGetReportCalled();
	}

	//出售列表变化(背包随之变化)
	public void AuctionsOnSellCalled()
	{
		ShowList(_sellContent, AuctionsManger.getInstance().AuctionsList.Count, UpdateSellItem);
		_bagGoods.Clear();
		// Parts 1 to 3 are appended in order, so row indices run through part 1 first, then part
		// 2, then part 3.
		for (int part = 1; part <= 3; part++)
		{
			_bagGoods.AddRange(BagInfo.Manage().GetKindAllGoods(part));
		}
		ShowList(_bagContent, _bagGoods.Count, UpdateBagItem);
	}

	//报告列表变化
	public void AuctionsGetReportCalled()
	{
		ShowList(_reportContent, AuctionsManger.getInstance().AuctionsReportList.Count, UpdateReportItem);
	}

	private void ShowList(TEWrapContent content, int count, TEWrapContent.updateItem update)
	{
		// Rows are created only when the content has none yet; after that, RefreshList just
		// changes the count and reuses the existing rows.
		if (content.GetDicItem.Count < 1)
		{
			content.CreateItemsList(new Vector2(0, -80), 5, count, update);
		}
		else
		{
			content.RefreshList(count);
		}
	}

	private void UpdateSellItem(GameObject item, int index)
	{
		item.name = index.ToString();
		AuctionsInfo info = AuctionsManger.getInstance().AuctionsList[index];
		TEPublicFunc.FillLabel(item.transform, "Name", HeroInfoMan.GetPZStrColorByIndex(info.GoodPZ) + info.GoodName, true);
		TEPublicFunc.FillLabel(item.transform, "Price", info.GoodPrice.ToString(), true);
		// Remaining time is the end time minus the current server record time; at zero or below,
		// the time label is hidden and the re-sell button appears.
		int left = info.OverTime - TEServerTimer.Instance().CurrentRecordLocal();
		TEPublicFunc.FillLabel(item.transform, "Time", JalralinDirector.timeRecentlyToString(left, 2), left > 0);
		item.transform.Find("BtnReSell").gameObject.SetActive(left <= 0);
	}

	private void UpdateReportItem(GameObject item, int index)
	{
		item.name = index.ToString();
		AuctionsReportInfo info = AuctionsManger.getInstance().AuctionsReportList[index];
		TEPublicFunc.FillLabel(item.transform, "Name", info.GoodData, true);
		TEPublicFunc.FillLabel(item.transform, "Buyer", info.BuyerName, true);
		TEPublicFunc.FillLabel(item.transform, "Price", info.GoodPrice.ToString(), true);
	}

	private void UpdateBagItem(GameObject item, int index)
	{
		item.name = index.ToString();
		GoodsInfo goods = _bagGoods[index];
		TEPublicFunc.FillLabel(item.transform, "Name", HeroInfoMan.GetPZStrColorByIndex(goods.PZ) + goods.Name + " Lv." + goods.Lv, true);
	}

	private static int ItemIndex(GameObject btn)
	{
		// Buttons sit directly under their row, whose name was set to the row index; a non-numeric
		// parent name makes int.Parse throw.
		return int.Parse(btn.transform.parent.name);
	}

	//以输入的价格上架背包中的装备
	public void BtnOnSell(GameObject btn)
	{
		int price;
		// Input that is empty, not a number, or not positive does nothing; "0" and "abc" are
		// ignored, while "150" sends the listing request.
		if (int.TryParse(_price.value, out price) && price > 0)
		{
			AuctionsManger.getInstance().sendAuctionsUpShief(_bagGoods[ItemIndex(btn)], price);
		}
	}

	//下架, 物品回到背包
	public void BtnUpSell(GameObject btn)
	{
		// The GMID is read from the current sell list, so the list must still match the rows on
		// screen.
		AuctionsManger.getInstance().sendAuctionUpSell(AuctionsManger.getInstance().AuctionsList[ItemIndex(btn)].GMID);
	}

	//过期的物品重新上架
	public void BtnReOnSell(GameObject btn)
	{
		AuctionsManger.getInstance().sendAuctionReOnSell(AuctionsManger.getInstance().AuctionsList[ItemIndex(btn)].GMID);
	}

	//领取卖出的款项
	public void BtnGetReport(GameObject btn)
	{
		AuctionsManger.getInstance().sendCollectReport(AuctionsManger.getInstance().AuctionsReportList[ItemIndex(btn)].GMID);
	}
}
