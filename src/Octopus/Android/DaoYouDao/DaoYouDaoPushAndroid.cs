/*
 * Wraps static calls on a Java push class. Init loads the class and sends this object's name;
 * after that, push requests and the SetZhuoMianFuChuangActive toggle can be made. Any exception is
 * caught and logged rather than thrown, including the one from a null handle when Init was skipped
 * or failed.
 */
using UnityEngine;

namespace Octopus.Android.DaoYouDao
{
	//DaoYouDaoPushAndroid
	public class DaoYouDaoPushAndroid : Octopus.Common.OctopusSingleton<DaoYouDaoPushAndroid>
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
		/// Assigned only in Init, and stays null if the Java class cannot be loaded.
		/// </summary>
		private AndroidJavaClass daoYouDaoPushClass;
			
		public void Init ()
		{
			Debug.Log ("DaoYouDaoPushAndroid:Init");
			
			try {
				daoYouDaoPushClass = new AndroidJavaClass ("com.octopus.android.daoyoudao.DaoYouDaoPush");      
				daoYouDaoPushClass.CallStatic ("init", gameObject.name);
			} catch (System.Exception exception) {
				UnityEngine.Debug.LogException (exception);
			}
		}
	
		public void RequestPush ()
		{
			Debug.Log ("DaoYouDaoPushAndroid:RequestPush");
			
			try {
				daoYouDaoPushClass.CallStatic ("requestPush");
			} catch (System.Exception exception) {
				UnityEngine.Debug.LogException (exception);
			}
		}
	
		public void SetZhuoMianFuChuangActive (bool enabled)
		{
			Debug.Log ("DaoYouDaoPushAndroid:SetZhuoMianFuChuangActive");
			
			try {
				// The flag passes straight through; no state is kept on the C# side.
				daoYouDaoPushClass.CallStatic ("setZhuoMianFuChuangActive", enabled);
			} catch (System.Exception exception) {
				UnityEngine.Debug.LogException (exception);
			}
		}
	}
}
