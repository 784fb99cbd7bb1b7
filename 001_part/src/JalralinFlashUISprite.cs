/*
 * Pulses a UISprite through dark green tones while it is enabled, and restores the sprite's
 * original colour when it is hidden or disabled. Start captures the sprite and builds a single
 * looping tween that is kept for reuse. OnEnable resumes that tween, Hide pauses it and Destroy
 * kills it.
 */
using UnityEngine;
using DG.Tweening;

public class JalralinFlashUISprite : MonoBehaviour {
    private Vector3 org = Vector3.zero;
    private Vector3 toColor = Vector3.zero;
    private Vector3 tmp = new Vector3();
    private Color tmpColor = new Color();
    private UISprite _toFlashSP;
    private Color orgColor;
    private Tweener doVirtual = null;
    private void Start () {        
        _toFlashSP = GetComponent<UISprite>();
        orgColor = _toFlashSP.color;
        tmpColor.a = 0.9764706f;
        org = new Vector3(1, 1, 1);
        toColor = new Vector3(0, 80, 0);

        // The value runs from 0 to 0.4 over 0.7 seconds and back, forever; turning auto-kill off
        // lets OnEnable replay this same tween.
        doVirtual = DOVirtual.Float(0, 0.4f, 0.7f, UpdateColor).SetLoops(-1, LoopType.Yoyo).SetAutoKill(false);
    }

    private void UpdateColor(float f){
        // At f = 0.4 the lerp gives (0.6, 32.6, 0.6), so green peaks at 32.6/255, about 0.128.
        tmp = Vector3.Lerp(org, toColor, f);
        tmpColor.r = tmp.x / 255f;
        tmpColor.g = tmp.y / 255f;
        tmpColor.b = tmp.z / 255f;
        _toFlashSP.color = tmpColor;
    }

    protected void OnEnable() {
        // Null before Start runs, so the first enable relies on the tween starting when it is
        // created.
        if (doVirtual != null && !doVirtual.IsPlaying()) {
            doVirtual.Play();
        }
    }

    protected void OnDisable() {
        Hide();
    }

    public void Hide() {
        if (_toFlashSP != null) {
            _toFlashSP.color = orgColor;
        }
        
        if(doVirtual != null)
            doVirtual.Pause();
    }

    public void Destroy() {
        _toFlashSP.color = orgColor; 
        _toFlashSP = null;     

        // Must follow Start, because it uses the sprite and tween without null checks.
        doVirtual.Kill(false);
    }
}
