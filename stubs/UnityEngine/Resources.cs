// Stand-in for Unity's Resources and its assets: a .prefab file gives a GameObject asset, a .csv or .txt a TextAsset, a .png a Texture2D.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static readonly JsonSerializerOptions valueOptions = new JsonSerializerOptions { IncludeFields = true };

		/// <summary>
		/// Looks in the host's resource folders in order; null when nothing is found.
		/// </summary>
		public static Object Load(string path)
		{
			if (loaded.TryGetValue(path, out Object asset))
			{
				return asset;
			}
			foreach (string folder in Host.ResourceFolders)
			{
				foreach (string file in new[] { ".prefab", ".csv", ".txt", ".png" }.Select(extension => Path.Combine(folder, path + extension)))
				{
					if (File.Exists(file))
					{
						asset = Read(file);
						asset.name = Path.GetFileNameWithoutExtension(file);
						loaded[path] = asset;
						return asset;
					}
				}
			}
			return null;
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path) as T;
		}

		/// <summary>
		/// This empties the whole path cache at once and returns nothing, unlike Unity, which
		/// returns an AsyncOperation and frees only assets that nothing uses.
		/// </summary>
		public static void UnloadUnusedAssets()
		{
			loaded.Clear();
		}

		static Object Read(string file)
		{
			switch (Path.GetExtension(file))
			{
				case ".prefab":
					using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(file)))
					{
						Dictionary<string, GameObject> named = new Dictionary<string, GameObject>();
						List<Action> wiring = new List<Action>();
						GameObject root = ReadObject(document.RootElement, named, wiring);
						wiring.ForEach(wire => wire());
						return root;
					}
				case ".png":
					// The image file is never read, so every .png gives the same empty Texture2D,
					// whose only use is its name, which Load sets from the file name.
					return new Texture2D();
				default:
					return new TextAsset(File.ReadAllText(file, Encoding.UTF8));
			}
		}

		/// <summary>
		/// Builds one object of the prefab form; its fields are set once the whole tree exists, so that names can be looked up.
		/// </summary>
		static GameObject ReadObject(JsonElement element, Dictionary<string, GameObject> named, List<Action> wiring)
		{
			GameObject go = new GameObject(element.GetProperty("name").GetString(), true);
			named[go.name] = go;
			if (element.TryGetProperty("active", out JsonElement active))
			{
				go.SetActive(active.GetBoolean());
			}
			if (element.TryGetProperty("components", out JsonElement components))
			{
				foreach (JsonElement spec in components.EnumerateArray())
				{
					string typeName = spec.GetProperty("type").GetString();
					Type type = AppDomain.CurrentDomain.GetAssemblies().Select(assembly => assembly.GetType(typeName)).FirstOrDefault(found => found != null);
					if (type == null)
					{
						throw new InvalidDataException("Unknown component type in prefab: " + typeName);
					}
					Component component = go.AddComponent(type);
					if (spec.TryGetProperty("fields", out JsonElement fields))
					{
						foreach (JsonProperty value in fields.EnumerateObject())
						{
							JsonElement json = value.Value.Clone();
							FieldInfo field = type.GetField(value.Name, BindingFlags.Public | BindingFlags.Instance);
							wiring.Add(() => field.SetValue(component, ReadValue(json, field.FieldType, named)));
						}
					}
				}
			}
			if (element.TryGetProperty("children", out JsonElement children))
			{
				foreach (JsonElement child in children.EnumerateArray())
				{
					ReadObject(child, named, wiring).transform.parent = go.transform;
				}
			}
			return go;
		}

		static object ReadValue(JsonElement json, Type type, Dictionary<string, GameObject> named)
		{
			if (type == typeof(GameObject))
			{
				return named[json.GetString()];
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				return named[json.GetString()].GetComponent(type);
			}
			return json.Deserialize(type, valueOptions);
		}
	}

	public class TextAsset : Object
	{
		public TextAsset(string text)
		{
			this.text = text;
		}

		public string text { get; }
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}
}
