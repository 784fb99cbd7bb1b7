/*
 * Shared UI helpers in a lazily created singleton: item and hero description windows, currency
 * checks with prompts, quality settings, and a reference count for resources by name. The ShowIcon
 * and ManagerMoney overloads all forward to their fullest form, with empty strings, null or zero
 * for the omitted arguments. Windows open through the window manager with a callback. Buttons
 * added to them report back by sending a method name to a GameObject, and a missing receiver is
 * ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using EldaTix;

//公用界面功能: 物品与英雄说明, 货币检查, 画面质量, 资源引用计数
public class TEInstanceFunc
{
	public delegate void PublicDelegate();

	public delegate void PublicRetDelegate(int code, string msg);

	public delegate void PublicObjDelegate(UnityEngine.Object obj);

	//ManagerMoney 的货币种类: 1 功勋币, 2 魔晶
	public enum ManagerMoneyType
	{
		/// <summary>
		/// The int overloads also accept 1 for the other currency listed above.
		/// </summary>
		GOLD = 2,
	}

	//画面质量设置
	public class GameQuality
	{
		/// <summary>
		/// isDisplayCityHero is checked before city heroes are loaded.
		/// </summary>
		public bool isDisplayCityHero = true;
		public bool isDisplayHeroEffect = true;
		public bool isSetResolution = true;
		public bool isUseBlurry = true;
	}

	private static TEInstanceFunc instance = null;

	public GameQuality _gameQuality = new GameQuality();

	private Dictionary<string, int> _resNames = new Dictionary<string, int>();

	public static TEInstanceFunc Instance()
	{
		if (instance == null)
		{
			instance = new TEInstanceFunc();
		}
		return instance;
	}

	//使用资源: 引用计数加一
	public void AppendName(string name)
	{
		int count;
		// TryGetValue leaves count at 0 for a new name, so the first call stores 1.
		_resNames.TryGetValue(name, out count);
		_resNames[name] = count + 1;
	}

	//释放资源: 引用计数减一, 无人使用时返回 true
	public bool RemoveResIsDestroy(string name)
	{
		int count;
		if (!_resNames.TryGetValue(name, out count))
		{
			// After two AppendName calls, the first release stores 1 and returns false, and the
			// second drops the entry and returns true. A name that was never appended also returns
			// true.
			return true;
		}
		count--;
		if (count <= 0)
		{
			_resNames.Remove(name);
			return true;
		}
		_resNames[name] = count;
		return false;
	}

	public void ShowIcon(Transform parent, object item, Vector3 pos, int type)
	{
		ShowIcon(parent, item, pos, type, 0f, null, string.Empty, string.Empty);
	}

	public void ShowIcon(Transform parent, object item, Vector3 pos, int type, float delay)
	{
		ShowIcon(parent, item, pos, type, delay, null, string.Empty, string.Empty);
	}

	//物品说明窗口; target 与 func 给出时显示按钮, 点下后向 target 发送 func;
	//打造成功的装备在装备说明窗口(DescEQ/ui)中显示, 打开后向 parent 及其上层回报 ForgeSuccessBack
	public void ShowIcon(Transform parent, object item, Vector3 pos, int type, float delay, GameObject target, string func, string btnText)
	{
		// The item goes into a static field before any delay, so a later ShowIcon call overwrites
		// it even if this window has not opened yet.
		DescInfoUI.s_itemsObject = item;
		// ForgeSucceed (22) picks the equipment window and the forge-success report; every other
		// type opens the general item window.
		bool forged = type == (int)ShowIconType.ForgeSucceed;
		TweenCallback open = delegate()
		{
			TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();
			TEWindowManager.OpenWindow(scene, forged ? "DescEQ/ui" : "DescInfo/DescInfoUI", TEWindow.WindowLayer.Dialog, delegate(TEWindow win)
			{
				if (forged)
				{
					parent.SendMessageUpwards("ForgeSuccessBack", win, SendMessageOptions.DontRequireReceiver);
				}
				// The extra button is set up only when both target and func are given.
				if (target != null && !string.IsNullOrEmpty(func))
				{
					win.GetComponent<DescInfoUI>().setBuyMenu(parent, true, btnText, delegate
					{
						target.SendMessage(func, SendMessageOptions.DontRequireReceiver);
					});
				}
			}, WindowModel.Desc_Info);
		};
		// A positive delay opens the window later through a DOTween delayed call; zero or a
		// negative delay opens it now.
		if (delay > 0f)
		{
			DOVirtual.DelayedCall(delay, open);
		}
		else
		{
			open();
		}
	}

	public void ShowHeroParam(Transform parent, MyHeroInfo hero, string func, int type, string btnText)
	{
		ShowHeroParam(parent, hero, func, type, btnText, null);
	}

	//英雄说明窗口; func 给出时显示按钮, 点下后向 parent 发送 func
	public void ShowHeroParam(Transform parent, MyHeroInfo hero, string func, int type, string btnText, object param)
	{
		TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();
		TEWindowManager.OpenWindow(scene, "Desc/HeroDesc", TEWindow.WindowLayer.Dialog, delegate(TEWindow win)
		{
			// Without a Btn child nothing is set up. An empty func hides the button, which is
			// still filled with btnText.
			Transform btn = win.transform.Find("Camera/Btn");
			if (btn == null)
			{
				return;
			}
			btn.gameObject.SetActive(!string.IsNullOrEmpty(func));
			TEPublicFunc.FillLabel(btn, "Label", btnText);
			UIEventListener.Get(btn.gameObject).onClick = delegate(GameObject go)
			{
				TEPublicFunc.CloseWindow(win.gameObject);
				parent.SendMessage(func, SendMessageOptions.DontRequireReceiver);
			};
		}, WindowModel.Desc_Hero);
	}

	public bool ManagerMoney(GameObject target, string func, int type, int cost)
	{
		return ManagerMoney(target, func, string.Empty, type, cost, string.Empty);
	}

	public bool ManagerMoney(GameObject target, string func, int type, int cost, string reason)
	{
		return ManagerMoney(target, func, string.Empty, type, cost, reason);
	}

	public bool ManagerMoney(GameObject target, string func, ManagerMoneyType type, int cost, string reason)
	{
		return ManagerMoney(target, func, string.Empty, (int)type, cost, reason);
	}

	public bool ManagerMoney(GameObject target, string func, string buyFunc, int type, int cost)
	{
		return ManagerMoney(target, func, buyFunc, type, cost, string.Empty);
	}

	//检查货币(1 功勋币, 2 魔晶)是否足够; 魔晶不足而功勋币够兑换时, 确定后向 target 发送 func(由它兑换);
	//功勋币不足时提示, 确定后向 target 发送 buyFunc(去充值)
	public bool ManagerMoney(GameObject target, string func, string buyFunc, int type, int cost, string reason)
	{
		JalralinAccount account = JalralinAccount.Manager();
		// type is shifted down by one for the account check, so type 2 is checked as 1.
		if (account.IsEnough(type - 1, cost))
		{
			return true;
		}
		TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();
		int kind = 0;
		if (type == (int)ManagerMoneyType.GOLD)
		{
			// When kind comes back as 1, only this dialog is shown, and its OK sends func to
			// target; the top-up prompt below is skipped.
			string notice = account.DescResInsu(cost, ref kind);
			if (kind == 1)
			{
				TEWindowManager.DialogBox(null, scene, notice, TELocalization.Localize("UIPublic", "1"), delegate(TEDialog dialog, TEDialog.Action act)
				{
					if (act == TEDialog.Action.OK && target != null && !string.IsNullOrEmpty(func))
					{
						target.SendMessage(func, SendMessageOptions.DontRequireReceiver);
					}
				});
				return false;
			}
		}
		// Every other shortfall shows the generic prompt, and its OK sends buyFunc to target when
		// one is given.
		TEWindowManager.DialogBox(null, scene, TELocalization.Localize("MoneyManager", "2"), TELocalization.Localize("UIPublic", "1"), delegate(TEDialog dialog, TEDialog.Action act)
		{
			if (act == TEDialog.Action.OK && target != null && !string.IsNullOrEmpty(buyFunc))
			{
				target.SendMessage(buyFunc, SendMessageOptions.DontRequireReceiver);
			}
		});
		// Any shortfall returns false, even if the player confirms later, so the follow-up runs
		// only through func or buyFunc.
		return false;
	}
}
