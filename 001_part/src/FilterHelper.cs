/*
 * Loads a word list from text, splitting on line breaks and commas, trimming each piece and
 * dropping empty ones; each Init replaces the earlier list.
 */
using System;
using System.Collections.Generic;

//屏蔽字库(cfg/txt中的filterst, 一行或逗号分隔一个词)
public class FilterHelper
{
	private static FilterHelper instance = null;
	public static FilterHelper Manager()
	{
		if (instance == null)
		{
			instance = new FilterHelper();
		}
		return instance;
	}

	private List<string> words = new List<string>();

	public void Init(string text)
	{
		words.Clear();
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		foreach (string word in text.Split(new char[] { '\n', '\r', ',' }, StringSplitOptions.RemoveEmptyEntries))
		{
			string w = word.Trim();
			if (w.Length > 0)
			{
				words.Add(w);
			}
		}
	}
}
