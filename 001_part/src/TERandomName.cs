/*
 * Holds two name lists parsed from a text block. Each Init call replaces both lists.
 */
using System;
using System.Collections.Generic;

//随机名字库(cfg/txt中的randomName: 第一行姓, 第二行名, 逗号分隔)
public class TERandomName
{
	private static TERandomName instance = null;
	public static TERandomName Manager()
	{
		if (instance == null)
		{
			instance = new TERandomName();
		}
		return instance;
	}

	private List<string> firstNames = new List<string>();
	private List<string> lastNames = new List<string>();

	public void Init(string text)
	{
		firstNames.Clear();
		lastNames.Clear();
		// Empty lines are dropped before indexing, so blank lines ahead of the lists change which
		// line is taken. Lines after the second are ignored.
		string[] lines = text.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
		if (lines.Length > 0)
		{
			// Trim removes the '\r' of CRLF text before the split on commas. Empty entries between
			// commas are dropped.
			firstNames.AddRange(lines[0].Trim().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
		}
		if (lines.Length > 1)
		{
			lastNames.AddRange(lines[1].Trim().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
		}
	}
}
