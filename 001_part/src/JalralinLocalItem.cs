/*
 * Holds one table row as a string map keyed by column header and parses values on request. Init
 * keeps the dictionary it is given, and Add appends overlay text but throws on a duplicate key.
 * The typed GetValue overloads return the default on any failure, whether the key is missing or
 * the format is bad. The object overload throws when the key is missing.
 */
using System;
using System.Collections.Generic;

public class JalralinLocalItem
{
    public string _tableName;
    Dictionary<string, string> data;

    public void Init(string  tbName, Dictionary<string, string> dic)
    {
        _tableName = tbName;
        this.data = dic;
    }

    public void Add(string key, string dic)
    {
        data.Add(key,dic);
    }

    public int GetValue(string key, int DefaultValue)
    {
        try
        {
            // Parse accepts only whole numbers in Int32 range, so "12.5" or "3000000000" fall back
            // to the default.
            return Int32.Parse(data[key]);
        }
        catch (Exception e)
        {
            JalralinDeBuger.Log(key + "-------" + e);
            return DefaultValue;
        }
    }

    public ulong GetValue(string key, ulong DefaultValue)
    {
        try
        {
            ulong Number = 0;
            Number = UInt64.Parse(data[key]);
            return Number;
        }
        catch (Exception e)
        {
            JalralinDeBuger.Log(key + "-------" + e);
            return DefaultValue;
        }
    }

    public float GetValue(string key, float DefaultValue)
    {
        try
        {
            float Number = 0;
            Number = Single.Parse(data[key]);
            return Number;
        }
        catch (Exception e)
        {
            JalralinDeBuger.Log(key + "-------" + e);
            return DefaultValue;
        }
    }

    public string GetValue(string key, string DefaultValue)
    {
        try
        {
            if (data.ContainsKey(key))
            {
                return data[key];
            }
            JalralinDeBuger.Log("Can't find :" + this._tableName + "." + key);
            return DefaultValue;
            
        }
        catch (Exception e)
        {
            JalralinDeBuger.Log(key + "-------" + e);
            return DefaultValue;
        }
    }

    public object GetValue(string key)
    {
        return data[key];
    }

}
