/*
 * Scene camera built on JalralinCameraCtrl that registers itself as shared in Awake. While the
 * scene is being dragged, the main UI is hidden and building names are shown; both are reversed
 * when the drag ends. followLookAt slides the camera horizontally so that a given object moves to
 * the screen centre. StartCameraMove hands the camera to a flight path and takes it back when the
 * path reports it is over.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class JalralinCamera : JalralinCameraCtrl
{
    public static JalralinCamera shared = null;

    public override void Awake()
    {
        base.Awake();
        shared = this;
    }

    public override void Start()
    {
        base.Start();
        // Applies the fx effect to _renderImage once base.Start has run.
        _renderImage.SetScreenEffect(fx);
    }

    #region camera-gesture
    public override void DragStart(Gesture gesture)
    {
        TESceneMagBase.GetManager().ShowMainUI(false);
        BuildingGM.Manager().IsShowBuildName(true);
        BuildingGM.Manager().setBuildingState();
        base.DragStart(gesture);
    }

    public override void DragingEnd(Gesture gesture)
    {
        base.DragingEnd(gesture);
        BuildingGM.Manager().setBuildingState();
        BuildingGM.Manager().IsShowBuildName(false);
        TESceneMagBase.GetManager().ShowMainUI(true);
    }

    public override void Twist(Gesture gesture)
    {
        base.Twist(gesture);
    }

    public override void PichIn(Gesture gesture)
    {
        base.PichIn(gesture);
    }

    public override void PichOut(Gesture gesture)
    {
        base.PichOut(gesture);
    }
    #endregion
    #region custom function

    public void followLookAt(GameObject obj)
    {
        // Casts from the screen centre and hits layer 8 only. If nothing is hit, the camera stays
        // put.
        Ray ray = mCamera.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 1));
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, float.PositiveInfinity, 1 << 8))
        {
            Vector3 direction = obj.transform.position - hit.point;
            // Zeroing y keeps the camera height while it tweens over 1 second.
            direction.y = 0;
            transform.DOMove(transform.position + direction, 1, false);
        }
    }

    public void StartCameraMove(AirplanePath path)
    {
        airSystem = path;
        transform.parent = path.transform.Find("plane");
        transform.localPosition = Vector3.zero;
        transform.localEulerAngles = Vector3.zero;
        airSystem.StartPath();
        // Subscribed after the path starts. The handler removes itself, so it runs once per call.
        airSystem.PathOver += new EventHandler<PathOverEventArgs>(PathOverEventArgs);
    }

    private void PathOverEventArgs(object sender, PathOverEventArgs args)
    {
        airSystem.PathOver -= PathOverEventArgs;
        transform.parent = TESceneMagBase.GetManager().transform;
    }

    private AirplanePath airSystem;
    private Vector2 SceneLeftTop;
    private Vector2 SceneRightDown;
    public FullScreenFXMgr fxgm;
    public FullScreenEffects fx;
    #endregion
}
