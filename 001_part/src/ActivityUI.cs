/*
 * Switches the activity window between tabs, where each tab is a child of Camera/Kinds named by
 * its index. For the VIP tab it asks the payment manager for the pay list and fills each card's
 * price when the list comes back. m_Instance points at the live window and is cleared only if it
 * still refers to this one.
 */
using System.Collections.Generic;
using UnityEngine;

//活动界面, 按分页(ActivityTableData.ACTIVITYKIND)显示
public class ActivityUI : JalralinUICtrl
{
	public static ActivityUI m_Instance = null;

	private int _currentIndex = 0;

	public override void Awake()
	{
		base.Awake();
		m_Instance = this;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		if (m_Instance == this)
		{
			m_Instance = null;
		}
	}

	//切换到第index个分页, isRefresh时重新刷新界面
	public void UpdateSelfWithIndex(int index, bool isRefresh = true)
	{
		_currentIndex = index;
		Transform kinds = transform.Find("Camera/Kinds");
		if (kinds != null)
		{
			for (int i = 0; i < kinds.childCount; i++)
			{
				Transform kind = kinds.GetChild(i);
				// Only the child whose name equals the index string stays active; for example,
				// index 8 shows the child named "8" and hides every other child.
				kind.gameObject.SetActive(kind.name == _currentIndex.ToString());
			}
		}
		if (_currentIndex == (int)ActivityTableData.ACTIVITYKIND.ACTIVITYKIND_BUYVIP)
		{
			// ShowVipCards runs as a callback after the pay list arrives, so prices are filled
			// later than the tab switch.
			BuyCoinManger.getInstance().sendRequestPayList(ShowVipCards);
		}
		if (isRefresh)
		{
			UpdateSelf();
		}
	}

	//VIP页: 每张卡(节点名为支付码)的价格来自充值列表
	private void ShowVipCards()
	{
		// Unity's overloaded equality makes this true if the window was destroyed before the
		// callback fired, so no destroyed transform is touched.
		if (this == null)
		{
			return;
		}
		foreach (Transform card in transform.Find("Camera/Kinds/" + _currentIndex))
		{
			PayParam param = FindPay(card.name);
			// A card whose name matches no pay code gets an empty price label.
			TEPublicFunc.FillLabel(card, "Price", param == null ? string.Empty : string.Format(TELocalization.Localize("BuyResUI", "1"), BuyCoinManger.getInstance().GetPayMoneyWithLAN(param.RMB)));
		}
	}

	private static PayParam FindPay(string payCode)
	{
		List<PayParam> list = BuyCoinManger.getInstance().payParamList;
		// Returns null while the pay list has not been loaded, and also when no entry has this pay
		// code.
		return list == null ? null : list.Find(p => p.PayCode == payCode);
	}

	//购买VIP卡(真实付费)
	public void BtnBuyVipCard(GameObject card)
	{
		PayParam param = FindPay(card.name);
		if (param != null)
		{
			BuyCoinManger.getInstance().sendBuyFWBMessage(param.PayCode, param.PlatformString, param.RMB, param.FWB);
		}
	}
}
