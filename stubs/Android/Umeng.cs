// Analytics stand-in for the Java class com.octopus.android.umeng.UmengStatisticalAnalysis: it logs.
using UnityEngine;

namespace com.octopus.android.umeng
{
	public static class UmengStatisticalAnalysis
	{
		public static void init(string objectName)
		{
			Debug.Log("UmengStatisticalAnalysis.init: " + objectName);
		}
	}
}
