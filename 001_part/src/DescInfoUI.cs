/*
 * Description popup for an item. The caller sets the static s_itemsObject before opening, and
 * UpdateSelf picks name, text and quality by the object's runtime type. For goods, the text is
 * built from DamageData pairs. An optional buy button routes the close through CloseWithCode,
 * which closes the window first and then reports 1 for buy or -1 for close to the callback.
 */
using UnityEngine;

//物品（符石、天晶、药剂、装备）描述
public class DescInfoUI : JalralinUICtrl
{
	//打开前设置要显示的物品
	public static object s_itemsObject = null;

	public delegate void BuyMenuCallback(int code);

	private BuyMenuCallback _buyCallback = null;
	private Transform _buyMenu;

	public override void SynInspector()
	{
		base.SynInspector();
		// _buyMenu is looked up here and used by InstanceSelf and setBuyMenu, so this must run
		// before them.
		_buyMenu = this.transform.Find("Camera/BuyMenu");
	}

	public override void InstanceSelf()
	{
		// The buy menu starts hidden on each open; a caller shows it through setBuyMenu.
		_buyMenu.gameObject.SetActive(false);
		this.UpdateSelf();
	}

	public override void UpdateSelf()
	{
		base.UpdateSelf();
		string name = string.Empty;
		string describe = string.Empty;
		// A null or unrecognised object leaves an empty name and description with quality 1.
		int quality = 1;
		if (s_itemsObject is MagicPotionParam)
		{
			MagicPotionParam potion = (MagicPotionParam)s_itemsObject;
			name = potion.name;
			describe = potion.describe;
			quality = potion.quality;
		}
		else if (s_itemsObject is MagicSparParam)
		{
			MagicSparParam spar = (MagicSparParam)s_itemsObject;
			name = spar.name;
			describe = spar.describe;
			quality = spar.quality;
		}
		else if (s_itemsObject is RuneStoneParam)
		{
			RuneStoneParam stone = (RuneStoneParam)s_itemsObject;
			name = stone.name;
			describe = stone.describe;
			quality = stone.quality;
		}
		else if (s_itemsObject is GoodsInfo)
		{
			GoodsInfo goods = (GoodsInfo)s_itemsObject;
			name = goods.Name;
			quality = goods.PZ;
			// DamageData is read as (type, value) pairs; an odd trailing element is ignored.
			for (int i = 0; i + 1 < goods.DamageData.Count; i += 2)
			{
				int type = goods.DamageData[i];
				// Float-type values are stored in hundredths: a stored 250 shows as "2.5%", while
				// other types show the raw number.
				string value = GoodsInfo.IsFloatDamageValue(type) ? goods.DamageData[i + 1] * 0.01f + "%" : goods.DamageData[i + 1].ToString();
				// Each pair after the first goes on its own line.
				describe += (describe.Length > 0 ? "\n" : string.Empty) + TELocalization.Localize("PN", type.ToString()) + ":  " + value;
			}
		}
		TEPublicFunc.FillLabel(this.transform, "Camera/Info/Name", HeroInfoMan.GetPZStrColorByIndex(quality) + name);
		TEPublicFunc.FillLabel(this.transform, "Camera/Info/Des", describe);
	}

	//显示购买（兑换）按钮，点击后回调1，关闭回调-1
	public void setBuyMenu(Transform parent, bool isShow, string btnText, BuyMenuCallback callback)
	{
		// The callback replaces any earlier one and is stored even when the menu is hidden.
		_buyCallback = callback;
		_buyMenu.gameObject.SetActive(isShow);
		TEPublicFunc.FillLabel(_buyMenu, "Label", btnText);
	}

	public void BtnBuy()
	{
		CloseWithCode(1);
	}

	public void BtnClose()
	{
		CloseWithCode(-1);
	}

	private void CloseWithCode(int code)
	{
		TEPublicFunc.CloseWindow(this.gameObject);
		if (_buyCallback != null)
		{
			_buyCallback(code);
		}
	}
}
