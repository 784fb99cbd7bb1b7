/*
 * Drives a loading bar whose shown percentage climbs one point per 0.01-second tick toward a
 * target progress value. Callers either pass total and done counts, or call StartLoad and then
 * step a counter. Reaching 100 displayed, or a total of zero, stops the updates and runs the
 * finish callback.
 */
using UnityEngine;

public class UILoading : MonoBehaviour {

	public UISprite _foreground;
	public UILabel _label;
	
	private int allNum;
	private int loadNum;
	
	public int progress ;
	public int displayProgress ;


	public GameObject _effect;

	public delegate void LoadFinsh();
	public LoadFinsh _loadFinsh;

	private bool isStart = false;
	
	public void StartLoad(int num, LoadFinsh finish)
	{
		_effect.SetActive(true);
		_loadFinsh = finish;
		isStart = true;
		allNum = num;
		loadNum = 0;
		progress = 0;
		displayProgress = 0;
		_foreground.fillAmount = 0;
		_label.text = "0%";
	}

	private float localTimeCount=0f;
	
	void Update ()
	{
		float advance = RealTime.deltaTime;
		localTimeCount += advance;
		if (localTimeCount > 0.01f)
		{
			// Only one tick is consumed per frame, so the bar advances at most one percent each
			// frame.
			localTimeCount = localTimeCount - 0.01f;
			TimeUpdate ();
		}
	}
	
	private void TimeUpdate()
	{
		if(isStart && displayProgress < progress)
		{
			displayProgress ++;
			_foreground.fillAmount = displayProgress * 1.0f / 100;
			int nn = (int)(_foreground.fillAmount*100);
			_label.text = string.Format("{0}%", nn);
			// The effect follows the fill edge at a fixed height.
			_effect.transform.localPosition = new Vector2(_foreground.transform.localPosition.x + _foreground.fillAmount * _foreground.width, -238);
		}else if(isStart && displayProgress == 100)
		{
			LoadVoer();
		}
	}
	
	/// <summary>
	/// 接收UI界面的进度值
	/// </summary>
	public void ChangeProgress(int total, int num)
	{
		
		// The overload with arguments leaves _loadFinsh unchanged. For example, total 8 with num 3
		// gives a target of 37.
		if(total == 0)
		{
			LoadVoer();
			return ;
		}
		if(!isStart)
		{
			isStart = true;
		}
		if(!this.gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
		
		allNum = total;
		loadNum = num;
		progress = (int)((num * 1.0f / total) * 100);
	}
	
	/// <summary>
	/// UIlaoding 进度值
	/// </summary>
	public void ChangeProgress()
	{
		
		// StartLoad sets allNum. Each call here adds one finished unit toward it.
		if(allNum == 0)
		{
			LoadVoer();
			return ;
		}
		if(!this.gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
		loadNum ++;
		progress = (int)((loadNum * 1.0f / allNum) * 100);
	}
	
	private void LoadVoer()
	{
		isStart = false;
		if(_loadFinsh != null)
		{
			_loadFinsh();
		}
	}
}
