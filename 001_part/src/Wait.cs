/*
 * A static busy indicator that keeps one loading-layer spinner window and its timer in shared
 * static fields. startWait records the reason and timeout and asks the window manager to open the
 * window, and onWindowOpen then binds the window that arrives. Some outside code has to call
 * update every frame, so that a timeout or a deferred close can take effect. The stopWait
 * overloads close the window at once, or defer the close until the spinner has been visible for
 * half a second. Because the window opens asynchronously, m_IsOpening decides whether a stop that
 * arrives early cancels the window still being opened.
 */
using UnityEngine;
using System;
using EldaTix;

public class Wait
{
    public delegate void WaitTimeOutDel(string reason);
    public static TEWindow waitInstance;
    static float m_OutTime = -1;
    static bool StartClose = false;

    static string m_Reason;
    static string m_ShowLabel;
    static TEWindow m_Window = null;
    static bool m_IsOpening = false;
    static float m_CurrentWaitTime = 0;
    public static WaitTimeOutDel m_TimeOutDel;
    public static bool m_clear_camera = false;

    public static bool startWait(string reason)
    {
        return startWait(reason, string.Empty);
    }

    public static bool startWait(string reason, string showLabel)
    {
        return startWait(reason, showLabel, null, 300f);
    }

    public static bool startWait(string reason, string showLabel, WaitTimeOutDel timeOutDel)
    {
        return startWait(reason, showLabel, timeOutDel, 300f);
    }
    
    /// <summary>
    /// This returns false without changing any state while a battle is server-driven, unless the
    /// instance id is one of the three listed in the condition.
    /// </summary>
    public static bool startWait(string reason, string showLabel, WaitTimeOutDel timeOutDel, float outTime)
    {
        TESceneManager manger = TESceneMagBase.GetManager();
        int fubenId = manger.GetFubenID();
        //战斗种不允许CHRYSANTHEMUM  幻境 木桩训练 ThereArePeople不转
        if (manger.state == TESceneMagBase.SceneState.Fight &&
			fubenId != -2 && fubenId != -6 && fubenId != -11 && FightManger.getInstance().IsBattleServered) 
            return false;

        TEScene scene = TESceneMagBase.GetManager().GetCurrentScene();
        // m_IsOpening stays true until onWindowOpen runs. A stop that comes before then only
        // clears this flag, and the callback then closes the window as soon as it arrives.
        m_IsOpening = true;
        m_OutTime = outTime;
        m_TimeOutDel = timeOutDel;
        m_CurrentWaitTime = 0;
        StartClose = false;

        m_Reason = reason;
        m_ShowLabel = showLabel;
        

        // 如果有waitInstance 就显示
        if (waitInstance != null)
        {
           
            if (!reason.Equals("Init"))
            {
                waitInstance.transform.Find("Camera/Anchor/Panel").gameObject.SetActive(true);
            }
        }
        
        // "Init" opens without a callback, so this call never sets m_Window. Only a later stopWait
        // that clears m_IsOpening ends it.
        if (reason.Equals("Init"))
        {
            TEWindowManager.OpenWindow(scene, "wait/ChrysanthemumUI", TEWindow.WindowLayer.Loading, null, EldaTix.WindowModel.Chrysanthemum);

        }
        else
        {
            TEWindowManager.OpenWindow(scene, "wait/ChrysanthemumUI", TEWindow.WindowLayer.Loading, new TEWindowManager.OpenWindowCallback(onWindowOpen), EldaTix.WindowModel.Chrysanthemum);
        }
        return true;
    }

    public static void update()
    {
        // -1 means no timer is running. Setting it back to -1 after a close stops further checks.
        if (m_OutTime == -1)
            return;

        m_CurrentWaitTime += Time.deltaTime;
        // A deferred close waits for the elapsed time to reach 0.5s. For example, stopWait() at
        // 0.2s sets StartClose, and the update at or after 0.5s closes the window.
        if (StartClose)
        {
            if (m_CurrentWaitTime >= 0.5f)
            {
                stopWait(m_Reason);
                m_TimeOutDel = null;
                m_OutTime = -1;
                m_CurrentWaitTime = 0;
            }
        }
        else if (m_CurrentWaitTime >= m_OutTime)
        {
            stopWait(m_Reason);
            m_TimeOutDel = null;
            m_OutTime = -1;
            m_CurrentWaitTime = 0;
        }
        return;
    }

