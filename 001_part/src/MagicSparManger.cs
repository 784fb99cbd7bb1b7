/*
 * Keeps the client's spar collections in one lazily created singleton: SparList for unequipped
 * spars with userID -1, BeUsedList for equipped ones and EnemySparList for another player's
 * equipped spars. The load methods fill the lists from server JSON. The use, unload and strengthen
 * actions change them locally and then send a matching request through TEServerAPI. Level rows
 * from the local "spar" config are cached in SparParamDIC on first request and read by
 * MagicSparInfo whenever its ID is set.
 */
using LitJson;
using System;
using System.Collections.Generic;
using TEProtocol;
using UnityEngine;

public class MagicSparManger
{
	private static MagicSparManger m_Instance;
	public readonly List<MagicSparInfo> BeUsedList ;
    public readonly List<MagicSparInfo> SparList;
	public readonly List<MagicSparInfo> EnemySparList;

	public readonly Dictionary<int, int> _SparTrainedRecord;

    public readonly int MaxSpace;
    public readonly int BeUserSpace;
    public readonly int MaxSparLV;	
	public readonly Dictionary<int,MagicSparParam> SparParamDIC;
	
	private MagicSparManger()
    {
		BeUsedList = new List<MagicSparInfo>();
		SparList = new List<MagicSparInfo>();
		EnemySparList = new List<MagicSparInfo>();
		_SparTrainedRecord = new Dictionary<int, int>();
		_SparTrainedRecord.Add(2, 0);
		_SparTrainedRecord.Add(3, 0);
		_SparTrainedRecord.Add(4, 0);
        this.MaxSpace = 60;
        this.BeUserSpace = 60;
        this.MaxSparLV = 10;
		SparParamDIC = new Dictionary<int,MagicSparParam>();
    }

    public static MagicSparManger getInstance()
    {
        if (m_Instance == null)
        {
            m_Instance = new MagicSparManger();
            return m_Instance;
        }
        else
        {
            return m_Instance;
        }
    }

	public MagicSparParam GetSparParam(int sparID)
	{
		MagicSparParam sparParam = null;
		// A cache miss goes to LoadSparParam, which adds the row, so each ID is read from config
		// at most once; its Add never meets a duplicate key because it only runs after a miss.
		SparParamDIC.TryGetValue(sparID,out sparParam);
		if(sparParam == null)
		{
			sparParam = LoadSparParam(sparID);
		}	
		return sparParam;
	}
	
	private MagicSparParam LoadSparParam(int id)
	{
		JalralinLocalConfig jalralinLocalConfig = JalralinLocalConfig.Shared();		
		JalralinLocalItem localItem = jalralinLocalConfig.GetLocalItem("spar" , id.ToString() );
		MagicSparParam magicSparParam = new MagicSparParam();
        magicSparParam.icon = localItem.GetValue("icon",0);
		magicSparParam.name = localItem.GetValue("name",(string)null);
        magicSparParam.describe = localItem.GetValue("describe",(string)null);
        magicSparParam.quality = localItem.GetValue("quality",0);
        magicSparParam.type = localItem.GetValue("type",0);
        magicSparParam.lv = localItem.GetValue("lv",0);
        magicSparParam.lvUpCost = localItem.GetValue("exp1",0);
        magicSparParam.resloveGet = localItem.GetValue("exp2",0);
		// Effect comes from "number"; only when that yields 0 is "percent" read instead.
		int dataValue = localItem.GetValue("number",0);
		if(dataValue == 0)
		{
			dataValue = localItem.GetValue("percent",0);
		}
		magicSparParam.effect = dataValue;
		SparParamDIC.Add(id,magicSparParam);		
		return magicSparParam;
	}

	public void SortList()
	{
		SparList.Sort(compare);
	}
	
	/// <summary>
	/// Sorts by quality descending, then LV descending, then DBID descending, with a negative
	/// result meaning a comes first. Quality 3 against quality 2 gives -1, so the higher quality
	/// leads; equal quality and level with DBIDs 8 and 5 also gives -1, putting 8 first.
	/// </summary>
	public int compare(MagicSparInfo a , MagicSparInfo b)
	{
		if(a.quality < b.quality)
		{
			return 1;
		}
		else if(a.quality > b.quality)
		{
			return -1;
		}
	
		if(a.LV > b.LV)
		{
			return -1;
		}
		else if(a.LV < b.LV)
		{
			return 1;
		}
		
		if(a.DBID > b.DBID)
		{
			return -1;
		}
		else if(a.DBID < b.DBID)
		{
			return 1;
		}
		return 0;
	}

