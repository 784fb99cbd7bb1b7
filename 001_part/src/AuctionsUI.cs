using UnityEngine;

//拍卖行界面: 自己出售中的物品和交易报告
public class AuctionsUI : JalralinUICtrl
{
	public TEWrapContent _sellContent;
	public TEWrapContent _reportContent;

	public override void SynInspector()
	{
		base.SynInspector();
		_sellContent = transform.Find("Camera/Sells/Items").GetComponent<TEWrapContent>();
		_reportContent = transform.Find("Camera/Reports/Items").GetComponent<TEWrapContent>();
	}

	public override void UpdateSelf()
	{
		base.UpdateSelf();
		AuctionsManger.getInstance().sendUserGoodList();
	}

	//载入了出售列表和报告
	public void AuctionUserSellCalled()
	{
		AuctionsOnSellCalled();
		AuctionsGetReportCalled();
	}

	//出售列表变化
	public void AuctionsOnSellCalled()
	{
		ShowList(_sellContent, AuctionsManger.getInstance().AuctionsList.Count, UpdateSellItem);
	}

	//报告列表变化
	public void AuctionsGetReportCalled()
	{
		ShowList(_reportContent, AuctionsManger.getInstance().AuctionsReportList.Count, UpdateReportItem);
	}

	private void ShowList(TEWrapContent content, int count, TEWrapContent.updateItem update)
	{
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
		TEPublicFunc.FillLabel(item.transform, "Time", JalralinDirector.timeRecentlyToString(info.OverTime - TEServerTimer.Instance().CurrentRecordLocal(), 2), true);
	}

	private void UpdateReportItem(GameObject item, int index)
	{
		item.name = index.ToString();
		AuctionsReportInfo info = AuctionsManger.getInstance().AuctionsReportList[index];
		TEPublicFunc.FillLabel(item.transform, "Name", info.GoodData, true);
		TEPublicFunc.FillLabel(item.transform, "Buyer", info.BuyerName, true);
		TEPublicFunc.FillLabel(item.transform, "Price", info.GoodPrice.ToString(), true);
	}
}
