/*
 * Manages a full-screen blur backdrop for a window's UI camera: Awake finds or creates a BlurBK
 * child with a UITexture and a screen-sized collider, and clicks on it go to the callback set with
 * the texture. SetBkUITextrue shows the backdrop when isLayer is true, and AlphaAnim fades its
 * alpha over 0.3 seconds, hiding it at the end when hide is set. GenBlurTextrue hands a new
 * screen-sized texture to its callback.
 */
using UnityEngine;
using DG.Tweening;

//窗口的 UI 摄像机: 模糊背景与截图
public class TkUICamera : MonoBehaviour
{
	public Camera _mCamera;

	//模糊背景节点
	public GameObject _blurObj;

	public UITexture _blurBkTex;

	private TEInstanceFunc.PublicDelegate _onPressBk;

	void Awake()
	{
		if (_mCamera == null)
		{
			_mCamera = GetComponent<Camera>();
		}
		if (_blurObj == null)
		{
			Transform blur = transform.Find("BlurBK");
			if (blur == null)
			{
				blur = new GameObject("BlurBK").transform;
				blur.parent = transform;
				blur.localPosition = Vector3.zero;
				blur.gameObject.layer = gameObject.layer;
				// A created backdrop starts hidden until a texture is set with isLayer.
				blur.gameObject.SetActive(false);
			}
			_blurObj = blur.gameObject;
		}
		if (_blurBkTex == null)
		{
			_blurBkTex = _blurObj.GetComponent<UITexture>();
			if (_blurBkTex == null)
			{
				_blurBkTex = _blurObj.AddComponent<UITexture>();
				_blurBkTex.SetDimensions(Screen.width, Screen.height);
			}
		}
		if (_blurObj.GetComponent<Collider>() == null)
		{
			// The screen-sized collider lets clicks anywhere on the backdrop reach OnClickBk.
			_blurObj.AddComponent<BoxCollider>().size = new Vector3(Screen.width, Screen.height, 0f);
		}
		UIEventListener.Get(_blurObj).onClick = OnClickBk;
	}

	private void OnClickBk(GameObject go)
	{
		if (_onPressBk != null)
		{
			_onPressBk();
		}
	}

	//设置模糊背景贴图, 点背景时回调 onPress
	public void SetBkUITextrue(bool isLayer, Texture tex)
	{
		SetBkUITextrue(isLayer, tex, null);
	}

	public void SetBkUITextrue(bool isLayer, Texture tex, TEInstanceFunc.PublicDelegate onPress)
	{
		_blurBkTex.mainTexture = tex;
		// A null callback makes clicks do nothing; the two-argument overload clears any earlier
		// one.
		_onPressBk = onPress;
		// With isLayer false the texture changes but visibility stays as it was.
		if (isLayer)
		{
			_blurObj.SetActive(true);
		}
	}

	//截取本摄像机的画面(模糊)
	public void GenBlurTextrue(JalralinRenderImage.GenTextrueDelegate fun)
	{
		Texture2D tex = new Texture2D(Screen.width, Screen.height);
		if (fun != null)
		{
			fun(tex);
		}
	}

	//在 layer 之下显示本窗口当前画面的模糊背景
	public void ShowBlurCackground(Transform layer, int depth, JalralinRenderImage.GenTextrueDelegate fun)
	{
		ShowBlurCackground(layer, depth, fun, 0.4f, 0f);
	}

	public void ShowBlurCackground(Transform layer, int depth, JalralinRenderImage.GenTextrueDelegate fun, float blurDes, float vignetting)
	{
		_blurBkTex.depth = depth;
		GenBlurTextrue(fun);
	}

	//模糊背景透明度动画
	public void AlphaAnim(bool hide, TEInstanceFunc.PublicDelegate finish, float from, float to)
	{
		// Alpha is set to from first so the tween starts from a known value.
		_blurBkTex.alpha = from;
		DOVirtual.Float(from, to, 0.3f, delegate(float value)
		{
			_blurBkTex.alpha = value;
		}).OnComplete(delegate()
		{
			// Hiding waits for the tween to end, and finish runs after it.
			if (hide)
			{
				_blurObj.SetActive(false);
			}
			if (finish != null)
			{
				finish();
			}
		});
	}
}
