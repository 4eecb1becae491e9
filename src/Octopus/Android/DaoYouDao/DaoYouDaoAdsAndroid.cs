/*
 * Wraps static methods of a Java ads class so Unity code can preload and show several kinds of ads
 * and switch two of them on or off. Init must run first: it loads the Java class into the field
 * and sends it this object's name. Every method catches and logs any exception instead of
 * throwing, so a failed call looks like nothing happened to the caller.
 */
using UnityEngine;

namespace Octopus.Android.DaoYouDao
{
	//DaoYouDaoAdsAndroid
	public class DaoYouDaoAdsAndroid : Octopus.Common.OctopusSingleton<DaoYouDaoAdsAndroid>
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
		/// Null until Init succeeds. Any method called before then throws on the null field, and
		/// its catch only logs it, so the ad call does nothing.
		/// </summary>
		private AndroidJavaClass daoYouDaoAdsClass;
			
		public void Init ()
		{
			Debug.Log ("DaoYouDaoAdsAndroid:Init");
			
			try {
				daoYouDaoAdsClass = new AndroidJavaClass ("com.octopus.android.daoyoudao.DaoYouDaoAds");      
				// The Java side receives this GameObject's name. Call Init before any other method
				// here.
				daoYouDaoAdsClass.CallStatic ("init", gameObject.name);
			} catch (System.Exception exception) {
				UnityEngine.Debug.LogException (exception);
			}
		}
	
		public void PreloadChaPingAd ()
		{
			try {
				Debug.Log ("DaoYouDaoAdsAndroid:PreloadChaPingAd");
				daoYouDaoAdsClass.CallStatic ("preloadChaPingAd");
			} catch (System.Exception exception) {
				UnityEngine.Debug.LogException (exception);
			}
		}
	
		public void ShowChaPingAd (bool isDialogMode)
		{
			Debug.Log ("DaoYouDaoAdsAndroid:ShowChaPingAd");
			
			try {
				// The flag is passed through unchanged as a Java boolean; nothing is stored on the
				// C# side.
				daoYouDaoAdsClass.CallStatic ("showChaPingAd", isDialogMode);
			} catch (System.Exception exception) {
				UnityEngine.Debug.LogException (exception);
			}
		}
	
		public void ShowWaiTanAd ()
		{
			Debug.Log ("DaoYouDaoAdsAndroid:ShowWaiTanAd");
			
			try {
				daoYouDaoAdsClass.CallStatic ("showWaiTanAd");
			} catch (System.Exception exception) {
				UnityEngine.Debug.LogException (exception);
			}
		}
	
		public void ShowFuChuangAd ()
		{
			Debug.Log ("DaoYouDaoAdsAndroid:ShowFuChuangAd");
			
			try {
				daoYouDaoAdsClass.CallStatic ("showFuChuangAd");
			} catch (System.Exception exception) {
				UnityEngine.Debug.LogException (exception);
			}
		}
	
		public void ShowTuiTanAd ()
		{
			Debug.Log ("DaoYouDaoAdsAndroid:ShowTuiTanAd");
			
			try {
				daoYouDaoAdsClass.CallStatic ("showTuiTanAd");
			} catch (System.Exception exception) {
				UnityEngine.Debug.LogException (exception);
			}
		}
	
		public void SetFuChuangWaitanSettings (bool enableFuChuang, bool enableWaiTan)
		{
			Debug.Log ("DaoYouDaoAdsAndroid:SetFuChuangWaitanSettings");
			
			try {
				// Both flags go in one call, so a caller changing only one must still pass the
				// value it wants for the other.
				daoYouDaoAdsClass.CallStatic ("setFuChuangWaitanSettings", enableFuChuang, enableWaiTan);
			} catch (System.Exception exception) {
				UnityEngine.Debug.LogException (exception);
			}
		}
	}
}