	public int resolveSparAction(MagicSparInfo currentSpar)
    {
		return 0;
    }

	public bool strengthSparAction(MagicSparInfo currentSpar , int needJC)
    {
		// Raising the level means moving ID to the next table row, ID + 1, whose setter reloads
		// every stat and the next-level data; this local change happens before the request is
		// sent. At the cap it returns false and the spar is left as it was.
		if(currentSpar.LV + 1 <= MaxSparLV)
		{
			currentSpar.ID = currentSpar.ID + 1;
			sendSparUpLVMessage(currentSpar);		
			return true;
		}
		else
		{
			return false;
		}
    }

	public bool unloadSparAction(MagicSparInfo currentSpar)
    {
        // The copy, carrying userID -1, joins SparList, which is re-sorted into compare order. The
        // original leaves BeUsedList by reference, since MagicSparInfo does not override Equals.
        // The request carries the copy, so the server receives userID -1.
        MagicSparInfo sparItem = new MagicSparInfo();
        sparItem.DBID = currentSpar.DBID;
        sparItem.ID = currentSpar.ID;
        sparItem.userID = -1;

        SparList.Add(sparItem);
        SortList();

        BeUsedList.Remove(currentSpar);

        sendSparUsersMessage(sparItem);
        return true;
    }

    public void useSparAction(MagicSparInfo currentSpar, int userID)            
    {
        // The original gets the new userID and leaves SparList, while a separate copy joins
        // BeUsedList; removing an item keeps SparList in order, so no re-sort is needed.
        currentSpar.userID = userID;

        MagicSparInfo sparItem = new MagicSparInfo();
        sparItem.DBID = currentSpar.DBID;
        sparItem.ID = currentSpar.ID;
        sparItem.userID = userID;

        BeUsedList.Add(sparItem);
        SparList.Remove(currentSpar);

        sendSparUsersMessage(sparItem);
    }

	public void GetHeroSparList(int PlayerUserID , int useID , ref List<MagicSparInfo> currentSparList)
	{
		// A null list is left alone; otherwise it is cleared and refilled in place. The current
		// account's spars come from BeUsedList and anyone else's from EnemySparList, keeping only
		// those whose userID equals useID.
		if(currentSparList == null)
		{
			return;
		}

		currentSparList.Clear();

		if(PlayerUserID == JalralinAccount.Manager().UserID)
		{
	        foreach (MagicSparInfo item in this.BeUsedList)
	        {
				if(item.userID == useID)
				{
					currentSparList.Add(item);
				}
	        }
		}
		else
		{
			foreach (MagicSparInfo item in this.EnemySparList)
	        {
				if(item.userID == useID)
				{
					currentSparList.Add(item);
				}
	        }
		}      
	}

    public void randomTrainSpar(int sparUserType,bool InStoreData)
    {		        
		sendSparBuildMessage(sparUserType, InStoreData);
    }

	private int GetMaxPotionDBID()
    {        
        // Returns one more than the highest DBID in SparList, or 1 when the list is empty; DBIDs
        // 5, 9 and 7 give 10.
        int MAXQIUYU = 0;
        for (int i = 0; i < this.SparList.Count; i++)
        {            
            if (MAXQIUYU == 0)
            {
                MAXQIUYU = this.SparList[i].DBID;
            }
            else
            {                            
                if (MAXQIUYU < this.SparList[i].DBID)
                {
                    MAXQIUYU = this.SparList[i].DBID;
                }
            }            
        }
        return MAXQIUYU + 1;
    }
    private int GetRandomPotionQu()
    {
        List<float> ProbList = new List<float>();
        ProbList.Add(0.001f);
        ProbList.Add(0.05f);
        ProbList.Add(0.1f);

        int ResultP = TEPublicFunc.RandomIndexWithProbList(ProbList, ProbList.Count);
        return ResultP;
    }

    private int GetRandomPotionIDWithQu(int randomQu)
    {
        List<int> ProbList = new List<int>();
		// Builds eleven IDs spaced 400 apart, shifted by 100 for each step randomQu sits below 3,
		// and picks one uniformly, as the int form of Random.Range excludes its upper bound. With
		// randomQu 1 the candidates are 20201, 20601 and so on up to 24201.
		for(int i = 0 ; i < 11 ; i++)
		{
			ProbList.Add(20001 + 100 * (3 - randomQu) + i * 400);
		}

        int ResultP = UnityEngine.Random.Range(0,ProbList.Count);
		return ProbList[ResultP];
    }
	
