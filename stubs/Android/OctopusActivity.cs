// Stand-in for the Java activity com.octopus.android.OctopusActivity: it keeps the debug flag.
using UnityEngine;

namespace com.octopus.android
{
	public static class OctopusActivity
	{
		static bool debugMode;

		public static void init(string objectName)
		{
			Debug.Log("OctopusActivity.init: " + objectName);
		}

		public static bool getIsDebugMode()
		{
			return debugMode;
		}

		public static void setDebugMode(bool debugMode)
		{
			OctopusActivity.debugMode = debugMode;
		}
	}
}