    public static bool stopWait()
    {
        return stopWait(false);
    }
    /// <summary>
    /// Closes at once if Immediate is set or more than 0.5s have passed. Otherwise it marks the
    /// close as deferred and returns false, and update finishes the close.
    /// </summary>
    public static bool stopWait(bool Immediate)
    {
        if (Immediate)//不管时间多少 立马结束转圈
        {
            return stopWait(string.Empty);
        }

        if (m_CurrentWaitTime > 0.5f)
        {
            return stopWait(string.Empty);
        }
        StartClose = true;
        return false;
    }

    /// <summary>
    /// The reason argument is not read here.
    /// </summary>
    public static bool stopWait(string reason)
    {
        if (m_IsOpening)
        {
            m_IsOpening = false;
            return true;
        }


        if (m_Window == null)
        {
            return false;
        }



        m_Reason = null;
		
		// This depends on waitInstance, which onWindowOpen sets to the same window as m_Window.
		Transform anchorChild = waitInstance.transform.Find("Camera/Anchor/Panel");
		anchorChild.gameObject.SetActive(false);

        TEPublicFunc.CloseWindow(m_Window.gameObject);

        m_Window = null;
        // Resetting this means a request for a cleared camera applies to one opened window only.
        m_clear_camera = false;

        return true;
    }

    private static void onWindowOpen(TEWindow wnd)
    {
        if (m_IsOpening == false)
        {
            m_Reason = null;
            TEWindowManager.CloseWindow(ref wnd);
            return;
        }
        m_IsOpening = false;
        m_Window = wnd;
        waitInstance = m_Window;
        // setReason
        Transform reasonTransform = m_Window.transform.Find("Camera/Anchor/Panel/Label");
        if (reasonTransform != null)
        {
            // showLabel takes priority over reason. With reason "Login" and an empty showLabel the
            // label shows "Login", and if both are empty the label is hidden.
            string text = string.IsNullOrEmpty(m_ShowLabel) ? m_Reason : m_ShowLabel;
            if (text.Length > 0)
            {
                reasonTransform.gameObject.SetActive(true);
                reasonTransform.GetComponent<UILabel>().text = text;
            }
            else
            {
                reasonTransform.gameObject.SetActive(false);
            }
        }

        // The reason "StopAnim" keeps the window open but hides its panel.
        if (m_Reason.Equals("StopAnim"))
        {
            waitInstance.transform.Find("Camera/Anchor/Panel").gameObject.SetActive(false);
        }
        else
        {
			Transform anchorChild = waitInstance.transform.Find("Camera/Anchor/Panel");
			anchorChild.gameObject.SetActive(true);
        }

        if (m_Window != null && m_clear_camera)
        {
            Transform temp_trans = m_Window.transform.Find("Camera");
            if (temp_trans != null)
            {
                Camera temp_camera = temp_trans.GetComponent<Camera>();
                if (temp_camera != null)
                {
                    temp_camera.clearFlags = CameraClearFlags.SolidColor;
                    temp_camera.backgroundColor = Color.black;
                }
            }
        }
    }

    public static void CloseCameraEvent(bool isClose)
    {
        // A mask of 0 makes the camera render no layers. Otherwise the mask is set to 512.
        if (isClose && !ChatSysData.Manager().isRotateLabelPlay)
        {
            waitInstance.transform.Find("Camera").GetComponent<Camera>().cullingMask = 0;
        }
        else
        {
            waitInstance.transform.Find("Camera").GetComponent<Camera>().cullingMask = 512;
        }
    }

    static Transform Anchor;
    /// <summary>
    /// When the window was not bound through onWindowOpen, this looks it up by child name under the
    /// main scene manager. The Anchor found is cached for later calls.
    /// </summary>
    public static Transform GetFlyParent()
    {
        if (waitInstance == null)
        {
            Transform waitTrans = TESceneMain.GetManager().transform.Find("wait_ChrysanthemumUI");
            if (waitTrans != null)
                waitInstance = waitTrans.GetComponent<TEWindow>();
        }

        if (waitInstance == null)
        {
            return null;
        }

        if (Anchor == null)
        {
            Anchor = waitInstance.transform.Find("Camera/Anchor");
        }

        return Anchor;
    }
}