	/// <summary>
	/// Sums Effect over equipped spars whose type matches useType and whose userID matches;
	/// getSparEffectFromThis does the same over a given list without the userID check.
	/// </summary>
	public int getSparEffect(TEProtocol.SparEffectType useType,int userID)
    {
        int nNum = 0;
        for (int i = 0; i < BeUsedList.Count; i++)
        {
            MagicSparInfo currentPotionInfo = BeUsedList[i];
            if (currentPotionInfo.type == (int)useType && currentPotionInfo.userID == userID)
			{
                nNum += currentPotionInfo.Effect;
			}
        }

        return nNum;
    }
	
	public int getSparEffectFromThis(TEProtocol.SparEffectType useType , List<MagicSparInfo> heroSparList)
	{
		int nNum = 0;
        for (int i = 0; i < heroSparList.Count; i++)
        {
            MagicSparInfo currentPotionInfo = heroSparList[i];
            if (currentPotionInfo.type == (int)useType)
			{
                nNum += currentPotionInfo.Effect;
			}
        }

        return nNum;
	}
	
	public void getSparResloveData(int selectPZ , ref int resloveNum , ref int resloveJC)
	{
		// Both outputs are reset first. Only unequipped spars of quality selectPZ that are still
		// at level 1 are counted and have their ResloveGet added.
		resloveNum = 0;
		resloveJC = 0;
		
		for (int i = 0; i < SparList.Count; i++)
        {
            if (SparList[i].quality == selectPZ && SparList[i].LV == 1)
			{
                resloveNum += 1;
				resloveJC += SparList[i].ResloveGet;
			}
        }
	}
	
	public string getSparResloveStringData(int selectPZ)
	{
		string resoult = string.Empty;
		for (int i = 0; i < SparList.Count; i++)
        {
            if (SparList[i].quality == selectPZ && SparList[i].LV == 1)
			{
                resoult += SparList[i].DBID + ",";
			}
        }
		
		// Drops the trailing comma, so DBIDs 12 and 15 give "12,15"; with no match the result
		// stays empty.
		if(resoult.Length > 0)
		{
			resoult = resoult.Substring(0 , resoult.Length -1);
		}
		
		return resoult;
	}

	public void loadMagicSparList(JsonData sparData)
    {
        // Only the player's own two lists are cleared; EnemySparList is kept. Each entry sets
        // DBID, then ID, which loads its table row, then userID. Entries with userID -1 go to
        // SparList and all others to BeUsedList, followed by one sort at the end.
        this.BeUsedList.Clear();
        this.SparList.Clear();

        int i = 0;

        for (i = 0; i < sparData.Count; i++)
        {
            JsonData jsonItem = sparData[i];
            MagicSparInfo sparItem = new MagicSparInfo();
            sparItem.DBID = (int)jsonItem[JalralinConfig.TEServerKey(TEPublicParamCode.DBID, TEPublicParamCode.DBID)];
            sparItem.ID = (int)jsonItem[JalralinConfig.TEServerKey(TESparParamCode.ID, TEPublicParamCode.DBID)];
            sparItem.userID = (int)jsonItem[JalralinConfig.TEServerKey(TESparParamCode.UserID, TEPublicParamCode.DBID)];

            if (sparItem.userID == -1)
            {
                this.SparList.Add(sparItem);
            }
            else
            {
                this.BeUsedList.Add(sparItem);
            }
        }

        this.SortList();
    }
	
	public void loadEnemyMagicSparList(JsonData sparData)
    {
		// The list is cleared before the null check, so null data leaves it empty; only entries
		// with userID above 0 are kept.
		EnemySparList.Clear();
		
		if(sparData == null)
		{
			return;
		}
		
		int i = 0;

        for (i = 0; i < sparData.Count; i++)
        {
            JsonData jsonItem = sparData[i];
            MagicSparInfo sparItem = new MagicSparInfo();
            sparItem.DBID = (int)jsonItem[JalralinConfig.TEServerKey(TEPublicParamCode.DBID, TEPublicParamCode.DBID)];
            sparItem.ID = (int)jsonItem[JalralinConfig.TEServerKey(TESparParamCode.ID, TEPublicParamCode.DBID)];
            sparItem.userID = (int)jsonItem[JalralinConfig.TEServerKey(TESparParamCode.UserID, TEPublicParamCode.DBID)];

            if (sparItem.userID > 0)
            {
                this.EnemySparList.Add(sparItem);
            }
        }
    }
	
