/*
 * Tracks which steps of each guide the player has done and serves step definitions from the guide
 * table. InstanceGuid loads progress from the saved string, and FinishByStep and StepFinish answer
 * queries about it. AddStep moves progress forward locally and reports it to the server when
 * networked. Step definitions are read on the first request and cached by row key.
 */
using System.Collections.Generic;
using TEProtocol;
using UnityEngine;

//功能引导的进度: 玩家记录中的引导字符串为"引导ID:已完成的步骤,..."(步骤-1为已开始);
//引导的各步在guide表(行ID = 引导ID * 100 + 步骤, 列 type, shadetype, text, nextkind, offset "x,y", size "x,y", showeffect, iconid)
public class TEGuideManager
{
	private static TEGuideManager instance = null;
	public static TEGuideManager Manager()
	{
		if (instance == null)
		{
			instance = new TEGuideManager();
		}
		return instance;
	}

	//打开着的引导界面
	public List<GameObject> _sectionList = new List<GameObject>();

	//引导ID -> 已完成的步骤
	private Dictionary<int, int> stepList = new Dictionary<int, int>();
	private Dictionary<int, GuideStaticData> staticList = new Dictionary<int, GuideStaticData>();

	public void InstanceGuid(string guideStr)
	{
		stepList.Clear();
		foreach (string item in TEStaticDataManger.getInstance().splitByStr(guideStr, ","))
		{
			string[] pair = item.Split(':');
			// Each item must be "id:step"; a missing colon or a non-number throws, and a repeated
			// id keeps the last step.
			stepList[int.Parse(pair[0])] = int.Parse(pair[1]);
		}
	}

	//引导id已完成到步骤step
	public bool FinishByStep(int id, int step)
	{
		int done;
		// An id with no record has reached no step.
		return stepList.TryGetValue(id, out done) && done >= step;
	}

	//引导id的全部步骤都已完成(guide表中没有步骤的引导视为完成)
	public bool StepFinish(int id)
	{
		int last = LastStep(id);
		// With rows 1201, 1202 and 1205, guide 12's last step is 5, so StepFinish(12) needs a
		// recorded step of at least 5.
		return last < 0 || FinishByStep(id, last);
	}

	private int LastStep(int id)
	{
		int last = -1;
		Dictionary<string, JalralinLocalItem> table = JalralinLocalConfig.Shared().GetTable("guide");
		if (table == null)
		{
			return last;
		}
		foreach (string key in table.Keys)
		{
			// Every key must parse as an integer, and the whole table is scanned on each call.
			int value = int.Parse(key);
			if (value / 100 == id)
			{
				last = Mathf.Max(last, value % 100);
			}
		}
		return last;
	}

	//完成引导id的步骤step, 记录到服务器
	public void AddStep(int id, int step)
	{
		if (FinishByStep(id, step))
		{
			return;
		}
		// Only steps beyond the recorded one reach this point. When not networked, the step is
		// kept locally only.
		stepList[id] = step;
		if (TESceneMagBase.isNetWork)
		{
			TEServerAPI.GuideStepAPI(JalralinAccount.Manager().UserID, id, step, null);
		}
	}

	public GuideStaticData GetStaticGuide(int key)
	{
		GuideStaticData data;
		if (staticList.TryGetValue(key, out data))
		{
			return data;
		}
		JalralinLocalItem item = JalralinLocalConfig.Shared().GetLocalItem("guide", key.ToString());
		if (item == null)
		{
			return null;
		}
		data = new GuideStaticData();
		data.id = key;
		// Row keys are id * 100 + step, so key 1205 gives step 5.
		data.step = key % 100;
		data.type = item.GetValue("type", 0);
		data.shadeType = item.GetValue("shadetype", 0);
		data.text = item.GetValue("text", string.Empty);
		data.nextKind = item.GetValue("nextkind", 0);
		data.offsetVect = Vect(item.GetValue("offset", string.Empty));
		data.sizeVect = Vect(item.GetValue("size", string.Empty));
		data.showEffect = item.GetValue("showeffect", 0);
		data.iconId = item.GetValue("iconid", 0);
		staticList.Add(key, data);
		return data;
	}

	private static Vector2 Vect(string str)
	{
		List<string> values = TEStaticDataManger.getInstance().splitByStr(str, ",");
		// Fewer than two parts yields zero; both parts must parse as floats.
		return values.Count < 2 ? Vector2.zero : new Vector2(float.Parse(values[0]), float.Parse(values[1]));
	}
}
