// Billing stand-in for the Java class com.octopus.android.mmbilling.MMBilling: every order is answered unpaid,
// "false;<paycode>", to OnBillingFinish of the object given to init.
using com.unity3d.player;
using UnityEngine;

namespace com.octopus.android.mmbilling
{
	public static class MMBilling
	{
		static string objectName;

		public static void init(string objectName)
		{
			Debug.Log("MMBilling.init: " + objectName);
			MMBilling.objectName = objectName;
		}

		public static void initMMBilling()
		{
			Debug.Log("MMBilling.initMMBilling");
		}

		public static void order(string paycode)
		{
			Debug.Log("MMBilling.order: " + paycode);
			UnityPlayer.UnitySendMessage(objectName, "OnBillingFinish", "false;" + paycode);
		}
	}
}
