/*
 * Loads the herohear table into a dictionary keyed by hero ID on the first Instance call; a
 * missing table leaves the dictionary empty.
 */
using System.Collections.Generic;

//英雄图鉴: herohear表(列 id, keyname, name, lv)
public class HeroHearInfo
{
	private static HeroHearInfo instance = null;
	public static HeroHearInfo Instance()
	{
		if (instance == null)
		{
			instance = new HeroHearInfo();
		}
		return instance;
	}

	public Dictionary<int, HeroHearParam> HeroHearParamList = new Dictionary<int, HeroHearParam>();

	private HeroHearInfo()
	{
		Dictionary<string, JalralinLocalItem> table = JalralinLocalConfig.Shared().GetTable("herohear");
		if (table == null)
		{
			return;
		}
		foreach (KeyValuePair<string, JalralinLocalItem> p in table)
		{
			HeroHearParam param = new HeroHearParam();
			param.id = p.Value.GetValue("id", 0);
			param.keyname = p.Value.GetValue("keyname", string.Empty);
			param.name = p.Value.GetValue("name", string.Empty);
			param.lv = p.Value.GetValue("lv", 0);
			// Assigning through the indexer lets a later row with the same id overwrite an earlier
			// one.
			HeroHearParamList[param.id] = param;
		}
	}

	public HeroHearParam GetHeroHearParam(int id)
	{
		// Returns null for an unknown id.
		HeroHearParam param = null;
		HeroHearParamList.TryGetValue(id, out param);
		return param;
	}
}
