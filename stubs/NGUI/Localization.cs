// NGUI replacement: Localization reads Resources "Localization", a csv of KEY and one column per language. The language
// is kept in PlayerPrefs; the first column's is the default.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
	static string[] languages;
	static readonly Dictionary<string, string[]> texts = new Dictionary<string, string[]>();

	public static string language
	{
		get
		{
			Load();
			return PlayerPrefs.GetString("Language", languages.Length > 0 ? languages[0] : "");
		}
		set
		{
			PlayerPrefs.SetString("Language", value);
		}
	}

	/// <summary>
	/// The text in the current language, or the key when there is none.
	/// </summary>
	public static string Get(string key)
	{
		string current = language;
		int column = Array.IndexOf(languages, current);
		return column >= 0 && texts.TryGetValue(key, out string[] row) && column < row.Length ? row[column] : key;
	}

	static void Load()
	{
		if (languages != null)
		{
			return;
		}
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		string[] lines = asset == null ? new string[0] : asset.text.Replace("\r", "").Split('\n', StringSplitOptions.RemoveEmptyEntries);
		languages = lines.Length > 0 ? lines[0].Split(',')[1..] : new string[0];
		for (int i = 1; i < lines.Length; i++)
		{
			string[] cells = lines[i].Split(',');
			texts[cells[0]] = cells[1..];
		}
	}
}
