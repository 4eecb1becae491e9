// Stand-in for Unity's PlayerPrefs: the values are kept in a JSON file that the host names.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = File.Exists(Host.PrefsFile)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Host.PrefsFile))
						: new Dictionary<string, string>();
				}
				return values;
			}
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			return Values.TryGetValue(key, out string value) ? value : defaultValue;
		}

		/// <summary>
		/// Every SetString writes the whole JSON file at once, unlike Unity, which writes
		/// preferences to disk only on PlayerPrefs.Save or quit.
		/// </summary>
		public static void SetString(string key, string value)
		{
			Values[key] = value;
			Save();
		}

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key))
			{
				Save();
			}
		}

		static void Save()
		{
			File.WriteAllText(Host.PrefsFile, JsonSerializer.Serialize(values));
		}

		internal static void Reload()
		{
			values = null;
		}
	}
}
