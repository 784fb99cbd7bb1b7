/*
 * Fills a rune summary panel each time it becomes active. On the right, it writes each rune suit's
 * progress, requirement text and skill text into labels by index. On the left, it adds up the
 * damage type/value pairs from every equipped rune and prints one line per damage type, in a fixed
 * order. Close hides the panel and reactivates zLayer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RuneDescUI :MonoBehaviour {
    public UILabel leftInfo;
    /// <summary>
    /// These three lists are indexed in step with runeSuitData, so each must hold at least as many
    /// labels as there are suits.
    /// </summary>
    public List<UILabel> rightActList;
    public List<UILabel> rightActDescList;
    public List<UILabel> rightInfoList;

    public GameObject zLayer;

	void Start () {
	
	}
	
	void Update () {
	
	}

    void OnEnable()
    {
        List<RuneSuitManager> suitList = RunePillarData.GetManager().runeSuitData;
        for(int i = 0;i < suitList.Count;i++)
        {
            RuneSuitManager m = suitList[i];
            string str = HeroInfoMan.GetPZStrColorByIndex(m.NeedPz) + TELocalization.Localize("UIRunePillar", "20");
            str = string.Format(str,HeroInfoMan.GetPzName(m.NeedPz),m.CurrentNumber +"/"+ m.NeedNumber);
            // An incomplete suit gets an extra localized note after an inline NGUI colour tag.
            if (m.CurrentNumber < m.NeedNumber)
            {
                str = str + "   [878787]" + TELocalization.Localize("UIRunePillar", "22");
            }
            rightActList[i].text = str;
            str = TELocalization.Localize("UIRunePillar", "21");
            str = string.Format(str, m.NeedNumber, HeroInfoMan.GetPZStrColorByIndex(m.NeedPz) + HeroInfoMan.GetPzName(m.NeedPz));
            rightActDescList[i].text = str;
            rightInfoList[i].text = m.GInfo.GetSkill();
        }


        Dictionary<int, int> dic = new Dictionary<int, int>();
        List<int> l = new List<int>();

        List<GoodsInfo> eqpList = RunePillarData.GetManager().RuneEquipList;
        for (int i = 0; i < eqpList.Count; i++)
        {
            GoodsInfo info = eqpList[i];
            // Both arrays are read as flat type/value pairs, so the joined list keeps damage types
            // at even indices.
            l.AddRange(info.DamageData);
            l.AddRange(info.RuneAppDamageData);

        }

        // Steps by two: l[i] is a damage type and l[i+1] its amount, and repeated types are added
        // up. For example, pairs (4,100) and (4,50) give dic[4] = 150.
        for (int i = 0; i < l.Count; i+=2)
        {
            if (dic.ContainsKey(l[i]))
            {
                int value = 0;
                dic.TryGetValue(l[i],out value);
                value += l[i + 1];
                dic[l[i]] = value;
            }
            else
            {
                dic.Add(l[i], l[i + 1]);
            }
        }
        l.Clear();l = null;
        // Fixed display order for the left label. A type missing from dic still prints, with value
        // 0.
        string dt = "1,4,15,11,2,14,5,16,12,3,13,6";
        string[] strs = dt.Split(',');
        string str1 = string.Empty;
        for (int i = 0; i < strs.Length; i++)
        {
            int damageType = int.Parse(strs[i]);
            int v = 0;
            if(dic.ContainsKey(damageType))
            {
                dic.TryGetValue(damageType, out v);
            }
            if (!str1.Equals(string.Empty))
            {
                str1+="\n";
            }
            // Float types are scaled by 0.0001 and shown as a percent: a stored 250 becomes 0.025
            // and prints as 2.5%.
            object damageValue = GetDamageValue(damageType, v);
            if (!GoodsInfo.IsFloatDamageValue(damageType))
            {
                string str2 = TELocalization.Localize("PN", string.Empty + damageType) + ":  " + v;
                str1 += str2;
            }
            else
            {
                string str3 = TELocalization.Localize("PN", string.Empty + damageType) + ":  " + ((float)damageValue*100) + "%";
                str1 += str3;
            }
        }
        leftInfo.text = str1;
    }
    /// <summary>
    /// Returns a boxed float or int. The (float) unbox above is only reached when
    /// IsFloatDamageValue is true, which is the same test that picks the float branch here.
    /// </summary>
    private object GetDamageValue(int damageType, int damageValue)
    {
        if (GoodsInfo.IsFloatDamageValue(damageType))
        {
            float f = damageValue * 0.0001f;
            return f;
        }
        else
        {
            return damageValue;
        }
    }

    public void Close()
    {
        this.gameObject.SetActive(false);
        zLayer.SetActive(true);
    }
}
