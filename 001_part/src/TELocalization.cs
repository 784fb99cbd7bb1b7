/*
 * Maps a sheet name and a key to display text. Each sheet's text asset is loaded from Resources on
 * first use and then kept in a static cache for the rest of the run. Localize reads through
 * GetSheet. LocalizeFromServer splits a server string into sheet, key and format arguments and
 * then calls Localize.
 */
using System.Collections.Generic;
using UnityEngine;

//界面文字: 每张表一个文本资源 Localization/<表名>, 每行 "键<TAB>文字", 文字中的 \n 为换行
public class TELocalization
{
	private static Dictionary<string, Dictionary<string, string>> sheets = new Dictionary<string, Dictionary<string, string>>();

	public static string Localize(string sheet, string key)
	{
		Dictionary<string, string> texts = GetSheet(sheet);
		string text;
		if (texts.TryGetValue(key, out text))
		{
			return text;
		}
		// A missing key (or a missing sheet) yields "sheet.key", so Localize("Shop", "3") gives
		// "Shop.3" and the absent text shows where it was looked up instead of failing.
		return sheet + "." + key;
	}

	//服务器发来的文字: "表名|键|参数1|参数2..." 取本地文字后代入参数, 其他原样返回
	public static string LocalizeFromServer(string message)
	{
		string[] parts = message.Split('|');
		// A message with no '|' comes back unchanged. So does an empty message.
		if (parts.Length < 2)
		{
			return message;
		}
		// For example, "Shop|3|5|gold" looks up Shop/3 and formats it with {"5", "gold"}. "Shop|3"
		// formats with no arguments. If a template names more arguments than were sent,
		// string.Format throws.
		string[] args = new string[parts.Length - 2];
		System.Array.Copy(parts, 2, args, 0, args.Length);
		return string.Format(Localize(parts[0], parts[1]), args);
	}

	private static Dictionary<string, string> GetSheet(string sheet)
	{
		Dictionary<string, string> texts;
		if (sheets.TryGetValue(sheet, out texts))
		{
			return texts;
		}
		texts = new Dictionary<string, string>();
		TextAsset asset = Resources.Load("Localization/" + sheet, typeof(TextAsset)) as TextAsset;
		if (asset != null)
		{
			foreach (string line in asset.text.Split('\n'))
			{
				int tab = line.IndexOf('\t');
				// tab > 0 skips lines without a tab and lines whose key is empty. A repeated key
				// keeps its last value. TrimEnd removes the '\r' left by CRLF files.
				if (tab > 0)
				{
					texts[line.Substring(0, tab)] = line.Substring(tab + 1).TrimEnd('\r').Replace("\\n", "\n");
				}
			}
		}
		// The sheet is cached even when its asset is missing, as an empty dictionary, so a missing
		// sheet is not searched for again.
		sheets.Add(sheet, texts);
		return texts;
	}
}
