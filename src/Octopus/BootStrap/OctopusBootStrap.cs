/*
 * Runs once at startup: initializes the core and billing wrappers, then loads the scene at build
 * index SCENE_ENTRY.
 */
using UnityEngine;

namespace Octopus.BootStrap
{
	public class OctopusBootStrap : MonoBehaviour
	{
		/// <summary>
		/// Build index of the scene loaded after boot.
		/// </summary>
		public const int SCENE_ENTRY = 1;
		
		// Use this for initialization
		void Start ()
		{
			Debug.Log ("Entering Bootstrap...");
			DoPrebootWorks ();
			Debug.Log ("Boot complete. Entering entry scene.");
			// Runs even if initialization failed, because DoPrebootWorks catches everything.
			Application.LoadLevel (SCENE_ENTRY);
		}
	
		// Update is called once per frame
		void Update ()
		{
		}
		
		private void DoPrebootWorks ()
		{
			try {
				Debug.Log ("Initializing OctopusCoreAndroid...");
				// One try covers all three calls, so an exception from the MMarketAndroid calls,
				// which do not catch, skips whatever follows it and is logged here.
				Octopus.Android.OctopusCoreAndroid.Instance.Init ();
				Octopus.Android.MMarket.MMarketAndroid.Instance.Init ();
				Octopus.Android.MMarket.MMarketAndroid.Instance.InitMMBilling ();
			} catch (System.Exception exception) {
				Debug.LogWarning ("OctopusBootStrap.DoPrebootWorks: Error occured while initialzing third-party module(s).");
				Debug.LogException (exception);
			}
		}
	}
}
