using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace IapExtension
{
	public static class SimpleCSVFileParser
	{
		/// <summary>
		/// One T per data row; each column is set on the property that its heading, or that heading's override, names,
		/// converted in the invariant culture. The ends are inclusive, and -1 means "to the end". Empty cells and lines
		/// are skipped.
		/// </summary>
		public static T[] ToObject<T>(string text, int headerRow, int dataColStart, int dataRowStart, int dataColEnd, int dataRowEnd,
			Dictionary<string, string> headingOverrides) where T : new()
		{
			var rows = new List<string[]>();
			foreach (var line in text.Split('\n'))
			{
				var trimmed = line.TrimEnd('\r');
				if (trimmed.Length > 0)
				{
					rows.Add(trimmed.Split(','));
				}
			}

			var headings = rows[headerRow];
			var properties = new PropertyInfo[headings.Length];
			for (var col = 0; col < headings.Length; col++)
			{
				var heading = headings[col].Trim();
				string propertyName;
				if (headingOverrides == null || !headingOverrides.TryGetValue(heading, out propertyName))
				{
					propertyName = heading;
				}
				properties[col] = typeof(T).GetProperty(propertyName);
			}

			var lastRow = dataRowEnd < 0 ? rows.Count - 1 : Math.Min(dataRowEnd, rows.Count - 1);
			var result = new List<T>();
			for (var row = dataRowStart; row <= lastRow; row++)
			{
				var cells = rows[row];
				var lastCol = dataColEnd < 0 ? cells.Length - 1 : Math.Min(dataColEnd, cells.Length - 1);
				var item = new T();
				for (var col = dataColStart; col <= lastCol && col < properties.Length; col++)
				{
					var cell = cells[col].Trim();
					if (properties[col] != null && cell.Length > 0)
					{
						properties[col].SetValue(item, Convert.ChangeType(cell, properties[col].PropertyType, CultureInfo.InvariantCulture));
					}
				}
				result.Add(item);
			}
			return result.ToArray();
		}
	}
}
