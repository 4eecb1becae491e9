/*
 * Bridges in-app billing through a Java class. Init and InitMMBilling set up the Java side, and
 * Order starts a purchase for a pay code. OnBillingFinish parses a result string and raises
 * OnBillingFinishEvent. Unlike the other wrappers, these calls are not wrapped in try/catch, so
 * exceptions reach the caller.
 */
using UnityEngine;

namespace Octopus.Android.MMarket
{
	//MMarketAndroid
	public class MMarketAndroid : Octopus.Common.OctopusSingleton<MMarketAndroid>
	{
		// Use this for initialization
		void Start ()
		{
		}
	
		// Update is called once per frame
		void Update ()
		{
		}



		private string _paycode;
		/// <summary>
		/// Created when this object is constructed, so a failure to load the class surfaces then,
		/// not in Init.
		/// </summary>
		private readonly AndroidJavaClass klass = new AndroidJavaClass ("com.octopus.android.mmbilling.MMBilling");
	
		public delegate void OnBillingFinishEventCallback (bool success, string paycode);
	
		public event OnBillingFinishEventCallback OnBillingFinishEvent;
	
		public void Init ()
		{
			Debug.Log ("MMarketAndroid:Init");
			klass.CallStatic ("init", gameObject.name);
		}
	
		public void InitMMBilling ()
		{
			Debug.Log ("MMarketAndroid:InitMMBilling");
			klass.CallStatic ("initMMBilling");
		}
	
		public void Order (string paycode)
		{
			Debug.Log ("MMarketAndroid:Order: paycode = " + paycode);
		
			if (string.IsNullOrEmpty (paycode))
				throw new System.ArgumentException ("billingIndex");
			klass.CallStatic ("order", paycode);
		}
	
		/// <summary>
		/// Expects "success;paycode": "true;P001" gives success true and paycode "P001", while
		/// "false" alone gives a null paycode. A null result, or a first field that is not true or
		/// false, throws from Split or bool.Parse, but only when a handler is subscribed.
		/// </summary>
		private void OnBillingFinish (string result)
		{
			Debug.Log ("MMarketAndroid:OnBillingFinish: " + (result ?? "(null)"));
		
			if (OnBillingFinishEvent != null) {
				var sp = result.Split (';');
				var success = bool.Parse (sp [0]);
				var paycode = sp.Length > 1 ? sp [1] : null;
				OnBillingFinishEvent (success, paycode);
			}
		}
	
		private void SimulateBillingSuccess ()
		{
			Debug.Log ("MMarketAndroid:SimulateBillingSuccess");
			// Sends a success string through OnBillingFinish, so handlers see the same path a real
			// result takes.
			OnBillingFinish ("true;" + _paycode);
		}
	}
}
