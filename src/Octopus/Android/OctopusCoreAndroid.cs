/*
 * Wraps a Java activity class to initialize it and to read or set a debug flag on the Java side.
 * Init must run first, because the class field is null until then. Each method logs any exception
 * instead of throwing.
 */
using UnityEngine;

namespace Octopus.Android
{
	//OctopusCoreAndroid
	public class OctopusCoreAndroid : Octopus.Common.OctopusSingleton<OctopusCoreAndroid>
	{
		// Use this for initialization
		void Start ()
		{
		}
	
		// Update is called once per frame
		void Update ()
		{
		}



		private AndroidJavaClass octopusCoreClass;
			
		public void Init ()
		{
			Debug.Log ("OctopusCoreAndroid:Init");
			
			try {
				octopusCoreClass = new AndroidJavaClass ("com.octopus.android.OctopusActivity");      
				octopusCoreClass.CallStatic ("init", gameObject.name);
			} catch (System.Exception exception) {
				UnityEngine.Debug.LogException (exception);
			}
		}
	
		public bool GetIsDebugMode ()
		{
			Debug.Log ("OctopusCoreAndroid:GetIsDebugMode");
			
			try {
				// Returns false when the call fails, so a missing class reads the same as debug
				// mode being off.
				return octopusCoreClass.CallStatic<bool> ("getIsDebugMode");
			} catch (System.Exception exception) {
				UnityEngine.Debug.LogException (exception);
				
				return false;
			}
		}
	
		public void SetDebugMode (bool debugMode)
		{
			Debug.Log ("OctopusCoreAndroid:SetDebugMode");

			try {
				Debug.Log ("OctopusCore:Setting debug mode = " + debugMode);
				octopusCoreClass.CallStatic ("setDebugMode", debugMode);
			} catch (System.Exception exception) {
				UnityEngine.Debug.LogException (exception);
			}
		}
	}
}
