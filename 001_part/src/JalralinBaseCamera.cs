/*
 * Base for cameras that can give a blurred snapshot. Awake adds a disabled JalralinRenderImage and
 * loads a shared black texture once. GenBlurTextrue then enables the render image to build the
 * blur, or, when the quality setting turns blur off, passes the black texture to the callback at
 * once.
 */
using UnityEngine;

public class JalralinBaseCamera : MonoBehaviour {
    public JalralinRenderImage _renderImage;
    /// <summary>
    /// Static, so one load serves every camera instance.
    /// </summary>
    protected static Texture2D blackTex = null;
    public virtual void Awake() {
        _renderImage = gameObject.AddComponent<JalralinRenderImage>();
        _renderImage.enabled = false;

        if (blackTex == null) {
            blackTex = (Texture2D)Resources.Load("black_1x1",typeof(Texture2D));
        }
    }

    public virtual void Start() {
    }

    public virtual void OnDestroy() {
    }

    public virtual void GenBlurTextrue(JalralinRenderImage.GenTextrueDelegate fun) {
        // The default uses no blur distance and a vignetting of 0.4.
        GenBlurTextrue(0f, 0.4f, fun);
    }

    public virtual void GenBlurTextrue(float blurDes, float vignetting, JalralinRenderImage.GenTextrueDelegate fun) {
        if (TEInstanceFunc.Instance()._gameQuality.isUseBlurry) {
            _renderImage.enabled = true;
            _renderImage.GenBlurTextrue(blurDes, vignetting, fun);
        } else {
            fun(blackTex);
        }
    }
}
