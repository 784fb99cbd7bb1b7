using UnityEngine;

public class PointIsland : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnDrag(Vector2 delta)
    {
        // A drag must not also fire a click, so the click is cancelled first.
        UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
        // Turns 0.5 degrees about Y for each pixel dragged sideways.
        transform.Rotate(Vector3.up * -0.5f * delta.x * 1f);
    }
}
