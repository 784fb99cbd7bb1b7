/*
 * Static helpers shared by UI and game code. They close windows through TEWindowManager, spawn
 * floating text that rises and destroys itself, fill labels, icons and gray states, format times
 * and fight power, make random picks, and schedule the push that tells when strength is full. The
 * shared state is small: the current guide id and step, the time of the last guide step, and one
 * parent per UI type for PZ effects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using EldaTix;

//公用函数: 窗口关闭, 飘字, 标签与图标填充, 时间, 战力
public class TEPublicFunc
{
	//飘字: 向上飘动后消失
	public class FlyWord : MonoBehaviour
	{
		/// <summary>
		/// The tween length and the delayed Destroy both use FlyTime, so the object disappears just
		/// as the rise ends.
		/// </summary>
		public const float FlyTime = 1.5f;
		public const float FlyHeight = 80f;

		/// <summary>
		/// Stops a second tween and a second Destroy when StartFly is called by hand and then again
		/// from Start.
		/// </summary>
		private bool _flying = false;

		void Start()
		{
			StartFly();
		}

		public void StartFly()
		{
			if (_flying)
			{
				return;
			}
			_flying = true;
			// Moves up by FlyHeight in local space, starting from wherever the object sits when
			// flying begins.
			transform.DOLocalMoveY(transform.localPosition.y + FlyHeight, FlyTime);
			Destroy(gameObject, FlyTime);
		}
	}

	//当前新手引导
	public static int GuideID = 0;
	public static int GuideStep = 0;

	/// <summary>
	/// Starts at 0, so the first LastStepTime call returns the time since startup.
	/// </summary>
	private static float _lastStepTime = 0f;

	/// <summary>
	/// Holds one parent per UI type, set by LoadPlayerPZEffect. A later call for the same type
	/// replaces it.
	/// </summary>
	private static Dictionary<Type, Transform> _pzEffectParents = new Dictionary<Type, Transform>();

	public static void CloseWindow(GameObject win)
	{
		CloseWindow(win, false);
	}

	//关闭窗口; immediate 立即销毁
	public static void CloseWindow(GameObject win, bool immediate)
	{
		if (win == null)
		{
			return;
		}
		// Searches the object and its ancestors, inactive ones included, and closes the nearest
		// TEWindow through the window manager. An object outside any window is simply destroyed.
		TEWindow[] windows = win.GetComponentsInParent<TEWindow>(true);
		if (windows.Length > 0)
		{
			TEWindowManager.Close(windows[0], immediate);
		}
		else
		{
			UnityEngine.Object.Destroy(win);
		}
	}

	//按名字关闭当前场景中的窗口
	public static void CloseWindow(string name)
	{
		// Does nothing when no UI with that name is found in the current scene.
		Transform win = TESceneMagBase.GetManager().FindUI(name);
		if (win != null)
		{
			CloseWindow(win.gameObject, false);
		}
	}

	public static FlyWord AddFlySpriteAndLabel(string text)
	{
		return AddFlySpriteAndLabel(text, null, null);
	}

	//在 parent(缺省为等待窗口的锚点)下飘出文字与图标
	public static FlyWord AddFlySpriteAndLabel(string text, string spriteName, Transform parent)
	{
		if (parent == null)
		{
			// With no parent given, the text goes under the wait window's fly parent while the
			// main scene holds the wait window. Otherwise it goes under the current scene's root.
			TESceneMain main = TESceneMain.GetManager();
			if (main != null && main.transform.Find("wait_ChrysanthemumUI") != null)
			{
				parent = Wait.GetFlyParent();
			}
			else
			{
				parent = TESceneMagBase.GetManager().GetCurrentScene().transform;
			}
		}
		GameObject obj = new GameObject("FlyWord");
		// Copying the parent's layer keeps the text on the layer that the parent's camera draws.
		obj.layer = parent.gameObject.layer;
		obj.transform.parent = parent;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		UILabel label = obj.AddComponent<UILabel>();
		label.text = text;
		// Depth 100 draws the text above widgets of lower depth in the same panel.
		label.depth = 100;
		// The Icon child is only made when a sprite name is given. It sits at the label's centre.
		if (!string.IsNullOrEmpty(spriteName))
		{
			GameObject icon = new GameObject("Icon");
			icon.layer = obj.layer;
			icon.transform.parent = obj.transform;
			icon.transform.localPosition = Vector3.zero;
			icon.AddComponent<UISprite>().spriteName = spriteName;
		}
		// The object is registered with FlyWordCache before FlyWord is added. FlyWord's Start
		// begins the rise before its first update unless the caller starts it sooner.
		FlyWordCache.GetInstance().AddFlyWord(obj);
		return obj.AddComponent<FlyWord>();
	}

	public static void FillLabel(Transform parent, string path, string text)
	{
		FillLabel(parent, path, text, true);
	}

	//设置 parent 下 path 处标签的文字与显示
	public static void FillLabel(Transform parent, string path, string text, bool show)
	{
		// An empty path targets parent itself. A path that finds nothing leaves everything
		// unchanged.
		Transform node = string.IsNullOrEmpty(path) ? parent : parent.Find(path);
		if (node == null)
		{
			return;
		}
		UILabel label = node.GetComponent<UILabel>();
		if (label != null)
		{
			label.text = text;
		}
		// Visibility is set even when the node has no UILabel.
		node.gameObject.SetActive(show);
	}

	public static void LoadGoodsByGoodsInfo(Transform icon, GoodsInfo info)
	{
		LoadGoodsByGoodsInfo(icon, info, null, false);
	}

	public static void LoadGoodsByGoodsInfo(Transform icon, GoodsInfo info, string iconName)
	{
		LoadGoodsByGoodsInfo(icon, info, iconName, false);
	}

	//物品图标: iconName 缺省用物品自己的图标; showPz 时按品质设置颜色
	public static void LoadGoodsByGoodsInfo(Transform icon, GoodsInfo info, string iconName, bool showPz)
	{
		if (icon == null)
		{
			return;
		}
		// An explicit iconName wins over the item's Icon. With neither, the sprite gets a null
		// name.
		if (string.IsNullOrEmpty(iconName) && info != null)
		{
			iconName = info.Icon;
		}
		UISprite sprite = icon.GetComponent<UISprite>();
		if (sprite != null)
		{
			sprite.spriteName = iconName;
			if (showPz && info != null)
			{
				// The PZ colour tints the sprite only when showPz is set and info exists.
				// Otherwise the sprite keeps its colour.
				sprite.color = HeroInfoMan.GetPZColorByIndex(info.PZ);
			}
		}
		UITexture texture = icon.GetComponent<UITexture>();
		if (texture != null)
		{
			// The same name is used as a Resources path for a UITexture. A name that loads nothing
			// leaves mainTexture null.
			texture.mainTexture = Resources.Load(iconName, typeof(Texture)) as Texture;
		}
	}

	//重新计算全部英雄属性
	public static void UpdateAllHeroParam()
	{
		// Does nothing when no hero list exists. Otherwise each hero recomputes its own values
		// through ResetParem.
		List<MyHeroInfo> heros = JalralinConfig.shared.GetHeroInfo();
		if (heros == null)
		{
			return;
		}
		foreach (MyHeroInfo hero in heros)
		{
			hero.ResetParem();
		}
	}

	//出战队伍的总战力
	public static string getPKMaxPower()
	{
		int power = 0;
		// Adds up FightPower over the team list of kind 1. With no team the result is "0".
		List<HeroTeam> team = FightTeamManager.GetManager().FightHeroByKind(1);
		if (team != null)
		{
			foreach (HeroTeam node in team)
			{
				power += node.Hero.FightPower;
			}
		}
		return power.ToString();
	}

	//英雄中的最高战力
	public static string getMaxPowerFromHeros()
	{
		int power = 0;
		List<MyHeroInfo> heros = JalralinConfig.shared.GetHeroInfo();
		if (heros != null)
		{
			foreach (MyHeroInfo hero in heros)
			{
				// Gives the highest single FightPower, or "0" when there are no heroes.
				power = Mathf.Max(power, hero.FightPower);
			}
		}
		return power.ToString();
	}

	//当前时间戳(秒)
	public static long GetTimeStamp()
	{
		return GetTimeStamp(DateTime.Now);
	}

	public static long GetTimeStamp(DateTime time)
	{
		// DateTime.Now is local time and the subtraction ignores DateTimeKind, so the count runs
		// on the local clock.
		return GetTimeStamp(time, new DateTime(1970, 1, 1, 0, 0, 0, 0));
	}

	public static long GetTimeStamp(DateTime time, DateTime start)
	{
		// The cast truncates fractions toward zero: 59.9 seconds gives 59.
		return (long)(time - start).TotalSeconds;
	}

	//延时回调
	public static Tween DoNullBackcall(float delay, TweenCallback callback)
	{
		// Passing false keeps the delay tied to Time.timeScale, so a paused or slowed game delays
		// the callback too.
		return DOVirtual.DelayedCall(delay, callback, false);
	}

	public static Tweener DoVirtualFloat(float from, float to, float duration, TweenCallback<float> update, Ease ease)
	{
		return DOVirtual.Float(from, to, duration, update).SetEase(ease);
	}

	//控件变灰或恢复
	public static void WidgetChangeGray(Transform node, bool gray)
	{
		if (node == null)
		{
			return;
		}
		// Gray is half brightness. Each widget keeps its own alpha, so a faded widget stays faded.
		Color color = gray ? new Color(0.5f, 0.5f, 0.5f, 1f) : Color.white;
		foreach (UIWidget widget in node.GetComponentsInChildren<UIWidget>(true))
		{
			widget.color = new Color(color.r, color.g, color.b, widget.alpha);
		}
		// Only the collider on node itself is turned off. Colliders on its children are left as
		// they are.
		Collider col = node.GetComponent<Collider>();
		if (col != null)
		{
			col.enabled = !gray;
		}
	}

	//通知被点中的物体(新手引导等在上面监听点击)
	public static void SendTouchEvent(Transform target)
	{
		// Reaches components on target's own object only. Without an OnClick receiver nothing
		// happens, and a null target throws.
		target.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

	//帮会职位名
	public static string PostIndexToPostName(int postIndex)
	{
		// A post with no text gives "FactionPost.<index>" through Localize's fallback.
		return TELocalization.Localize("FactionPost", postIndex.ToString());
	}

	public static void AppendButtonEffect(Transform button, bool isBig, int effectId)
	{
		AppendButtonEffect(button, Vector3.zero, Vector3.one, isBig);
	}

	//按钮上的提示特效
	public static void AppendButtonEffect(Transform button, Vector3 pos, Vector3 scale, bool isBig)
	{
		// Each button gets at most one ButtonEffect child: a second call finds the first one and
		// returns.
		if (button == null || button.Find("ButtonEffect") != null)
		{
			return;
		}
		GameObject effect = new GameObject("ButtonEffect");
		effect.layer = button.gameObject.layer;
		effect.transform.parent = button;
		effect.transform.localPosition = pos;
		effect.transform.localScale = scale;
	}

	public static void DestroyButtonEffect(Transform button)
	{
		DestroyButtonEffect(button, false);
	}

	public static void DestroyButtonEffect(Transform button, bool immediate)
	{
		if (button == null)
		{
			return;
		}
		Transform effect = button.Find("ButtonEffect");
		if (effect != null)
		{
			// Destroy only takes effect at the end of the frame, so the child is detached first. A
			// Find for "ButtonEffect" later in the same frame no longer sees it, and
			// AppendButtonEffect can add a fresh one.
			effect.parent = null;
			UnityEngine.Object.Destroy(effect.gameObject);
		}
	}

	//在 parent 下复制 prefab 并命名
	public static GameObject CloneGameObject(GameObject parent, GameObject prefab, string name)
	{
		GameObject obj = NGUITools.AddChild(parent, prefab);
		// Renamed so later Find calls can rely on a known name instead of the one the instance was
		// given.
		obj.name = name;
		return obj;
	}

	//按钮文字及颜色
	public static void ButtonColorIndex(UILabel label, string text, int colorIndex)
	{
		label.text = text;
		label.color = HeroInfoMan.GetPZColorByIndex(colorIndex);
	}

	//品质底框
	public static void SetPzMBGByColor(Transform node, string spriteName, int pz)
	{
		if (node == null)
		{
			return;
		}
		UISprite sprite = node.GetComponent<UISprite>();
		if (sprite != null)
		{
			sprite.spriteName = spriteName;
			SetPzMBGByColor(sprite, pz);
		}
	}

	public static void SetPzMBGByColor(UISprite sprite, int pz)
	{
		sprite.color = HeroInfoMan.GetPZColorByIndex(pz);
	}

	//透明度渐变
	public static void AlphaActionWithNode(Transform node, float duration, float from, float to)
	{
		// A null node throws here. A node without a UIRect is left untouched.
		UIRect rect = node.GetComponent<UIRect>();
		if (rect == null)
		{
			return;
		}
		// The start value is applied at once, so the first frame does not show the old alpha.
		rect.alpha = from;
		DOVirtual.Float(from, to, duration, delegate(float value)
		{
			// The node may be destroyed while the tween runs. Unity's null check stops writes to
			// it then.
			if (rect != null)
			{
				rect.alpha = value;
			}
		});
	}

	//玩家说明文字, 如未加入帮会时的帮会名
	public static string GetPlayerDesc(int index, string append)
	{
		return TELocalization.Localize("PlayerDesc", index.ToString()) + append;
	}

	//进入后台: 体力未满时预约体力回满的推送
	public static void OnPush()
	{
		// Nothing is cancelled or scheduled without a logged-in user id.
		if (JalralinAccount.Manager().UserID <= 0)
		{
			return;
		}
		string channel = SystemInfo.deviceUniqueIdentifier;
		// The device's earlier push is cancelled first, so at most one push from here is pending.
		// With strength already full, none is left.
		TEPHPClient.getInstance().CancelPushDataWithParams(channel);
		int lack = FightManger.getInstance().FightData.MaxStrength - FightManger.getInstance().FightData.Strength;
		if (lack > 0)
		{
			// For example, MaxStrength 100 and Strength 95 give a lack of 5. With a
			// StrengthRecoverTime of 300, the push is due after 1500.
			int delay = lack * (int)TEProtocol.BaseDef.StrengthRecoverTime;
			TEPHPClient.getInstance().SendPushDataWithParams(channel, TELocalization.Localize("Push", "1"), TELocalization.Localize("Push", "2"), delay);
		}
	}

	//静态表加载完成后建立各数据管理类
	public static void InstanceAllClass()
	{
		// The getters are called only for their side effect of creating each singleton, in this
		// order.
		PlayerData.Mananger();
		TEInstanceFunc.Instance();
		FightManger.getInstance();
	}

	//从 Resources 加载并挂到 parent 下
	public static void InstanceByResources(GameObject parent, string path, TEInstanceFunc.PublicObjDelegate back)
	{
		GameObject prefab = Resources.Load(path, typeof(GameObject)) as GameObject;
		GameObject obj = NGUITools.AddChild(parent, prefab);
		// Named after the prefab so the instance can be found by the prefab's name. The callback
		// runs after parenting.
		obj.name = prefab.name;
		if (back != null)
		{
			back(obj);
		}
	}

	//上一步引导至今的时间; reset 时从现在重新计时
	public static float LastStepTime(bool reset)
	{
		float now = Time.realtimeSinceStartup;
		// Uses real time, so Time.timeScale has no effect. With reset false the mark stays, and
		// repeated calls return growing intervals.
		float interval = now - _lastStepTime;
		if (reset)
		{
			_lastStepTime = now;
		}
		return interval;
	}

	//建筑名字标签
	public static void LoadBuildName(string key, Transform pt, bool show)
	{
		JalralinModel model = pt.GetComponentInParent<JalralinModel>();
		// The nearest JalralinModel above pt supplies the name. key is used when there is none or
		// it has no buildData.
		string name = model != null && model.buildData != null ? model.buildData.Name : key;
		Transform node = pt.Find("BuildName");
		// Reuses the BuildName child from an earlier call, and builds a new labelled child only
		// the first time.
		if (node == null)
		{
			node = new GameObject("BuildName").transform;
			node.gameObject.layer = pt.gameObject.layer;
			node.parent = pt;
			node.localPosition = Vector3.zero;
			node.gameObject.AddComponent<UILabel>();
		}
		FillLabel(node, string.Empty, name, show);
	}

	//品质特效的挂点
	public static void LoadPlayerPZEffect(Type uiType, Transform parent, int count)
	{
		// Only the parent is kept for uiType. PlayerPZEffect reads it later.
		_pzEffectParents[uiType] = parent;
	}

	public static void PlayerPZEffect(Type uiType, int index, int pz, Vector3 pos, Vector3 scale)
	{
		Transform parent;
		// Nothing is sent before a parent is registered for uiType, or after that parent is
		// destroyed. For example, index 2 and pz 4 give the name "PZEffect2" and the path
		// "UIEffect/pz/pz_4".
		if (_pzEffectParents.TryGetValue(uiType, out parent) && parent != null)
		{
			EntranceEffectEvent evt = new EntranceEffectEvent(parent, pos, scale, "PZEffect" + index, "UIEffect/pz/pz_" + pz);
			ClientEvent.singleton().sendEvent(EventId.PathPosEffect, evt);
		}
	}

	//按概率列表抽取下标, 都未抽中时返回 count
	public static int RandomIndexWithProbList(List<float> probs, int count)
	{
		float value = UnityEngine.Random.value;
		float sum = 0f;
		// For example, probs {0.2, 0.5} and a draw of 0.6: the running sum is 0.2 and then 0.7, so
		// index 1 is returned. A draw of 0.9 passes every entry and returns count. Entries at or
		// beyond count, or beyond the list, are never read.
		for (int i = 0; i < count && i < probs.Count; i++)
		{
			sum += probs[i];
			if (value < sum)
			{
				return i;
			}
		}
		return count;
	}

	//打乱顺序的新列表
	public static List<T> RandomList<T>(List<T> list)
	{
		// Works on a copy, so the caller's list keeps its order. Each position i swaps with a
		// random index from 0 to i, because Range's upper bound is exclusive.
		List<T> result = new List<T>(list);
		for (int i = result.Count - 1; i > 0; i--)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			T temp = result[i];
			result[i] = result[j];
			result[j] = temp;
		}
		return result;
	}

	//去掉 NGUI 的 [xxxxxx] [-] 颜色标记
	public static string StrRemoveBBCode(string text)
	{
		// For example, "[ff0000]Hi[-]" becomes "Hi". Other bracket tags, and colour tags of any
		// other length, are kept.
		return System.Text.RegularExpressions.Regex.Replace(text, @"\[([0-9a-fA-F]{6}|-)\]", string.Empty);
	}

	//秒数拆为天时分秒
	public static void stringToTime(long time, ref long day, ref long hour, ref long min, ref long sec)
	{
		// For example, 90061 seconds gives day 1, hour 1, min 1, sec 1.
		day = time / 86400;
		hour = time % 86400 / 3600;
		min = time % 3600 / 60;
		sec = time % 60;
	}

	//秒数显示为 时:分:秒, withDay 时为 天:时:分:秒
	public static string TimeToString(long time, bool withDay)
	{
		long day = 0, hour = 0, min = 0, sec = 0;
		stringToTime(time, ref day, ref hour, ref min, ref sec);
		if (withDay)
		{
			return string.Format("{0}:{1:00}:{2:00}:{3:00}", day, hour, min, sec);
		}
		// Without days, the hours run past 24: 90061 gives "25:01:01". With days, it gives
		// "1:01:01:01".
		return string.Format("{0:00}:{1:00}:{2:00}", day * 24 + hour, min, sec);
	}
}
