/*
 * Holds one limit-activity level's settings: each integer property stores its backing field as
 * returned by TEStaticDataManger.EnValue and returns DesValue of it, so the fields never hold the
 * plain number. The MonsterId setter also parses its comma-separated text into MonsterIdInfo
 * entries exposed through MonsterIdList, which the constructor creates so the setter can append to
 * it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class LimitActivityData
{
    private int levelId; 
    private string monsterId;
    private int rewardId;
    private int limitNum;
    private int deathNum;
    private int rounds;
    private int strength;
    private int power;
    private int lv;
    private int maxMJReward;
    private int minMJReward;

    /// <summary>
    /// Filled only by the MonsterId setter; the getter returns this same list instance, so changes
    /// made by callers affect it.
    /// </summary>
    private List<MonsterIdInfo> monsterIdList;

    public LimitActivityData()
    {
        monsterIdList = new List<MonsterIdInfo>();
    }
    public int LevelId
    {
        // Getter and setter stay paired; code reading the raw field directly gets the EnValue
        // form, not the number.
        get { return TEStaticDataManger.DesValue(levelId); }
        set
        {
            levelId = TEStaticDataManger.EnValue(value);
        }
    }

    public string MonsterId
    {
        get { return monsterId; }
        set
        {
            monsterId = value;
            // The literal text "null" means no monsters and leaves the list as it is; an actual
            // null reference here would throw instead.
            if (!monsterId.Equals("null"))
            {
                List<string> tempDataIdList = TEStaticDataManger.getInstance().splitByStr(monsterId, ",");            
                // Items are read in groups of five: monster id, round, min, max and move distance.
                // For example, "7,1,2,4,0,8,2,1,3,5" yields two entries. A count not divisible by
                // five throws on the missing index, and a non-numeric item makes int.Parse throw.
                for (int i = 0; i < tempDataIdList.Count; i = i + 5)
                {
                    MonsterIdInfo data = new MonsterIdInfo();
                    data.MonsterId = int.Parse(tempDataIdList[i]);
                    data.Round = int.Parse(tempDataIdList[i+1]);

                    data.Min = int.Parse(tempDataIdList[i + 2]);
                    data.Max = int.Parse(tempDataIdList[i + 3]);
                    data.MoveDistance = int.Parse(tempDataIdList[i + 4]);

                    monsterIdList.Add(data);
                }              
            }
        }
    }

    public int RewardId
    {
        get { return TEStaticDataManger.DesValue(rewardId); }
        set
        {
            rewardId = TEStaticDataManger.EnValue(value);
        }
    }

    public int LimitNum
    {
        get { return TEStaticDataManger.DesValue(limitNum); }
        set
        {
            limitNum = TEStaticDataManger.EnValue(value);
        }
    }

    public int DeathNum
    {
        get { return TEStaticDataManger.DesValue(deathNum); }
        set
        {
            deathNum = TEStaticDataManger.EnValue(value);
        }
    }

    public int Rounds
    {
        get { return TEStaticDataManger.DesValue(rounds); }
        set
        {
            rounds = TEStaticDataManger.EnValue(value);
        }
    }

    public int Strength
    {
        get { return TEStaticDataManger.DesValue(strength); }
        set
        {
            strength = TEStaticDataManger.EnValue(value);
        }
    }

    public int Power
    {
        get { return TEStaticDataManger.DesValue(power); }
        set
        {
            power = TEStaticDataManger.EnValue(value);
        }
    }

    public int Lv
    {
        get { return TEStaticDataManger.DesValue(lv); }
        set
        {
            lv = TEStaticDataManger.EnValue(value);
        }
    }

    public int MaxMJReward
    {
        get { return TEStaticDataManger.DesValue(maxMJReward); }
        set
        {
            maxMJReward = TEStaticDataManger.EnValue(value);
        }
    }

    public int MinMJReward
    {
        get { return TEStaticDataManger.DesValue(minMJReward); }
        set
        {
            minMJReward = TEStaticDataManger.EnValue(value);
        }
    }

    public List<MonsterIdInfo> MonsterIdList
    {
        get { return monsterIdList; }
    }
}
