/*
 * When enabled, stretches the Camera/Shade sprite to 40 pixels beyond the screen in each
 * dimension, if that child exists.
 */
using UnityEngine;

public class MinLoad : MonoBehaviour {

	public MinLoad()
	{

	}
	
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnEnable()
	{
		SetShade();
	}

	void OnDisable()
	{

	}

	private void SetShade()
	{
		Transform tran = transform.Find("Camera/Shade");
		if(tran != null)
		{
			tran.GetComponent<UISprite>().SetDimensions(Screen.width + 40, Screen.height + 40);
		}
	}
}
