/*
 * Loads the "collector" config table into a dictionary keyed by id and hands out rows by level;
 * BuildInfo passes level numbers as keys, so ids act as levels. The single instance is created
 * lazily on first GetManager call, and the constructor loads the table. It also sends the upgrade,
 * speed-up and finish calls to the server. Through refreshMjUpTime it either advances BuildInfo's
 * countdown or completes the upgrade.
 */
using System.Collections.Generic;
using EldaTix;
using UnityEngine;

public class MJManager
{
    //单子模式
    private static MJManager instance = null;
    public static MJManager GetManager()
    {
        if (instance == null)
        {
            // Creation is not locked, and the constructor reads the whole table at this point.
            instance = new MJManager();
        }
        return instance;
    }

    private Dictionary<int, MJStaticInfo> paramList;
    public MJManager()
    {
        paramList = new Dictionary<int, MJStaticInfo>();
        LoadAllData();
    }

    //根据sprite等级取得静态参数信息
    public MJStaticInfo GetParam(int mjLv)
    {
        MJStaticInfo param = null;
        // An absent key leaves param null, which BuildInfo takes as "no higher level".
        paramList.TryGetValue(mjLv, out param);
        return param;
    }
    //建立魔晶id与静态值相对应的数据表
    private void LoadAllData()
    {
        JalralinLocalConfig localConfig = JalralinLocalConfig.Shared();
        Dictionary<string, JalralinLocalItem> dataTable = localConfig.GetTable("collector");
        foreach (KeyValuePair<string, JalralinLocalItem> p in dataTable)
        {
            MJStaticInfo info = new MJStaticInfo();
            // Any field missing from a row defaults to 0.
            info.id = p.Value.GetValue("id", 0);
            info.lv = p.Value.GetValue("lv", 0);
            info.yield = p.Value.GetValue("yield", 0);
            info.full = p.Value.GetValue("full", 0);
            info.cost = p.Value.GetValue("cost", 0);
            info.time = p.Value.GetValue("time", 0);
            // Dictionary.Add throws if two rows share the same id.
            paramList.Add(info.id, info);
        }
    }

    //点击魔晶采集器信息界面时更新升级倒计时
    public void refreshMjUpTime()
    {
        BuildInfo buildInfoScript = BuildInfo.g_Instance;
        // Acts only when the window exists, has a model, and an upgrade end time is set.
        if (buildInfoScript != null && buildInfoScript._model != null && buildInfoScript._model.mjUpEndTime > 0)
        {
            int current = TEServerTimer.Instance().CurrentRecordLocal();
            int timeDel = buildInfoScript._model.mjUpEndTime - current;
            // Once time is up, the upgrade is completed locally first and the server is told
            // afterwards.
            if (timeDel <= 0)
            {
                buildInfoScript.EndUpResetInfo();
                SendMjUpFinish(current, buildInfoScript._model);
            }
            else
            {
                // The countdown text is refreshed only while the window is active.
                if (buildInfoScript.gameObject.activeSelf)
                {
                    buildInfoScript.UpdateMjUpState(timeDel);
                }
            }
        }
    }

    //发送魔晶升级消息api
    public void SendMjUpMessage(int currentTime, JalralinModel produce)
    {
        TEServerAPI.BuildingLevelUpAPI(JalralinAccount.Manager().UserID, produce.GMID, currentTime, null);
    }
    //发送加速消息api
    public void SendSpeedUpMessage(int currentTime, JalralinModel produce)
    {
        // This is an exact type match, so subclasses of MoProducer are not restarted.
        if (produce.GetType() == typeof(MoProducer))
        {
            (produce as MoProducer).RestartProduceFromPotionFinish(currentTime);
        }
        TEServerAPI.BuildingSpeedLevelUpAPI(JalralinAccount.Manager().UserID, produce.GMID, currentTime, null);
    }
    //发送升级完成消息api
    public void SendMjUpFinish(int currentTime, JalralinModel produce)
    {
        if (produce.GetType() == typeof(MoProducer))
        {
            (produce as MoProducer).RestartProduceFromPotionFinish(currentTime);
        }
        TEServerAPI.BuildingUpdateStatueAPI(JalralinAccount.Manager().UserID, produce.GMID, currentTime, null);
    }
}

public class MJStaticInfo {
	public int id;
	public int lv;
	public int yield;
	public int full;
	public int cost;
	public int time;
}
