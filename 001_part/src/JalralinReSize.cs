/*
 * Resizes a UI object once in Start so it fits the current window in UI units, measured against
 * 960x640. With UsedScreenScale it multiplies localScale by the larger axis ratio. Otherwise it
 * sets an NGUI UIWidget's width or height to the window plus 20, or, with no widget, scales the
 * transform against _originalSize. It then sets any BoxCollider to the padded window, unless the
 * widget resizes the collider itself.
 */
using UnityEngine;

public class JalralinReSize : MonoBehaviour
{

    /// <summary>
    /// Reference size, used only when there is no UIWidget; zero means 960x640.
    /// </summary>
    public Vector2 _originalSize = new Vector2();
    public bool UsedScreenScale = false;
    public ResizeDir userDir = ResizeDir.both;

    void Start()
    {
        Vector2 winSize = new Vector2();
        float scale = TESceneManager.getUIScale();
        winSize = TESceneManager.getWinSize() / scale;
        // For example, a 1136x640 window gives max(1.183, 1) = 1.183, so the object covers both
        // axes.
        float sFactor = Mathf.Max(winSize.x / 960f, winSize.y / 640f);

        if (UsedScreenScale)
        {
            transform.localScale = transform.localScale * sFactor;
        }
        else { 

            UIWidget widget = transform.GetComponent<UIWidget>();
            BoxCollider bc = transform.GetComponent<BoxCollider>();
            //重新计算UIWidget宽高，需要保证widge的锚点是中心
            Vector2 tmpSize = new Vector2(winSize.x + 20, winSize.y + 20);
            if (widget!=null)
            {
                if (userDir == ResizeDir.width)
                {
                    widget.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
                    //注意，设置width的时候，如果是运行时会实时更新，但如果是编辑模式下运行，切换回编辑模式发现恢复了原来的值
                    widget.width = (int)tmpSize.x;
                }
                else if (userDir == ResizeDir.height)
                {
                    widget.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
                    widget.height = (int)tmpSize.y;
                }
                else if (userDir == ResizeDir.both)
                {
                    // Picks the axis where the padded window exceeds the widget most. For example,
                    // a 960x640 widget in a 1136x640 window gives 196 against 20, so width is
                    // used.
                    if (tmpSize.x - widget.width > tmpSize.y - widget.height)
                    {
                        widget.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
                        widget.width = (int)tmpSize.x;
                    }
                    else
                    {
                        widget.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
                        widget.height = (int)tmpSize.y;
                    }                    
                }
                //如果自身有BoxCollider,有AutoResizeBoxCollider会自动改变BoxCollider大小
                if (bc != null && widget.autoResizeBoxCollider)
                {
                    return;
                }
            }
            else
            {
                if (_originalSize == Vector2.zero)
                {
                    _originalSize = new Vector2(960f, 640f);
                }
                float new_scaleFactor = 1;
                // This compares absolute excess, not ratio. For example, 1136x768 against 960x640
                // gives 176 against 128, so the factor is 1136/960.
                if (winSize.x - _originalSize.x > winSize.y - _originalSize.y)
                {
                    new_scaleFactor = winSize.x * 1.0f / _originalSize.x;
                }
                else
                {
                    new_scaleFactor = winSize.y * 1.0f / _originalSize.y;
                }
                transform.localScale = transform.localScale * new_scaleFactor;
            }
            // Depth is always set to 1. Any userDir other than width or height sets both axes.
            if (bc != null)
            {
                if (userDir == ResizeDir.width)
                {
                    bc.size = new Vector3(tmpSize.x, bc.size.y, 1);
                }
                else if (userDir == ResizeDir.height)
                {
                    bc.size = new Vector3(bc.size.x, tmpSize.y, 1);
                }
                else
                {
                    bc.size = new Vector3(tmpSize.x, tmpSize.y, 1);
                }

            }
        }
    }



    /// <summary>
    /// Float Euclid. The swap without a temporary makes a at least b. For example, Gcd(640,960)
    /// becomes Gcd(960,640), then 320 remains, and Gcd(320,640) returns 320.
    /// </summary>
    private float Gcd(float a, float b)
    {
        if (a < b)
        {
            a += b;
            b = a - b;
            a -= b;
        }
        return a % b == 0 ? b : Gcd(a % b, b);
    }
    /// <summary>
    /// For example, Lcm(960,640) = 614400/320 = 1920.
    /// </summary>
    private float Lcm(float a, float b)
    {
        return a * b / (Gcd(a, b));
    }
}
