/*
 * Shows the finished-task window: it lists the descriptions of the finished tasks and lays out one
 * reward slot per reward row, then either claims the rewards or closes. InstanceSelf must run
 * before refreshTaskListCalled, because it creates the reward list that the refresh clears.
 * refreshTaskListCalled fills two fields that BtnSureTaskReward later reads: the reward rows and a
 * comma-joined string of task IDs. Reward slots are children of UIGrid named by their index.
 * Missing slots are cloned from slot "0", and slots from an earlier refresh are hidden first.
 */
using UnityEngine;
using System.Collections.Generic;
using NativeDb;

public class FinishUI : JalralinUICtrl
{
	
public static FinishUI m_Instance = null;

	/// <summary>
	/// Each row describes one reward. Index 0 may be a GoodsInfo, index 1 is passed as text to the
	/// icon loader, index 2 is the count shown after "X", and index 3 is cast to int to pick the
	/// quality colour.
	/// </summary>
	private List<List<object>> _FinishRewardList;
    private string _FinishTaskIDList;

	
	/// <summary>
	/// Slot count from the previous refresh, so the next refresh knows how many old slots to hide
	/// before showing new ones.
	/// </summary>
	private int _PreTaskNum;
	
	
	public override void Start()
	{
		base.Start();
	}
	public override void Awake()
	{
		base.Awake();
	}
	public override void OnDisable()
	{
		base.OnDisable();
	}
	public override void OnEnable()
	{
		base.OnEnable();
	}
	public override void OnDestroy()
	{
		base.OnDestroy();
	}
	public override void InstanceSelf()
	{
	    m_Instance = this;
		_FinishRewardList = new List<List<object>>();
        UpdateSelf();
	}
	public override void UpdateSelf()
	{
		base.UpdateSelf();
	}
	
	public void refreshTaskListCalled(List<TaskInfo> tempFinishList)
	{
        _FinishRewardList.Clear();
        _FinishTaskIDList = string.Empty;
		
		string strTaskList = string.Empty;
		int index = 0;
        for (index=0; index<tempFinishList.Count; ++index)
		{
			TaskInfo task = tempFinishList[index];
			
			strTaskList += task.taskDesc+"\n";
			
            List<List<object>> taskRewardList = task.refreshReward(JalralinAccount.Manager().Level);
            _FinishRewardList.AddRange(taskRewardList);
            // For tasks with IDs 5 and 7 this builds "5,7". An empty task list leaves it as an
            // empty string.
            _FinishTaskIDList += task.TaskID;
            if (index < tempFinishList.Count - 1)
            {
                _FinishTaskIDList += ",";
            }
		}
		
		UILabel taskLabel = transform.Find("Camera/Layer/TitleCon/TaskString").GetComponent<UILabel>();
		taskLabel.text = strTaskList;
		
		for (int j = 0; j < _PreTaskNum; j++)
		{
		    // Slots are found by name, so every slot under UIGrid must be named after its index.
		    Transform tf = transform.Find("Camera/Layer/RewardCon/RewardList/UIGrid/" + j);
		    tf.gameObject.SetActive(false);
		}
		
		_PreTaskNum = 0;
        int interval = 80;

        _PreTaskNum = _FinishRewardList.Count;
		for (int i = 0; i < _PreTaskNum; i++)
        {
            Transform tf = transform.Find("Camera/Layer/RewardCon/RewardList/UIGrid/" + i);
            if(tf == null)
            {
                // Slot "0" must exist, because it is the template cloned for every index that has
                // no slot yet.
                Transform tf1 = transform.Find("Camera/Layer/RewardCon/RewardList/UIGrid/0");

                tf = ((GameObject)GameObject.Instantiate(tf1.gameObject)).transform;
                tf.parent = tf1.parent;
                tf.name = string.Empty + i;
                tf.localScale = Vector3.one;
            }

            // Centers the row in integer steps. With 3 rewards the x positions are -80, 0 and 80;
            // with 4 they are -120, -40, 40 and 120.
            tf.localPosition = new Vector3(-(_PreTaskNum - 1) * interval / 2 + interval * i, 0, 0);
            tf.gameObject.SetActive(true);
			
			List<object> thingReward = _FinishRewardList[i];
            GoodsInfo gi = null;
            // The check compares the runtime type name as a string. For any other type, gi stays
            // null and the loader gets only the text in index 1.
            if (thingReward[0].GetType().ToString().Equals("GoodsInfo"))
            {
                gi = thingReward[0] as GoodsInfo;
            }

            TEPublicFunc.LoadGoodsByGoodsInfo(tf.transform.Find("Icon"), gi, thingReward[1].ToString(), false);

			UILabel nameLabel = tf.Find("Num").GetComponent<UILabel>();
			nameLabel.text ="X"+thingReward[2];
			
			UISprite qualitySprite = tf.Find("pz").GetComponent<UISprite>();
			qualitySprite.spriteName = "pz_1";
			qualitySprite.color = HeroInfoMan.GetPZColorByIndex((int)thingReward[3]);
			
			UILabel name1Label = tf.Find("Name").GetComponent<UILabel>();
			name1Label.text = ActivityManger.Instance().getRewardItemName(ref thingReward,true);
		}
	}
	
	public void BtnClose()
	{
		TEPublicFunc.CloseWindow(gameObject);
		AchievementData.Manager().TaskReciveFinish();
	}
	
	public void BtnSureTaskReward()
	{
		string canGetTip = ActivityManger.Instance().canGetMailReward(_FinishRewardList);
		// A non-empty tip is shown as a flying label and the window closes without sending
		// anything. An empty tip starts the wait indicator and sends the joined ID list built by
		// the last refresh.
		if(canGetTip.Length > 0)
		{
			TEPublicFunc.AddFlySpriteAndLabel(canGetTip);
			
			BtnClose();
		}else
		{
			Wait.startWait(TELocalization.Localize("UITask", "6"));
			TaskManger.getInstance().sendTaskFinishListMessage(_FinishTaskIDList);
			
			AchievementData.Manager().TaskReciveFinish();
		}
	}
	
	public void OnClickReward()
	{
	}
}
