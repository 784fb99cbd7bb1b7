/*
 * Loads every question from the "answerdata" table once, into a map keyed by question id and a
 * list of the distinct categories in the order they first appear, and hands out copies of those
 * questions. GetInstance creates the single shared instance on first use, and the constructor does
 * the loading, so the table must be readable before the first call. Lookups swap each stored
 * Answer for a fresh copy and then return a new DataQandA built from it. ExtractionQuestionList
 * draws ten questions, one from each of the first ten categories in the order that
 * TEPublicFunc.RandomList returns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ReadQuestionData
{
    private static ReadQuestionData shared = null;
    private Dictionary<int, DataQandA> dicDataQandA = new Dictionary<int, DataQandA>();
    /// <summary>
    /// Distinct Class values in first-seen order; ExtractionQuestionList picks categories from it.
    /// </summary>
    private List<int> typeList = new List<int>();

    public static ReadQuestionData GetInstance()
    {
        if (ReadQuestionData.shared == null)
        {
            ReadQuestionData.shared = new ReadQuestionData();
        }
        return ReadQuestionData.shared;
    }

    public ReadQuestionData()
    {
        LoadAllData();
    }

    private void LoadAllData()
    {
        JalralinLocalConfig jalralinLocalConfig = JalralinLocalConfig.Shared();
        Dictionary<string, JalralinLocalItem> dictionary = jalralinLocalConfig.GetTable("answerdata");
        // Used only as a set, so each Class is added to typeList once.
        Dictionary<int, int> dictionary2 = new Dictionary<int, int>();
        foreach (KeyValuePair<string, JalralinLocalItem> current in dictionary)
        {
            DataQandA dataQandA = new DataQandA();
            // The options field is a flat comma-separated list read three items at a time: kind,
            // id, text. For example, "1,101,Red,1,102,Blue" gives two answers.
            List<string> list = TEStaticDataManger.getInstance().splitByStr(current.Value.GetValue("options", "null"),",");
            DataQandA.Answer item = new DataQandA.Answer();
            for (int i = 0; i < list.Count; i += 3)
            {
                // If the last group is incomplete, such as "1,101,Red,2", the complete groups are
                // kept and the rest is dropped after logging the question id.
                if (i + 1 >= list.Count || i + 2 >= list.Count)
                {
                    Debug.LogError("这题有问题------>>>" + current.Value.GetValue("id", 0));
                    break;
                }

                item.type = int.Parse(list[i]);
                item.ID = list[i + 1];
                item.Text = list[i + 2];
                // A single template item is reused for every group, and each entry is added as its
                // own copy, so later groups do not overwrite earlier ones.
                dataQandA.Answers.Add(new DataQandA.Answer(item));
            }
            dataQandA.id = current.Value.GetValue("id", 0);
            dataQandA.type = current.Value.GetValue("type", 0);
            dataQandA.Class = current.Value.GetValue("class", 0);
            dataQandA.Issue = current.Value.GetValue("issue", (string)null);
            dataQandA.ans = current.Value.GetValue("answer", 0);
            // If two rows share an id, the first row loaded wins and later rows are ignored.
            if (!this.dicDataQandA.ContainsKey(dataQandA.id))
            {
                this.dicDataQandA.Add(dataQandA.id, dataQandA);
            }
            if (!dictionary2.ContainsKey(dataQandA.Class))
            {
                dictionary2.Add(dataQandA.Class, dataQandA.Class);
                this.typeList.Add(dataQandA.Class);
            }
        }
    }

    /// <summary>
    /// Returns a question for each id in order. An unknown id puts a null entry in the result.
    /// </summary>
    public List<DataQandA> GetListByIdList(List<int> list)
    {
        List<DataQandA> list2 = new List<DataQandA>();
        for (int i = 0; i < list.Count; i++)
        {
            list2.Add(this.GetDataById(list[i]));
        }
        return new List<DataQandA>(list2);
    }

    public DataQandA GetDataById(int id)
    {
        DataQandA dataQandA = new DataQandA();
        if (this.dicDataQandA.TryGetValue(id, out dataQandA))
        {
            // Replaces each stored Answer with a fresh copy before building the result. The
            // returned question then shares these new objects with the stored one, while Answer
            // objects handed out by earlier calls are no longer held by the map.
            for (int i = 0; i < dataQandA.Answers.Count; i++)
            {
                DataQandA.Answer answer = new DataQandA.Answer(dataQandA.Answers[i]);
                dataQandA.Answers[i] = answer;
            }
            return new DataQandA(dataQandA);
        }
        // Unknown ids return null, not the empty question created above.
        return null;
    }

    public List<DataQandA> GetDataList()
    {
        List<DataQandA> list = new List<DataQandA>();
        foreach (DataQandA current in this.dicDataQandA.Values)
        {
            for (int i = 0; i < current.Answers.Count; i++)
            {
                DataQandA.Answer answer = new DataQandA.Answer(current.Answers[i]);
                current.Answers[i] = answer;
            }
            list.Add(new DataQandA(current));
        }
        return new List<DataQandA>(list);
    }

    public List<DataQandA> ExtractionQuestionList()
    {
        // Precondition: typeList must hold at least ten categories, and each of the first ten must
        // have at least one question.
        List<int> list = TEPublicFunc.RandomList<int>(this.typeList);
        List<DataQandA> list2 = new List<DataQandA>(this.GetDataList());
        List<DataQandA> list3 = new List<DataQandA>();
        for (int i = 0; i < 10; i++)
        {
            List<DataQandA> list4 = new List<DataQandA>();
            for (int j = 0; j < list2.Count; j++)
            {
                // The entries from GetDataList are already copies, and they are copied again here
                // before being collected for this category.
                if (list2[j].Class == list[i])
                {
                    for (int k = 0; k < list2[j].Answers.Count; k++)
                    {
                        DataQandA.Answer answer = new DataQandA.Answer(list2[j].Answers[k]);
                        list2[j].Answers[k] = answer;
                    }
                    list4.Add(new DataQandA(list2[j]));
                }
            }
            // Random.Range with int bounds excludes the upper bound, so index covers 0 to
            // list4.Count - 1, giving an equal chance to each question in the category.
            int index = UnityEngine.Random.Range(0, list4.Count);
            list3.Add(list4[index]);
        }
        return list3;
    }
}
