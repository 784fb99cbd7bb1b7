/*
 * Spinner window component; init places the spinner graphic inside the anchor panel.
 */
using UnityEngine;
using System;

public class WaitWindow : TEWindow
{
    void Start()
    {
    }

    public void init(bool hasBg, Vector2 chryPos)
    {
        var obj = transform.Find("Camera/Anchor/Panel/chrysanthemumShow");
        if (obj != null)
        {
            if (chryPos == Vector2.zero)
            {
                obj.localPosition = Vector3.zero;
            }
            else
            {
                // Converts a screen pixel point to coordinates centred on the screen. For example,
                // (1060, 540) on a 1920x1080 screen gives (100, 0).
                obj.localPosition = new Vector3(chryPos.x - Screen.width / 2f, chryPos.y - Screen.height / 2f, 0f);
            }
        }
    }

    void Update()
    {

    }

    public void setLabel(String str)
    {
        if (String.IsNullOrEmpty(str)) return;
    }
}
