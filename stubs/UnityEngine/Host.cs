// The host runner of the engine stand-in, not a Unity type: it plays Unity's part. It runs frames with a fixed step
// (Start, Update, invokes, coroutines, LateUpdate, level loads), delivers key releases and clicks, keeps the log,
// says when the application has quit, and resets everything between runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		public const float Step = 0.02f;

		/// <summary>
		/// Every line logged since the last reset.
		/// </summary>
		public static readonly List<string> Logs = new List<string>();

		/// <summary>
		/// Where Resources.Load looks, in order; the build output's Resources folder after a reset.
		/// </summary>
		public static readonly List<string> ResourceFolders = new List<string>();

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Routine> routines = new List<Routine>();
		internal static AsyncOperation levelToLoad;
		internal static KeyCode keyReleased;
		static KeyCode keyToRelease;
		static int frame;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static string PrefsFile { get; private set; }

		/// <summary>
		/// The last level loaded, by index or name.
		/// </summary>
		public static string LoadedLevel { get; private set; }

		public static bool HasQuit { get; internal set; }

		/// <summary>
		/// Destroys every object and starts again, with PlayerPrefs kept in prefsFile (next to the build output by default).
		/// </summary>
		public static void Reset(string prefsFile = null)
		{
			while (objects.Count > 0)
			{
				foreach (GameObject go in objects.ToArray())
				{
					go.DestroyTree();
				}
			}
			invokes.Clear();
			routines.Clear();
			Logs.Clear();
			ResourceFolders.Clear();
			ResourceFolders.Add(Path.Combine(AppContext.BaseDirectory, "Resources"));
			Resources.UnloadUnusedAssets();
			PrefsFile = prefsFile ?? Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
			PlayerPrefs.Reload();
			Screen.width = 800;
			Screen.height = 600;
			frame = 0;
			Time.time = 0f;
			Time.deltaTime = Step;
			LoadedLevel = null;
			levelToLoad = null;
			HasQuit = false;
			keyToRelease = KeyCode.None;
		}

		public static void Frame()
		{
			if (HasQuit)
			{
				return;
			}
			frame++;
			Time.time = frame * Step;
			keyReleased = keyToRelease;
			keyToRelease = KeyCode.None;
			Behaviour[] live = objects.ToArray().SelectMany(go => go.components.OfType<Behaviour>()).ToArray();
			foreach (Behaviour behaviour in live)
			{
				if (!behaviour.started && Runs(behaviour))
				{
					behaviour.started = true;
					Send(behaviour, "Start");
				}
			}
			foreach (Behaviour behaviour in live)
			{
				if (behaviour.started && Runs(behaviour))
				{
					Send(behaviour, "Update");
				}
			}
			foreach (Invocation invocation in invokes.ToArray())
			{
				if (invocation.due <= Time.time + 0.0001f && invokes.Remove(invocation) && invocation.owner != null)
				{
					Send(invocation.owner, invocation.method);
				}
			}
			foreach (Routine routine in routines.ToArray())
			{
				if (!routines.Contains(routine))
				{
					continue;
				}
				if (routine.owner == null || !routine.owner.gameObject.activeInHierarchy)
				{
					routines.Remove(routine);
				}
				else if (routine.Ready())
				{
					Advance(routine);
				}
			}
			foreach (Behaviour behaviour in live)
			{
				if (behaviour.started && Runs(behaviour))
				{
					Send(behaviour, "LateUpdate");
				}
			}
			LoadLevel();
			keyReleased = KeyCode.None;
		}

		public static void Run(float seconds)
		{
			for (int i = (int)Math.Round(seconds / Step); i > 0; i--)
			{
				Frame();
			}
		}

		/// <summary>
		/// The key is released during the next frame only.
		/// </summary>
		public static void ReleaseKey(KeyCode key)
		{
			keyToRelease = key;
		}

		/// <summary>
		/// NGUI's part: an OnClick message to an object that is shown.
		/// </summary>
		public static void Click(GameObject go)
		{
			if (go.activeInHierarchy)
			{
				go.SendMessage("OnClick");
			}
		}

		internal static void Write(object message)
		{
			string line = message == null ? "Null" : message.ToString();
			Logs.Add(line);
			Console.WriteLine(line);
		}

		/// <summary>
		/// Calls the method of that name, private ones too, declared on the behaviour's class or a base class; a throw is logged.
		/// </summary>
		internal static void Send(Behaviour behaviour, string name, object value = null)
		{
			if (!methods.TryGetValue((behaviour.GetType(), name), out MethodInfo method))
			{
				for (Type type = behaviour.GetType(); method == null && type != typeof(Behaviour); type = type.BaseType)
				{
					method = type.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
				}
				methods[(behaviour.GetType(), name)] = method;
			}
			if (method == null)
			{
				return;
			}
			try
			{
				method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
			}
			catch (TargetInvocationException exception)
			{
				Debug.LogException(exception.InnerException);
			}
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator iterator)
		{
			Routine routine = new Routine { owner = owner, iterator = iterator };
			routines.Add(routine);
			Advance(routine);
		}

		static bool Runs(Behaviour behaviour)
		{
			return !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
		}

		static void Advance(Routine routine)
		{
			try
			{
				if (!routine.iterator.MoveNext())
				{
					routines.Remove(routine);
					return;
				}
			}
			catch (Exception exception)
			{
				routines.Remove(routine);
				Debug.LogException(exception);
				return;
			}
			routine.frame = frame;
			routine.wait = routine.iterator.Current;
			if (routine.wait is WaitForSeconds wait)
			{
				routine.resumeAt = Time.time + wait.seconds;
			}
		}

		/// <summary>
		/// A level's progress rises over frames to 0.9; once activation is allowed, every root object not kept is destroyed.
		/// </summary>
		static void LoadLevel()
		{
			AsyncOperation operation = levelToLoad;
			if (operation == null)
			{
				return;
			}
			if (operation.progress < 0.9f)
			{
				operation.progress = Math.Min(0.9f, operation.progress + 0.3f);
				return;
			}
			if (!operation.allowSceneActivation)
			{
				return;
			}
			levelToLoad = null;
			foreach (GameObject go in objects.Where(go => go.transform.parent == null && !go.keepOnLoad).ToArray())
			{
				go.DestroyTree();
			}
			LoadedLevel = operation.level;
			operation.progress = 1f;
			operation.isDone = true;
		}

		internal sealed class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float due;
		}

		internal sealed class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator iterator;
			public object wait;
			public float resumeAt;
			public int frame;

			public bool Ready()
			{
				if (frame == Host.frame)
				{
					return false;
				}
				if (wait is WaitForSeconds)
				{
					return Time.time + 0.0001f >= resumeAt;
				}
				return !(wait is AsyncOperation operation) || operation.isDone;
			}
		}
	}
}