	public void loadMagicSparListForStringKey(JsonData sparData)
    {
        // Unlike loadMagicSparList, the lists are not cleared first, so entries are appended; keys
        // are the numeric codes written as strings.
        int i = 0;

        for (i = 0; i < sparData.Count; i++)
        {
            JsonData jsonItem = sparData[i];
            MagicSparInfo sparItem = new MagicSparInfo();
			
            sparItem.DBID = (int)jsonItem[string.Empty + (int)TEPublicParamCode.DBID];
            sparItem.ID = (int)jsonItem[string.Empty + (int)TESparParamCode.ID];
            sparItem.userID = (int)jsonItem[string.Empty + (int)TESparParamCode.UserID];

            if (sparItem.userID == -1)
            {
                this.SparList.Add(sparItem);
            }
            else
            {
                this.BeUsedList.Add(sparItem);
            }
        }

        this.SortList();
    }

	public void NetOffLineMessage()
    {
		this.BeUsedList.Clear();
        this.SparList.Clear();
		this.EnemySparList.Clear();
    }
	
	public void sendSparBuildMessage(int sparUserType,bool InStoreData)
    {
		TEServerAPI.SparCreateAPI(JalralinAccount.Manager().UserID , sparUserType, InStoreData,SparCreateCalled);
    }
	
	// 抽取天晶服务器返回的消息
    private void SparCreateCalled(TEProtocol.TEOperationCode code, TEResponse response)
    {
        // On success ObjectData is a JSON string whose entries are arrays with DBID at index 0 and
        // table ID at index 1; userID is not assigned on the new spars. Each one goes into
        // SparList and into currentsparlist, which reaches the UI as this batch, and the counter
        // receives the batch size.
        if (response.responseCode == TEResponseCode.OK)
        {
            // 现提出抽到的天晶数据  存储到天晶列表中显示
            string SparData = (string)response.responseData[(byte)TEPublicParamCode.ObjectData];
            JsonData sparJsonData = JsonMapper.ToObject(SparData);
            List<MagicSparInfo> currentsparlist = new List<MagicSparInfo>();
            for (int i = 0; i < sparJsonData.Count; i++)
            {
                MagicSparInfo sparItem = new MagicSparInfo();
                sparItem.DBID = (int)sparJsonData[i][0];
                sparItem.ID = (int)sparJsonData[i][1];
                SparList.Add(sparItem);
                currentsparlist.Add(sparItem);
            }
            SortList();

            JalralinAccount.Manager().UserMjOrFWB(0, (int)response.responseData[(byte)TEPublicParamCode.CostFwb], "抽取天晶");
            JalralinAccount.Manager().UserMjOrFWB(1, (int)response.responseData[(byte)TEPublicParamCode.CostMj], "抽取天晶");

            if (MagicTrainBaseUI.m_Instance != null)
            {
                MagicTrainBaseUI.m_Instance.showRandomSpar(currentsparlist);
            }

            JalralinDirector.dirShared._teCounter.Counter_SparCreate(sparJsonData.Count);
        }
        else
        {
			// On failure the UI, if open, receives null instead of a list.
			if (MagicTrainBaseUI.m_Instance != null)
            {
                MagicTrainBaseUI.m_Instance.showRandomSpar(null);
            }
        }
    }

    public void sendSparUpLVMessage(MagicSparInfo sparInfo)
    {
		// Because strengthSparAction changes ID before calling this, the quality recorded here
		// belongs to the new level. Hero parameters are refreshed before the two power strings are
		// read and sent with the DBID.
		JalralinDirector.dirShared._teCounter.Counter_SparStrength(sparInfo.quality);
		TEPublicFunc.UpdateAllHeroParam();
		string PK = TEPublicFunc.getPKMaxPower();
		string Hero = TEPublicFunc.getMaxPowerFromHeros();
		TEServerAPI.SparUpLVAPI(JalralinAccount.Manager().UserID, sparInfo.DBID, PK, Hero, SparUpLVCalled);
    }
	
	private void SparUpLVCalled(TEProtocol.TEOperationCode code, TEResponse response)
    {
    }

    public void sendSparUsersMessage(MagicSparInfo sparInfo)
    {
		// Also sends sparInfo.userID, which is -1 for an unload and the hero's ID for an equip.
		TEPublicFunc.UpdateAllHeroParam();
		string PK = TEPublicFunc.getPKMaxPower();
		string Hero = TEPublicFunc.getMaxPowerFromHeros();
		TEServerAPI.SparUserAPI(JalralinAccount.Manager().UserID, sparInfo.DBID, (int)sparInfo.userID, PK, Hero, SparUsersCalled);
    }
	
	private void SparUsersCalled(TEProtocol.TEOperationCode code, TEResponse response)
    {
    }
}
