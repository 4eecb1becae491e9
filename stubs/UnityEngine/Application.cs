// Stand-ins for Unity's Application, AsyncOperation, WaitForSeconds, Time, Input and Debug; the host runner carries them out.
using System;

namespace UnityEngine
{
	public static class Application
	{
		static bool quitCancelled;

		/// <summary>
		/// Sends OnApplicationQuit to every behaviour; unless one of them calls CancelQuit, the application has quit.
		/// </summary>
		public static void Quit()
		{
			quitCancelled = false;
			foreach (GameObject go in Host.objects.ToArray())
			{
				go.SendMessage("OnApplicationQuit");
			}
			if (!quitCancelled)
			{
				Host.HasQuit = true;
			}
		}

		public static void CancelQuit()
		{
			quitCancelled = true;
		}

		public static void LoadLevel(int index)
		{
			Host.levelToLoad = new AsyncOperation(index.ToString()) { progress = 0.9f };
		}

		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			Host.levelToLoad = new AsyncOperation(levelName);
			return Host.levelToLoad;
		}
	}

	/// <summary>
	/// A level load. Its progress stops at 0.9 until activation is allowed; the level loads at the end of a frame.
	/// </summary>
	public class AsyncOperation
	{
		internal readonly string level;

		internal AsyncOperation(string level)
		{
			this.level = level;
		}

		public float progress { get; internal set; }

		public bool isDone { get; internal set; }

		public bool allowSceneActivation { get; set; } = true;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }

		public static float deltaTime { get; internal set; }
	}

	public static class Input
	{
		public static bool GetKeyUp(KeyCode key)
		{
			return Host.keyReleased == key;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Host.Write(message);
		}

		public static void LogWarning(object message)
		{
			Host.Write("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Host.Write("Error: " + message);
		}

		public static void LogException(Exception exception)
		{
			Host.Write(exception.GetType().Name + ": " + exception.Message);
		}
	}
}
