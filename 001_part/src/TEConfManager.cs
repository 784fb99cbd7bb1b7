/*
 * Reads one version switch from the verinfo table and converts it to the requested type.
 */
using System.Collections.Generic;

//版本开关: verinfo表, 行为功能(如build, VipBuy), 列为其中的项, 值为各版本区的设置"区0,区1"(只有一个值时各区相同)
public class TEConfManager
{
	private static TEConfManager instance = null;
	public static TEConfManager Manager()
	{
		if (instance == null)
		{
			instance = new TEConfManager();
		}
		return instance;
	}

	/// <summary>
	/// 当前版本区的设置
	/// </summary>
	/// <param name="type">bool, int 或 string; 没有配置的bool项为开</param>
	public object FindVerInfo(string name, string key, string type)
	{
		JalralinLocalItem item = JalralinLocalConfig.Shared().GetLocalItem("verinfo", name);
		string value = null;
		if (item != null)
		{
			List<string> values = TEStaticDataManger.getInstance().splitByStr(item.GetValue(key, string.Empty), ",");
			if (values.Count > 0)
			{
				// The value is picked by the current version zone and clamped to the last entry;
				// with "1,0", zone 0 gives "1" and zone 3 gives "0".
				value = values[System.Math.Min((int)TKConfigurationRoot.Shared._verZone, values.Count - 1)];
			}
		}
		switch (type)
		{
			case "bool":
				// A missing row or column counts as on for bool, 0 for int and empty for string.
				// Any bool value other than "0" is on.
				return value == null || value != "0";
			case "int":
				return value == null ? 0 : int.Parse(value);
			default:
				return value == null ? string.Empty : value;
		}
	}
}
