/*
 * Spar drawing window. The three draw buttons each choose a kind, a currency and a cost. Draw
 * stores the kind and asks the money manager whether the player can pay; if so, SendDraw runs at
 * once. The method name "SendDraw" and this object are passed along so the draw can also be sent
 * later. The result arrives through showRandomSpar, reachable through the static m_Instance, which
 * replaces randomSparList and redraws the list. SparName is also used by the bag window.
 */
using System.Collections.Generic;
using UnityEngine;
using EldaTix;
using TEProtocol;

//炼晶实验室（天晶抽取）
public class MagicTrainBaseUI : JalralinUICtrl
{
	public static MagicTrainBaseUI m_Instance = null;

	//最近一次抽到的天晶
	public List<MagicSparInfo> randomSparList = new List<MagicSparInfo>();

	public TEWrapContent _sparContent;

	//抽取种类: 1 魔晶单抽, 2 魔晶十连, 3 符石十连
	private int _drawKind;

	public override void SynInspector()
	{
		base.SynInspector();
		_sparContent = transform.Find("Camera/Spars/Items").GetComponent<TEWrapContent>();
	}

	public override void InstanceSelf()
	{
		m_Instance = this;
		this.UpdateSelf();
	}

	public override void UpdateSelf()
	{
		base.UpdateSelf();
		// Items are laid out ten per row with a spacing of (0, -60).
		_sparContent.CreateItemsList(new Vector2(0, -60), 10, randomSparList.Count, UpdateSparItem);
	}

	private void UpdateSparItem(GameObject item, int index)
	{
		TEPublicFunc.FillLabel(item.transform, "Name", SparName(randomSparList[index]), true);
	}

	//天晶名(按品质着色)与等级
	public static string SparName(MagicSparInfo spar)
	{
		// The color index is quality + 1, so a spar of quality 0 gets the color for index 1,
		// followed by its name and " Lv." with its level.
		return HeroInfoMan.GetPZStrColorByIndex(spar.quality + 1) + spar.name + " Lv." + spar.LV;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		if (m_Instance == this)
		{
			m_Instance = null;
		}
	}

	public void BtnDrawMj()
	{
		Draw(1, 2, (int)BaseDef.CreateSparMJOneCost);
	}

	public void BtnDrawMjTen()
	{
		Draw(2, 2, (int)BaseDef.CreateSparMJTenCost);
	}

	public void BtnDrawFwbTen()
	{
		// The ten-draw cost in the other currency is read from a per-version array, indexed by the
		// current version zone.
		Draw(3, 1, BaseArrayDef.CreateSparFwbTenCost_Ver[(int)TKConfigurationRoot.Shared._verZone]);
	}

	//moneyType: 1 符石, 2 魔晶
	private void Draw(int kind, int moneyType, int cost)
	{
		// The kind is kept in a field because SendDraw takes no arguments when it is invoked later
		// by name.
		_drawKind = kind;
		if (TEInstanceFunc.Instance().ManagerMoney(gameObject, "SendDraw", moneyType, cost, "抽取天晶"))
		{
			SendDraw();
		}
	}

	//魔晶不足而确认以符石补足时也由此发出
	private void SendDraw()
	{
		Wait.startWait(string.Empty);
		// Sends the stored draw kind together with whether the player's union is stored.
		MagicSparManger.getInstance().randomTrainSpar(_drawKind, FactionPKData.GetManager().MyUnionInStored());
	}

	//抽取返回，失败时为null
	public void showRandomSpar(List<MagicSparInfo> sparList)
	{
		Wait.stopWait();
		// Cleared first, so a null result leaves the list empty and the window shows no items.
		randomSparList.Clear();
		if (sparList != null)
		{
			randomSparList.AddRange(sparList);
		}
		this.UpdateSelf();
	}

	//天晶背包
	public void BtnBag()
	{
		TEWindowManager.OpenWindow(TESceneMagBase.GetManager().GetCurrentScene(), "MagicTrain/MagicTrainBagUI", TEWindow.WindowLayer.SubWindow, null, WindowModel.MagicTrainBag);
	}
}
