/*
 * Loads the rows of the local config table "faq" once into a dictionary keyed by id, held by a
 * lazily created shared instance, and answers keyword searches over the questions. Callers use
 * GetInstance and then FindQuestionByKeyword, where an empty keyword returns every entry.
 */
using System.Collections.Generic;
using LitJson;

public class DataHow
{
    private static DataHow shared = null;
    private Dictionary<int, HowFAQData> dicHowFAQData = new Dictionary<int, HowFAQData>();

    public DataHow()
    {
        if(dicHowFAQData == null || dicHowFAQData.Count <1)
        {
            LoadAllData();
        }
    }

    /// <summary>
    /// The first call creates the instance, and its constructor loads the table, so the load cost
    /// falls on that first caller.
    /// </summary>
    public static DataHow GetInstance()
    {
        if(shared == null)
        {
            shared = new DataHow();
        }

        return shared;
    }

    public void LoadAllData()
    {
        JalralinLocalConfig config = JalralinLocalConfig.Shared();
        Dictionary<string, JalralinLocalItem> faqDatas = config.GetTable("faq");
        foreach (KeyValuePair<string, JalralinLocalItem> pair in faqDatas) {
            HowFAQData howFAQData = new HowFAQData();
            // Missing fields fall back to id 0 and empty text; when two rows share an id, only the
            // first one read is kept.
            howFAQData.ID = pair.Value.GetValue("id", 0);
            howFAQData.Question = pair.Value.GetValue("question", string.Empty);
            howFAQData.Answer = pair.Value.GetValue("answer", string.Empty);
            if (!dicHowFAQData.ContainsKey(howFAQData.ID)) {
                dicHowFAQData.Add(howFAQData.ID, howFAQData);
            }
        }
    }

    public List<HowFAQData> FindQuestionByKeyword(string key)
    {
        if(key == null || key.Length < 1)
        {
            return new List<HowFAQData>(dicHowFAQData.Values); ;
        }
       
        List<HowFAQData> listHowFAQData = new List<HowFAQData>();
        // Matching is an ordinal, case-sensitive substring test on the question only, and results
        // follow the dictionary's enumeration order.
        foreach(HowFAQData data in new List<HowFAQData>(dicHowFAQData.Values))
        {
            if(data.Question.Contains(key))
            {
                listHowFAQData.Add(data);
            }
        }

        return listHowFAQData;
    }
}
