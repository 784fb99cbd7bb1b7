/*
 * Opens windows from resource paths under a scene node and keeps the open ones in a list in
 * opening order; the last entry counts as the top window. A window's node is named after its path
 * with slashes turned to underscores. Opening a path that is already present reuses that node and
 * moves it to the top instead of making a copy. Closing takes the window off the list and destroys
 * its node unless it is resident; when it was on top, the event handler of the new top window is
 * called.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EldaTix
{
	//窗口的打开, 查找与关闭
	public static class TEWindowManager
	{
		public delegate void OpenWindowCallback(TEWindow win);

		//已打开的窗口, 按打开顺序
		private static List<TEWindow> _queue = new List<TEWindow>();

		public static TEWindow OpenWindow(TEScene scene, string path, TEWindow.WindowLayer layer, OpenWindowCallback callback, WindowModel model)
		{
			if (scene == null)
			{
				// A null scene falls back to the scene manager's current scene.
				scene = TESceneMagBase.GetManager().GetCurrentScene();
			}
			string winName = path.Replace('/', '_');
			// e.g. "FightUI/ui" gives the node FightUI_ui, which is looked up among the scene's
			// direct children.
			Transform old = scene.transform.Find(winName);
			if (old != null)
			{
				//已打开: 重新显示并刷新
				TEWindow oldWin = old.GetComponent<TEWindow>();
				if (oldWin == null)
				{
					oldWin = old.gameObject.AddComponent<TEWindow>();
				}
				oldWin.layer = layer;
				oldWin.winModel = model;
				// Remove then Add moves the window to the end of the list, making it the top.
				_queue.Remove(oldWin);
				_queue.Add(oldWin);
				old.gameObject.SetActive(true);
				JalralinUICtrl oldCtrl = old.GetComponentInChildren<JalralinUICtrl>();
				if (oldCtrl != null)
				{
					oldCtrl.UpdateSelf();
				}
				if (callback != null)
				{
					callback(oldWin);
				}
				return oldWin;
			}

			GameObject prefab = Resources.Load(path, typeof(GameObject)) as GameObject;
			GameObject go = Object.Instantiate(prefab);
			go.name = winName;
			go.transform.parent = scene.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;

			TEWindow win = go.GetComponent<TEWindow>();
			if (win == null)
			{
				win = go.AddComponent<TEWindow>();
			}
			win.path = path;
			win.layer = layer;
			win.winModel = model;
			_queue.Add(win);

			// Every TkBehaviour, inactive ones too, gets SynInspector before any JalralinUICtrl
			// gets InstanceSelf; a reused window gets only UpdateSelf.
			foreach (TkBehaviour tk in go.GetComponentsInChildren<TkBehaviour>(true))
			{
				tk.SynInspector();
			}
			foreach (JalralinUICtrl ctrl in go.GetComponentsInChildren<JalralinUICtrl>(true))
			{
				ctrl.InstanceSelf();
			}
			if (callback != null && win != null)
			{
				callback(win);
			}
			return win;
		}

		//最近打开的该种类窗口
		public static TEWindow isOpen(WindowModel model)
		{
			// Searched from the end, so the latest opened or reopened window of that model is
			// found. Destroyed entries compare equal to null and are skipped.
			for (int i = _queue.Count - 1; i >= 0; i--)
			{
				TEWindow win = _queue[i];
				if (win != null && win.winModel == model)
				{
					return win;
				}
			}
			return null;
		}

		public static List<TEWindow> getQueneWindowList()
		{
			// Callers get the list itself, not a copy, with destroyed windows removed.
			_queue.RemoveAll(w => w == null);
			return _queue;
		}

		public static void CloseWindow(ref TEWindow wnd)
		{
			if (wnd != null)
			{
				Close(wnd, false);
			}
			wnd = null;
		}

		//关闭名字以 group 开头的窗口, 如 "Smith" 关闭 Smithy_Forge
		public static void CloseGroupWindws(string group)
		{
			// Iterates a copy because Close removes from the list.
			foreach (TEWindow win in _queue.ToArray())
			{
				if (win != null && win.name.StartsWith(group))
				{
					Close(win, false);
				}
			}
		}

		//关闭所有窗口
		public static void CloseQueue()
		{
			foreach (TEWindow win in _queue.ToArray())
			{
				if (win != null)
				{
					Close(win, true);
				}
			}
			// Close has already removed each live window; this drops the destroyed entries the
			// loop skipped.
			_queue.Clear();
		}

		//关闭窗口: 从场景中移出后销毁, 再通知回到最上层的窗口
		public static void Close(TEWindow win, bool immediate)
		{
			// Checked before removal, because only closing the top window notifies the window
			// below it.
			bool wasTop = _queue.Count > 0 && _queue[_queue.Count - 1] == win;
			_queue.Remove(win);
			GameObject go = win.gameObject;
			if (!win._resident)
			{
				// Deactivating and unparenting first takes the node out of the scene at once, as
				// Destroy only acts at the end of the frame.
				go.SetActive(false);
				go.transform.parent = null;
				if (immediate)
				{
					Object.DestroyImmediate(go);
				}
				else
				{
					Object.Destroy(go);
				}
			}
			// Drops windows destroyed elsewhere so that the new top is a live one.
			_queue.RemoveAll(w => w == null);
			if (wasTop && _queue.Count > 0)
			{
				TEWindow top = _queue[_queue.Count - 1];
				if (top._whenRecieveEvent != null)
				{
					top._whenRecieveEvent();
				}
			}
		}

		internal static void RemoveFromQueue(TEWindow win)
		{
			_queue.Remove(win);
		}

		public static void DialogBox(Transform parent, TEScene scene, string text)
		{
			DialogBox(parent, scene, text, null, null, null, false, false, false, false);
		}

		public static void DialogBox(Transform parent, TEScene scene, string text, string okText)
		{
			DialogBox(parent, scene, text, okText, null, null, false, false, false, false);
		}

		public static void DialogBox(Transform parent, TEScene scene, string text, string okText, TEDialog.Callback callback)
		{
			DialogBox(parent, scene, text, okText, null, callback, false, false, false, false);
		}

		public static void DialogBox(Transform parent, TEScene scene, string text, string okText, TEDialog.Callback callback, bool autoClose)
		{
			DialogBox(parent, scene, text, okText, null, callback, autoClose, false, false, false);
		}

		//提示框: 文字, 确定/取消按钮文字, 回调; autoClose 点背景即取消, hideOk/hideCancel 隐藏按钮, isTop 显示在加载界面之上
		public static void DialogBox(Transform parent, TEScene scene, string text, string okText, string cancelText, TEDialog.Callback callback,
			bool autoClose, bool hideOk, bool hideCancel, bool isTop)
		{
			OpenWindow(scene, TEDialog.ViewPath, isTop ? TEWindow.WindowLayer.Loading : TEWindow.WindowLayer.Dialog, delegate(TEWindow win)
			{
				TEDialog dialog = win.GetComponent<TEDialog>();
				// Without a callback the cancel button is hidden, whatever hideCancel says.
				dialog.SetParam(parent, text, okText, cancelText, callback, autoClose, hideOk, hideCancel || callback == null);
			}, WindowModel.DialogBox);
		}
	}
}
