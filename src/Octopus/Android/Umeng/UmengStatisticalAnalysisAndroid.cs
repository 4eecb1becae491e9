/*
 * Loads a Java statistics class and calls its init with this object's name. The class handle is
 * kept in a field, and any failure is logged rather than thrown.
 */
using UnityEngine;

namespace Octopus.Android.Umeng
{
	//UmengStatisticalAnalysisAndroid
	public class UmengStatisticalAnalysisAndroid : Octopus.Common.OctopusSingleton<UmengStatisticalAnalysisAndroid>
	{
		// Use this for initialization
		void Start ()
		{
		}
	
		// Update is called once per frame
		void Update ()
		{
		}



		/// <summary>
		/// Used only by Init, and null if loading failed.
		/// </summary>
		private AndroidJavaClass umengStatisticalAnalysisClass;
			
		public void Init ()
		{
			Debug.Log ("UmengStatisticalAnalysisAndroid:Init");
			
			try {
				umengStatisticalAnalysisClass = new AndroidJavaClass ("com.octopus.android.umeng.UmengStatisticalAnalysis");      
				umengStatisticalAnalysisClass.CallStatic ("init", gameObject.name);
			} catch (System.Exception exception) {
				UnityEngine.Debug.LogException (exception);
			}
		}
	}
}
