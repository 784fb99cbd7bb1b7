/*
 * Holds one row of static building data read from comma-separated table strings. Most numeric
 * properties store their value through TEStaticDataManger.EnValue and return it through DesValue,
 * so the fields are meant to be read only via their properties. The Area setter fills Col, Row and
 * TrainingBuyNum. The Requirement setter fills a level-to-count dictionary, which
 * GetLevelRequiNum, GetNetxRequiLevel, RequiNumberLevel, GetLockLevelRequite and UpdateLock all
 * search. Id must be assigned before Area, and Requirement must be set before any of these
 * lookups.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class CityStaticData
{
	public CityStaticData()
	{
		// Both collections exist from construction, so the Area and Requirement setters can add to
		// them straight away.
		requiDict = new Dictionary<int, int>();
		trainingBuyNum = new List<List<int>>();
	}

	private string id;
	public string Id
	{
		get{return id;}
		set{id = value;}
	}
	
	private string name;
	public string Name
	{
		get{return name;}
		set{name = value;}
	}
	
	private string desc;
	public string Desc
	{
		get{return desc;}
		set{desc = value;}
	}
	
	private string area;
	public string Area
	{
		get{return area;}
		set
		{
			area = value;
			// Area is a comma list. For id "n4", Col and Row are fixed at 6 and every two numbers
			// become one pair in trainingBuyNum, so "2,3,4,5" gives [[2,3],[4,5]]. For any other
			// id, only the first two numbers are used, as Col and Row. With fewer than two entries
			// nothing is set, and because the setter reads id, Id must already be assigned.
			List<string> strList = TEStaticDataManger.getInstance().splitByStr(area, ",");
			if (2 <= strList.Count)
			{
				if (this.id.Equals("n4"))
				{
					col = 6;
					row = 6;
					
					for (int x = 0; x < strList.Count; x += 2)
					{
						List<int> tempList = new List<int>();
						tempList.Add(int.Parse(strList[x]));
						tempList.Add(int.Parse(strList[x + 1]));
						trainingBuyNum.Add(tempList);
					}
				}
				else
				{
					col = int.Parse(strList[0]);
					row = int.Parse(strList[1]);
				}
			}
		}
	}
	
	private int proNum;
	public int ProNum
	{
		set
		{
			// The value goes through EnValue when stored and DesValue when read; Cost, Token,
			// Repetition, IsSell, SellCost, Type, Serialnum and Exp all use the same pattern.
			proNum = TEStaticDataManger.EnValue(value);
		}

		get
		{
			return TEStaticDataManger.DesValue(proNum);
		}
	}
	
	private int cost;
	public int Cost
	{
		set
		{
			cost = TEStaticDataManger.EnValue(value);
		}

		get
		{
			return TEStaticDataManger.DesValue(cost);
		}
	}

	private int token;
	public int Token
	{
		get
		{
			return TEStaticDataManger.DesValue(token);
		}
		set
		{
			token = TEStaticDataManger.EnValue(value);
		}
	}
	
	private int repetition;
	public int Repetition
	{
		get 
		{
			return TEStaticDataManger.DesValue(repetition);
		}
		set 
		{ 
			repetition = TEStaticDataManger.EnValue(value);
		}
	}
	
	private int isSell;
	public int IsSell
	{
		get
		{
			return TEStaticDataManger.DesValue(isSell);
		}
		set
		{
			isSell = TEStaticDataManger.EnValue(value);
		}
	}
	
	private int sellCost;
	public int SellCost
	{
		get 
		{
			return TEStaticDataManger.DesValue(sellCost);
		}
		set
		{
			sellCost = TEStaticDataManger.EnValue(value);
		}
	}
	
	private int type;
	public int Type
	{
		set
		{
			type = TEStaticDataManger.EnValue(value);
		}
		
		get
		{
			return TEStaticDataManger.DesValue(type);
		}
	}
	
	private int serialnum;
	public int Serialnum
	{
		set
		{
			serialnum = TEStaticDataManger.EnValue(value);
		}
		
		get
		{
			return TEStaticDataManger.DesValue(serialnum);
		}
	}	
	
	private int exp;
	public int Exp
	{
		get
		{
			return TEStaticDataManger.DesValue(exp);
		}
		set
		{
			exp = TEStaticDataManger.EnValue(value);
		}
	}
	
	private string requirement;
	private Dictionary<int, int> requiDict;

	public string Requirement
	{
		set
		{
			requirement = value;
			// Requirement is read as "count,level" pairs and stored as requiDict[level] = count,
			// so "1,3,2,8" gives {3:1, 8:2}. An odd number of entries adds nothing. A level
			// repeated in the string, or a second assignment with the same levels, makes
			// Dictionary.Add throw.
			List<string> strList = TEStaticDataManger.getInstance().splitByStr(requirement, ",");
			if (strList.Count%2 == 0)
			{
				for (int x = 0; x < strList.Count; x += 2)
				{
					requiDict.Add(int.Parse(strList[x+1]), int.Parse(strList[x]));
				}
			}
		}
	}
	
	public Dictionary<int, int> RequiDict {
		get 
		{
			return requiDict;
		}
	}

	private int unLockLv;

	public int UnLockLv 
	{
		get 
		{
			// Rescans the raw requirement string rather than requiDict and returns the level of
			// the first pair whose count is "1", so "1,3,2,8" gives 3. The result is 0 if no such
			// pair exists or its level does not parse.
			List<string> strList = TEStaticDataManger.getInstance().splitByStr(requirement, ",");
			string flag = string.Empty;
			for (int i = 0; i < strList.Count; i++) {
				switch (i%2) 
				{
				case 0:
					flag = strList[i];
					break;
				case 1:
					if (flag.Equals("1"))
					{
						int result = 0;
						if (int.TryParse(strList[i], out result))
						{
							unLockLv = result;
							return unLockLv;
						}
					}
					break;
				default:
					break;
				}
			}
			return 0;
		}
	}
	
	List<List<int>> trainingBuyNum;

	public List<List<int>> TrainingBuyNum {
		get {
			// Only the outer list is copied; the inner pairs are the same list objects held here.
			return new List<List<int>>(this.trainingBuyNum);
		}
	}
	

	public int GetLevelRequiNum(int lv)
	{
		return GetLevelRequiNum(lv, true);
	}

	public int GetLevelRequiNum(int lv, bool isGoto)
	{
		// For id "n4" the one-argument overload always answers 1; pass isGoto false to read the
		// table instead.
		if (this.id.Equals("n4") && isGoto) 
		{
			return 1;
		}
		int num = 1;
		if (requiDict.Count > 1) 
		{
			int key = 0;
			// With several entries, this picks the largest level not above lv. With {3:1, 8:2}, lv
			// 5 picks 3 and yields 1, and lv 9 picks 8 and yields 2. When lv is below every level,
			// key stays 0 and GetNum returns 0 unless 0 is itself a key.
			foreach (int subKey in requiDict.Keys) {
				if (lv >= subKey && key < subKey) 
				{
					key = subKey;
				}
			}
			num = GetNum(key);
		}
		//只有一个值的时候
		else if (requiDict.Count == 1)
		{
			// A single entry answers its count for any lv; an empty table answers 1.
			foreach (int value in requiDict.Keys)
			{
				requiDict.TryGetValue(value, out num);
			}
		}
		else 
		{
			return 1;
		}
		return num;
	}
	
    /// <summary>
    /// 获取锁定等级下的条件数
    /// </summary>
    /// <returns></returns>
	public int GetLockLevelRequite(int num)
	{
		// Returns the first level, in dictionary enumeration order, whose count equals num, or 0
		// when none does.
		foreach (int level in requiDict.Keys) 
		{
			int value = requiDict[level];
			if (value == num) {
				return level;
			}
		} 
		return 0;
	}
	
    /// <summary>
    /// 获取当前等级的下一次升级等级
    /// </summary>
    /// <returns></returns>
	public int GetNetxRequiLevel(int lv)
	{
		int nextLv = 0;
		if (requiDict.Count > 1) 
		{
			int key = 0;
			// Finds the current step the same way as GetLevelRequiNum, then the smallest level
			// above it. With {3:1, 8:2}, lv 1 gives 3, lv 5 gives 8 and lv 9 gives 0.
			foreach (int subKey in requiDict.Keys) {
				if (lv >= subKey && key < subKey) 
				{
					key = subKey;
				}
			}
			//找到当前等级下一个最小等级
			int nextKey = 10000;
			foreach (int subKey in requiDict.Keys)
			{
				if (subKey > key)
				{
                    nextKey = Mathf.Min(nextKey, subKey);
				}
			}
			// 10000 marks that no higher level was found, so a next level of 10000 or more is also
			// reported as 0; with zero or one entry the result is 0 as well.
			nextLv = (nextKey == 10000) ? 0 : nextKey;
		}
		return nextLv;
	}

    /// <summary>
    /// 获取条件数下的等级
    /// </summary>
    /// <returns></returns>
	public int RequiNumberLevel(int num)
	{
		// Uses the same search as GetLockLevelRequite: the first level whose count equals num, or
		// 0 when none does.
		int value = 0;
		foreach (int key in requiDict.Keys) 
		{
			requiDict.TryGetValue(key, out value);
			if (value == num) 
			{
				return key;
			}
		}
		return 0;
	}
	
	int GetNum(int lv)
	{
		int num = 1;
		// A missing level returns 0, because TryGetValue overwrites num with 0 on a miss.
		requiDict.TryGetValue(lv, out num);
		return num;
	}
		
	private bool isLock;
	public bool IsLock
	{
		get
		{
			return this.isLock;
		}
		set
		{
			isLock = value;
		}
	}
	
	private int col;
	public int Col
	{
		get
		{
			return col;
		}
	}
	
	private int row;
	public int Row
	{
		get
		{
			return row;
		}
	}

    /// 设置静态表中建筑锁真状态. 用户等级 小于当前建筑的锁定等级   
    public void UpdateLock()
    {
        bool tTmpLock = true;
        // The building unlocks as soon as the player's level reaches any listed level, in effect
        // the smallest one. An empty requiDict leaves it locked, and IsLock changes only when this
        // method runs again.
        foreach (int value in requiDict.Keys)
        {
            if (JalralinAccount.Manager().Level >= value)
                tTmpLock = false;
        }
        this.isLock = tTmpLock;
    } 
}
