/*
 * Base behaviour for UI windows that render through their own TkUICamera and, when opened, show a
 * blurred snapshot of the city or of the window below them. Start adds the window to the static
 * _UIs list, requests a blur texture from the city camera or the previous window's camera, and
 * records each hidden camera's culling mask in _preCameras. DelayShowBlurBk fades the blur in and
 * only then zeroes those masks. OnDestroy fires _delegateOnDestroy so windows above restore this
 * window's camera, then restores its own saved masks. It also swaps screenshot materials named by
 * MatPathName and shares helpers for tables, hero tips and experience.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EldaTix;

public class JalralinUICtrl : TkBehaviour
{
	/// <summary>
	/// When true, the window takes the city blur path even while other windows are open, reusing
	/// the first window's blur texture in the city.
	/// </summary>
	public bool _userCityCamera = false;
	
	/// <summary>
	/// Maps each camera to the culling mask it had before this window hid it; the mask is written
	/// back on destroy, or earlier when the parent owning that camera closes.
	/// </summary>
	protected Dictionary<Camera, int> _preCameras = new Dictionary<Camera, int>();
	
	public delegate void OnDestroyUICtrl(JalralinUICtrl ui);
	
	public event OnDestroyUICtrl _delegateOnDestroy;
	
	/// <summary>
	/// Windows below this one whose destroy event it subscribed to, kept so OnDestroy can
	/// unsubscribe.
	/// </summary>
	protected List<JalralinUICtrl> _toListernUICtrl = new List<JalralinUICtrl>();
	
	/// <summary>
	/// Delays the blur background by 0.3 seconds.
	/// </summary>
	public bool _isWaitingWinAnim = true;
	
	public bool _autoBlurMask = true;
	
	public bool _autoClose = true;
	
	public TkUICamera _tkUICamera;
	
	/// <summary>
	/// Every started window that has a TkUICamera, in start order; index 0 is the bottom window and
	/// Count-2 is the one just below the newest.
	/// </summary>
	public static List<JalralinUICtrl> _UIs = new List<JalralinUICtrl> ();
	
	//截屏更换材质 
	public string MatPathName = string.Empty;
	
	public override void SynInspector()
	{
		base.SynInspector();
		// SynInspector must find this "Camera" child before Start runs, or the window is never
		// added to _UIs.
		Transform cameraTrans = transform.Find("Camera");
		if (null != cameraTrans)
		{
			_tkUICamera = cameraTrans.GetComponent<TkUICamera>();
		}
	}

	//使用awake代替start事件
	public virtual void Awake()
	{
		ResetMat(false);
	}
	
	public virtual void Start ()
	{
		if (null != _tkUICamera)
		{
			_UIs.Add(this);

			// The first window, or one using _userCityCamera, blurs the city view; later windows
			// blur the window beneath them in the else-if branch.
			if (_UIs.Count == 1 || _userCityCamera)
			{
				if (_autoBlurMask)
				{
					switch(TESceneMagBase.GetManager().state)
					{
					case TESceneMagBase.SceneState.MyCity:
					case TESceneMagBase.SceneState.OtherCity:
						{
						// If the first window already has a blur texture, it is shown directly and
						// the break skips both mask saving and a new capture. If it has none,
						// control falls through to a fresh capture without saving any masks.
						if (_userCityCamera && _UIs.Count > 1)
						{
							Texture cityTex = _UIs[0]._tkUICamera._blurBkTex.mainTexture;
							if (null != _tkUICamera && null != cityTex)
							{
								_tkUICamera.SetBkUITextrue(false, cityTex, OnPressBackGround);
								_tkUICamera._blurObj.SetActive(false);
								StartCoroutine_Auto(DelayShowBlurBk());
								break;
							}
						}
						else
						{
							// Saves the city and main UI camera masks so DelayShowBlurBk can zero
							// them and OnDestroy can restore them.
							_preCameras.Add(JalralinCamera.shared.mCamera, JalralinCamera.shared.mCamera.cullingMask);
							_preCameras.Add(UIMain.shared.uiCamera, UIMain.shared.uiCamera.cullingMask);
						}
						// The new capture replaces the shared CityTexture after destroying the
						// previous one; _tkUICamera is checked again because the callback can
						// arrive after the window is gone.
						JalralinCamera.shared.GenBlurTextrue(delegate(Texture tex)
						                               { 
							if (null != TESceneMagBase.GetManager().CityTexture)
							{
								Destroy(TESceneMagBase.GetManager().CityTexture);
								TESceneMagBase.GetManager().CityTexture = null;
							}
							TESceneMagBase.GetManager().CityTexture = new Texture();
							TESceneMagBase.GetManager().CityTexture = tex;
							if (null != _tkUICamera)  //建造界面报异常的bug修复
							{		
								_tkUICamera.SetBkUITextrue(false, tex, OnPressBackGround);
								_tkUICamera._blurObj.SetActive(false);
								StartCoroutine_Auto(DelayShowBlurBk());
							}
						});

						break;
						}
					default:
						break;
					}
				}
				else
				{
					TEWindow tempWndInfo = GetComponent<TEWindow>();
					// Without blur, the city and main UI cameras are hidden at once, except for
					// Guide_UI and Achievement windows, which leave the view underneath visible.
					if (null != tempWndInfo && tempWndInfo.winModel != WindowModel.Guide_UI && tempWndInfo.winModel != WindowModel.Achievement)
					{
						_preCameras.Add(JalralinCamera.shared.mCamera, JalralinCamera.shared.mCamera.cullingMask);
						_preCameras.Add(UIMain.shared.uiCamera, UIMain.shared.uiCamera.cullingMask);
						JalralinCamera.shared.mCamera.cullingMask = 0;
						UIMain.shared.uiCamera.cullingMask = 0;
					}
					//处理视角不在首页出现模糊背景的问题
					if (null != tempWndInfo && tempWndInfo.winModel == WindowModel.Loding_UI && TESceneMagBase.GetManager().state != TESceneMagBase.SceneState.OtherCity)
					{
						// A Loding_UI window outside OtherCity still gets a blur background taken
						// from the city camera.
						JalralinCamera.shared.GenBlurTextrue(delegate(Texture tex)
					    { 						
							if (null != _tkUICamera)  
							{		
								_tkUICamera.SetBkUITextrue(false, tex, OnPressBackGround);
								_tkUICamera._blurObj.SetActive(false);
								StartCoroutine_Auto(DelayShowBlurBk());
							}
					    });
					}
				}
			}
			//使得第二次点开能显示模糊效果
			else if (_autoBlurMask)
			{
				
				switch(TESceneMagBase.GetManager().state)
				{
					case TESceneMagBase.SceneState.MyCity:
					case TESceneMagBase.SceneState.Fight:
					{			
						// In MyCity or Fight, the window just below is blurred. Subscribing to its
						// destroy event lets its camera mask be restored if it closes before this
						// one.
						JalralinUICtrl tempUICtrl = _UIs[_UIs.Count-2];
						TkUICamera tempUICamera = tempUICtrl._tkUICamera;
						
						tempUICtrl._delegateOnDestroy += ListernParentWinClose;
						this._toListernUICtrl.Add(tempUICtrl);
						
						_preCameras.Add(tempUICamera._mCamera, tempUICamera._mCamera.cullingMask);

						tempUICamera.GenBlurTextrue(delegate(Texture tex)
							{ 							
								if (null != _tkUICamera)  //添加士兵退出界面导致报错
							{		
								_tkUICamera.SetBkUITextrue(false, tex, OnPressBackGround);
								_tkUICamera._blurObj.SetActive(false);
								StartCoroutine_Auto(DelayShowBlurBk());
							}
						});

						break;
					}
					default:
						break;
				}
				
			}
				
		}
	}
	
	protected virtual void BlurEffectDone()
	{
		
	}
	
	protected IEnumerator DelayShowBlurBk()
	{
		if (_isWaitingWinAnim)
		{
			yield return new WaitForSeconds(0.3f);
		}
		// The saved cameras are zeroed only in the AlphaAnim completion callback, so they keep
		// drawing until the animation ends; BlurEffectDone then gives subclasses a hook.
		_tkUICamera._blurObj.SetActive(true);
		_tkUICamera.AlphaAnim(false, delegate()
		{
			foreach (KeyValuePair<Camera, int> pair in _preCameras)
			{
				pair.Key.cullingMask = 0;
			}
			BlurEffectDone();
		}, 0f, 1f);
		yield return new WaitForSeconds(0.05f);
	}

	public virtual void OnPressBackGround()
	{
		if (_autoClose)
		{
			CloseUI();
		}
	}
	
	public void ListernParentWinClose(JalralinUICtrl ui)
	{
		int preCamer;
		// Acts only if this window saved that parent's camera. The entry is removed so OnDestroy
		// does not write the mask again, and the handler unsubscribes itself.
		if (this._preCameras.TryGetValue(ui._tkUICamera._mCamera, out preCamer))
		{
			ui._tkUICamera._mCamera.cullingMask = preCamer;
			this._preCameras.Remove(ui._tkUICamera._mCamera);
			this._toListernUICtrl.Remove(ui);
			 ui._delegateOnDestroy -= this.ListernParentWinClose;
		}
	}
	
	// Close ui function
	public virtual void CloseUI()
	{
		TEPublicFunc.CloseWindow(this.gameObject);
	}

	public virtual void OnEnable()
	{
		
	}
	
	public virtual void OnDisable()
	{
		 
	}

	public virtual void OnDestroy()
	{
		// This fires first, so windows above restore this window's camera before it leaves _UIs.
		if (this._delegateOnDestroy != null)
		{
			this._delegateOnDestroy(this);
		}
		
		_UIs.Remove(this);
		
		foreach (JalralinUICtrl ui in this._toListernUICtrl)
		{
			ui._delegateOnDestroy -= this.ListernParentWinClose;
		}
		this._toListernUICtrl.Clear();
		
		foreach (KeyValuePair<Camera, int> pair in _preCameras)
		{
			// When the bottom remaining window is a Training window, UIMain's uiCamera keeps its
			// zero mask and the other saved cameras are restored; otherwise every saved mask is
			// restored.
			if (_UIs.Count > 0)
			{
				TEWindow tempWinBase = _UIs[0].transform.GetComponent<TEWindow>();
				if (null != tempWinBase && tempWinBase.winModel == WindowModel.Training)
				{
					TEWindow tempWinInfo = pair.Key.transform.parent.GetComponent<TEWindow>();
					if (pair.Key != UIMain.shared.uiCamera)
					{
						pair.Key.cullingMask = pair.Value;
					}
				}
				else
				{
					pair.Key.cullingMask = pair.Value;
				}
			}
			else
			{
				pair.Key.cullingMask = pair.Value;
			}
		}
		_preCameras.Clear();
	}
	
	
	public virtual void InstanceSelf()
	{
	}
	
	public virtual void UpdateSelf()
	{
	}
	
	//新手引导指向的节点(Camera/Guide{id}_{step}); 有自己规则的界面另写GuideTran
	public Transform GuideTran(int id, int step)
	{
		// With id 3 and step 2 this searches "Camera/Guide3_2", and returns null when no such
		// child exists.
		return transform.Find("Camera/Guide" + id + "_" + step);
	}
	
	public virtual void UpdateAttribute()
	{
	
	}
	
	public virtual void UINetReConnected()
	{
		if (TENewHelpManager.Manager ().NewHelpIsFinish && this.gameObject.activeSelf) 
		{
			this.UpdateSelf (); 
		}
	}
	
	public virtual void UINetOffLineMessage()
	{
		
	}

	public virtual void UINetSmallLineMessage()
	{
		
	}	
	
	#region JalralinTable Event

	//JalralinTable's event 
	public virtual int numberInTableView(JalralinTable table)
	{
		return 1;
	}

	//JalralinTable's event 
	public virtual void tableView( JalralinTable table, GameObject tableCell)
	{

	}

	//JalralinTable's event 
	public virtual void AddTableView( JalralinTable table, GameObject tableCell)
	{

	}	

    /// 添加表格全部重绘后的回调  
    public virtual void TableLoadFinish(JalralinTable table) { }  

	//JalralinTable's event
	public void BtnTabelExpand()
	{
		// The pressed button's name must be its row index as an integer, and its parent must hold
		// the JalralinTable.
		UIButton btn = UIButton.current;
		int index = int.Parse(btn.name);
		JalralinTable parentTable = btn.transform.parent.GetComponent<JalralinTable>();
		if (null != parentTable)
		{
			parentTable.ExpandControl(index);
		}
	}	
	
	#endregion
	
	//生成UI上的英雄ICON
	public void InsertHeroMaxICON( GameObject rootObj, Transform t, string name, tRoleAnim type, JalralinResLoaderManager.OnSynDone back)
	{
		//UIMain 执行完 界面状态 没有切除问题
		if (null != t && rootObj.activeSelf)
		{
			// Runs only when t exists and rootObj is active; the hero is placed at a fixed
			// position turned 90 degrees, and the loaded asset is passed on to back.
			TECityRoleManager.Manger().MoveToUIShowHero(t, new Vector3(0.17f, -1.74f, 3.97f), 
				new Vector3(0, 90, 0), Vector3.one, name, type, delegate(UnityEngine.Object asset)
			{			
				back((UnityEngine.Object)asset);
			});
		}
	}
		
	private Transform _HeroInfoTips;
	public void BtnShowHeroInfoTitle()
	{
		Transform btn = UIButton.current.transform;
		string tStr = string.Empty;
		// Button names map to "PN" localization keys 1 to 6; any other name shows an empty label.
		if (btn.name.Equals("ATK"))
		{
			
			tStr = TELocalization.Localize("PN", string.Empty + 4);
		}
		else if (btn.name.Equals("MagicAtk"))
		{
			tStr = TELocalization.Localize("PN", string.Empty + 5);
		}
		else if (btn.name.Equals("AtkSpeed"))
		{
			tStr = TELocalization.Localize("PN", string.Empty + 6);
		}
		else if (btn.name.Equals("Blood"))
		{
			tStr = TELocalization.Localize("PN", string.Empty + 1);
		}
		else if (btn.name.Equals("Def"))
		{
			tStr = TELocalization.Localize("PN", string.Empty + 2);
		}
		else if (btn.name.Equals("MagicDef"))
		{
			tStr = TELocalization.Localize("PN", string.Empty + 3);
		}
		
		if (null == _HeroInfoTips)
		{
			// The tip is looked up once under the button's parent and then cached.
			_HeroInfoTips = btn.parent.Find("HeroInfoTips");
		}
		if (null != _HeroInfoTips)
		{
			Transform tTxtTrans = _HeroInfoTips.Find("Label");
			if (null != tTxtTrans)
			{
				tTxtTrans.GetComponent<UILabel>().text = tStr;
			}
			// Places the tip 70 units left of and 45 units above the button.
			_HeroInfoTips.localPosition = new Vector3(btn.transform.localPosition.x - 70, btn.transform.localPosition.y + 45, btn.transform.localPosition.z);
			_HeroInfoTips.gameObject.SetActive(true);
			// Restarting the timer keeps the tip visible for 1 second after the latest press.
			if (this.IsInvoking("HideTips"))
			{
				this.CancelInvoke("HideTips");
			}
			this.Invoke("HideTips", 1f);
		}
	}
	
	private void HideTips()
	{
		if (null != _HeroInfoTips)
		{
			_HeroInfoTips.gameObject.SetActive(false);
		}
	}
	
    public void getExpAction(ref int xp, ref int level)
    {
		// Converts surplus xp into levels, where GetObj(level + 1).Exp is the cost of the next
		// level. With level 5, xp 250, and costs of 100 for level 6 and 200 for level 7, one pass
		// leaves level 6 with xp 150 and the loop stops. Reaching 100 caps level at 100 and sets
		// xp to level 100's Exp value.
		while (xp >= PlayerData.Mananger().GetObj(level + 1).Exp)
		{
			xp -= PlayerData.Mananger().GetObj(level + 1).Exp;
			if (level + 1 >= 100)
			{
				level = 100;
				xp = PlayerData.Mananger().GetObj(level).Exp;
				break;
			}
			else
			{
				level++;
			}
		}
    }
	
	/// 截屏时UI摄像机关闭事件响应	
	public void CloseCameraEvent(bool isClose)
	{
		Transform UICameraObj = this.transform.Find("Camera");	
		//首页主UI的修改
		if (UICameraObj == null && this.transform.name.Equals("MainUI"))
		{
			// MainUI has no Camera child of its own, so its parent's Camera is used.
			UICameraObj = this.transform.parent.Find("Camera");	
		}
		if (null != UICameraObj)
		{
			if (isClose)
			{
				// Mask 0 stops the UICamera delivering input events; passing false sets the mask
				// back to 512.
				UICameraObj.GetComponent<UICamera>().eventReceiverMask = 0;
			}
			else
			{
				UICameraObj.GetComponent<UICamera>().eventReceiverMask = 512;
			}
		}
	}
	
	
	//截屏更换材质
	public virtual void ResetMat(bool isUpdate)
	{
		// Does nothing when MatPathName is empty. Awake passes false, while true also refreshes
		// the window through UpdateSelf.
		if (!MatPathName.Equals(string.Empty))
		{
			TEInstanceFunc.Instance().AppendName(MatPathName);
			//出兵画面
			if (isUpdate)
			{
				LoadMatAInstance(isUpdate);
				UpdateSelf();
			}
			else
			{
				LoadMatAInstance(isUpdate);
			}
		}
	}
	
	private void LoadMatAInstance(bool isUpdate)
	{
		//获取资源
		matDataList = new List<Material>();
		texDataList = new List<Texture2D>();
		string bundleName = "UI/" + MatPathName;
		// Both lists come from the cache of bundle "UI/" + MatPathName; if no material is cached,
		// nothing changes.
		List<UnityEngine.Object> tMatData = JalralinResLoaderManager.Shared().GetCacheAssets(bundleName, string.Empty, typeof(Material));
		List<UnityEngine.Object> tTexData = JalralinResLoaderManager.Shared().GetCacheAssets(bundleName, string.Empty, typeof(Texture2D));
		
		if (tMatData == null || tMatData.Count <= 0)
		{
			return;
		}
		//处理单个材质和多个材质一起使用
		do
		{
			// Each material takes the first texture with its name, which is removed so it cannot
			// be paired twice.
			string matName = tMatData[0].name;
			matDataList.Add((Material)tMatData[0]);
			tMatData.RemoveAt(0);
			for (int i = 0; i < tTexData.Count; i ++)
			{
				if (tTexData[i].name.Equals(matName))
				{
					texDataList.Add((Texture2D)tTexData[i]);
					tTexData.RemoveAt(i);
					break;
				}
			}
		}
		//处理多个材质的情况
		while (tMatData.Count > 0);
		
		// Texture i goes to material i, so every material needs a same-named texture for the two
		// lists to line up.
		for (int i = 0; i < matDataList.Count; i ++)
		{
			matDataList[i].SetTexture("_MainTex", (Texture2D)texDataList[i]);
		}
	}

	/// <summary>
	/// Parallel lists of each material and its texture, kept so DelayRemove can clear the textures.
	/// </summary>
	private List<Material> matDataList;
	private List<Texture2D> texDataList;
	
	public virtual void RemoveMat()
	{
		
	}

	
	private void DelayRemove()
	{
		// Only when RemoveResIsDestroy reports true for MatPathName are the textures cleared from
		// the materials and the bundle freed.
		if (!MatPathName.Equals(string.Empty) &&	
			TEInstanceFunc.Instance().RemoveResIsDestroy(MatPathName))
		{
			if (null != matDataList && matDataList.Count > 0)
			{
				for (int i = 0; i < matDataList.Count; i ++)
				{
					matDataList[i].SetTexture("_MainTex", null);

					texDataList[i] = null;
				}
				
				matDataList.Clear();
				matDataList = null;
				
				texDataList.Clear();
				texDataList = null;
			}
			JalralinResLoaderManager.Shared().FreeAssetBundle("UI/" + MatPathName, true, 1);
		}
	}
}
