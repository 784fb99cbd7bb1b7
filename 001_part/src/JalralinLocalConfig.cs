/*
 * Loads game data tables from two asset bundles and serves lookups by table and row id. Init
 * starts both loads at once: cfg/pub holds the sk JSON and the tkMs tables, and cfg/txt holds the
 * word filter, random names and a language overlay. Each is parsed on a background thread through
 * Loom. preLoadNum, guarded by _loadLock, makes whichever parse finishes second apply the overlay
 * to the built tables. The main thread then runs TEPublicFunc.InstanceAllClass, frees both
 * bundles, sends LoadConfigFinish and calls the Init callback.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

using LitJson;

public class JalralinLocalConfig 
{
    public delegate void OnDone();
    
    /// <summary>
    /// Shared() creates an instance on first use, but Init also assigns itself here, so the
    /// instance that gets initialized becomes the shared one.
    /// </summary>
    private static JalralinLocalConfig shared = null;


    /// <summary>
    /// Maps table name to row id to row; Init's background parse fills it and the language overlay
    /// extends it.
    /// </summary>
    private Dictionary<string, Dictionary<string, JalralinLocalItem>> gameDataBase;
    public JsonData SkCfg;
    public int preLoadNum;

    public static JalralinLocalConfig Shared()
    {
        if (shared == null)
        {
            shared = new JalralinLocalConfig();
        }
        return shared;
    }

    OnDone onFinish;
    public void Init(OnDone delegateFuc)
    {
        shared = this;
        gameDataBase = new Dictionary<string, Dictionary<string, JalralinLocalItem>>();
        onFinish = delegateFuc;
        float time = Time.realtimeSinceStartup;
        // Counts the two pending bundle parses; when it reaches zero the overlay is applied.
        preLoadNum = 2;
        JalralinResLoaderManager.LoadAssetBundle("cfg/pub", string.Empty, true, true, typeof(TextAsset), (o) => {

            List<UnityEngine.Object> assets = JalralinResLoaderManager.Shared().GetCacheAssets("cfg/pub", null, typeof(TextAsset));
            string sk = null;
            string tkMs = null;
            for (int i = 0; i < assets.Count; i++)
            {
                if (assets[i].name.Equals("sk"))
                {
                    sk = ((TextAsset)assets[i]).text;
                }
                else if (assets[i].name.Equals("tkMs"))
                {
                    tkMs = ((TextAsset)assets[i]).text;
                }
            }
            
            Loom.StartSingleThread(()=>{
                            
                SkCfg = JsonMapper.ToObject(sk);
                // The table text is split on one separator into tables, and the piece after the
                // last separator is skipped. Each table is split again into its name, a
                // tab-separated header row and then the data rows.
                string[] ews = tkMs.Split('\u00F4');
                for (int ewsLen = 0; ewsLen < ews.Length - 1; ewsLen ++)
                {
                    string[] texts = ews[ewsLen].Split('\u00F3');
                    Dictionary<string, JalralinLocalItem> valuelist = new Dictionary<string, JalralinLocalItem>();
                    string[] keyValueArray = texts[1].Split('\t');
                    // Data rows start at index 2 and empty rows are skipped. Each value pairs with
                    // the header in the same column, and the first column is the row id, so an
                    // item is named like table.id. A duplicate id or table name throws in Add.
                    for (int i = 2; i < texts.Length; i++)
                    {
                        if (texts[i].Length > 0)
                        {
                            string[] valueArray = texts[i].Split('\t');
                            Dictionary<string, string> dic = new Dictionary<string, string>();
                            for (int j = 0; j < valueArray.Length; j++)
                            {
                                dic.Add(keyValueArray[j], valueArray[j]);
                            }
                            JalralinLocalItem Node = new JalralinLocalItem();
                            Node.Init(texts[0] + "." + valueArray[0], dic);
                            valuelist.Add(valueArray[0], Node);
                        }
                    }
                    gameDataBase.Add(texts[0], valuelist);
                }
                
                // If the language side finished first, it left its text in _tkMsLan, which is
                // applied here and then released.
                lock (_loadLock)
                {
                    preLoadNum--;
                    if (preLoadNum == 0)
                    {
                        PutToMsForLan(_tkMsLan);
                        _tkMsLan = null;
                    }
                }
                
            },System.Threading.ThreadPriority.Normal,true);
        });
        LoadLangguage();
    }

    private void LoadLangguage()
    {
        

        JalralinResLoaderManager.LoadAssetBundle("cfg/txt", string.Empty, true, true, typeof(TextAsset), (luaAsset) => {

            List<UnityEngine.Object> luaFiles = JalralinResLoaderManager.Shared().GetCacheAssets("cfg/txt", null, typeof(TextAsset));
            string confLanguage = null, filterst = null, randomName = null,language = null;
            for (int i = 0; i < luaFiles.Count; i++)
            {
                if (luaFiles[i].name.Equals("filterst"))
                {
                    filterst = ((TextAsset)luaFiles[i]).text;
                }
                else if (luaFiles[i].name.Equals("randomName"))
                {
                    randomName = ((TextAsset)luaFiles[i]).text;
                }
                else if (luaFiles[i].name.Equals("language"))
                {
                    language = ((TextAsset)luaFiles[i]).text;
                }
                else if (luaFiles[i].name.Equals("confLanguage"))
                {
                    confLanguage = ((TextAsset)luaFiles[i]).text;
                }
            }

            Loom.StartSingleThread(()=>{
                FilterHelper.Manager().Init(filterst);
                TERandomName.Manager().Init(randomName == null ? string.Empty : randomName);
                lock (_loadLock)
                {
                    preLoadNum--;
                    // The tables are not built yet, so the overlay text is parked for the table
                    // thread to apply.
                    if (preLoadNum > 0)
                    {
                        _tkMsLan  = confLanguage;
                    }
                    else
                    {
                        PutToMsForLan(confLanguage);
                    }
                }

                confLanguage = randomName = filterst = randomName = language = string.Empty;
            },System.Threading.ThreadPriority.Normal,true);
        });
    }

    private void CheckLoadNum()
    {
        // Bundles are freed only after both parses have copied their text out.
        JalralinResLoaderManager.Shared().FreeAssetBundle("cfg/txt",true,1);
        JalralinResLoaderManager.Shared().FreeAssetBundle("cfg/pub", true, 1);

        ClientEvent.singleton().sendEvent(EventId.LoadConfigFinish, new EventBase());
        onFinish();
    }

    string _tkMsLan;
    private readonly object _loadLock = new object();
    void PutToMsForLan(string  txt)
    {
        // The first line and the piece after the final newline are skipped. Each line holds the
        // text, a separator, then a dotted path made of a table name and id/key pairs:
        // hero.101.name.102.name writes the text under key name in rows 101 and 102 of table hero.
        string[] ews = txt.Split('\n');
        int ewsLen = ews.Length - 1;
        int num = 0;
        for (int i = 1; i < ewsLen; i++)
        {
            string[] items = ews[i].Split('\u00FD');
            string[] jalralinKeyJalralinNaem = items[1].Split('.');
            Dictionary<string, JalralinLocalItem> t = null;
            if (gameDataBase.TryGetValue(jalralinKeyJalralinNaem[0], out t))
            {
                num = jalralinKeyJalralinNaem.Length;
                for (int j = 1; j < num; j += 2)
                {
                    JalralinLocalItem item;
                    if (t.TryGetValue(jalralinKeyJalralinNaem[j], out item))
                    {
                        // Add throws if the row already has this key.
                        item.Add(jalralinKeyJalralinNaem[j + 1], items[0]);
                    }
                    else
                    {
                        Debug.Log("数据不同步--  " + jalralinKeyJalralinNaem[0] + "   " + jalralinKeyJalralinNaem[j]);
                    }
                }
            }
            else
            {
                Debug.Log("找不到对应的数据表    " + jalralinKeyJalralinNaem[0]);
            }
        }
        // Both callers reach this only after preLoadNum hits zero; the remaining steps are sent to
        // the main thread, where Unity objects may be touched.
        if (preLoadNum == 0)
        {
            Loom.DispatchToMainThread(()=>{
                TEPublicFunc.InstanceAllClass();
                CheckLoadNum();
            },false,true);
        }
    }

    private Dictionary<string, JalralinLocalItem> GetTableByName(string name)
    {
        if (gameDataBase.ContainsKey(name))
        {
            return gameDataBase[name];
        }
        else
        {
            JalralinDeBuger.Log("找不到对应的key------" + name);
            return null;
        }
    }

    public JalralinLocalItem GetLocalItem(string tableName, string itemId)
    {
        try
        {
            // A missing table yields null, so ContainsKey throws and the catch returns null; a
            // missing id also returns null.
            Dictionary<string, JalralinLocalItem> dic = GetTableByName(tableName);
            if (dic.ContainsKey(itemId))
            {
                return dic[itemId];
            }
            else
            {
                return null;
            }
        }
        catch (Exception e)
        {
            JalralinDeBuger.Log("tableName" + tableName + "Id" + itemId);
            return null;
        }
    }

    public Dictionary<string, JalralinLocalItem> GetTable(string tableName)
    {
        Dictionary<string, JalralinLocalItem> t = GetTableByName(tableName);
        return t;
    }

    public void FreeData()
    {
        // After this every lookup fails until Init runs again: GetLocalItem catches the failure,
        // while GetTable throws.
        gameDataBase.Clear();
        gameDataBase = null;
    }
}
