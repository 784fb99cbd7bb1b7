/*
 * GenBlurTextrue stores blur settings and a callback, keeping only the latest pending one. The
 * next LateUpdate clears the callback, creates a screen-sized RenderTexture named blur, disables
 * this component and passes the texture on, so later requests wait until the component is enabled
 * again.
 */
using UnityEngine;

public class JalralinRenderImage : MonoBehaviour
{
	public delegate void GenTextrueDelegate(Texture tex);

	public float blurDes;
	public float vignetting;
	public FullScreenEffects screenEffect;
	GenTextrueDelegate genFinish;

	public void SetScreenEffect(FullScreenEffects effect)
	{
		screenEffect = effect;
	}

	public void GenBlurTextrue(float blurDes, float vignetting, GenTextrueDelegate fun)
	{
		this.blurDes = blurDes;
		this.vignetting = vignetting;
		genFinish = fun;
	}

	void LateUpdate()
	{
		if(genFinish == null)
			return;
		GenTextrueDelegate fun = genFinish;
		genFinish = null;
		RenderTexture tex = new RenderTexture(Screen.width, Screen.height, 0);
		tex.name = "blur";
		enabled = false;
		fun(tex);
	}
}
