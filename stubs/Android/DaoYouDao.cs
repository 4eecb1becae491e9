// Ad and push stand-ins for the Java classes com.octopus.android.daoyoudao.DaoYouDaoAds and DaoYouDaoPush: they log what they got.
using UnityEngine;

namespace com.octopus.android.daoyoudao
{
	public static class DaoYouDaoAds
	{
		public static void init(string objectName)
		{
			Debug.Log("DaoYouDaoAds.init: " + objectName);
		}

		public static void preloadChaPingAd()
		{
			Debug.Log("DaoYouDaoAds.preloadChaPingAd");
		}

		public static void showChaPingAd(bool isDialogMode)
		{
			Debug.Log("DaoYouDaoAds.showChaPingAd: " + isDialogMode);
		}

		public static void showWaiTanAd()
		{
			Debug.Log("DaoYouDaoAds.showWaiTanAd");
		}

		public static void showFuChuangAd()
		{
			Debug.Log("DaoYouDaoAds.showFuChuangAd");
		}

		public static void showTuiTanAd()
		{
			Debug.Log("DaoYouDaoAds.showTuiTanAd");
		}

		public static void setFuChuangWaitanSettings(bool enableFuChuang, bool enableWaiTan)
		{
			Debug.Log("DaoYouDaoAds.setFuChuangWaitanSettings: " + enableFuChuang + ", " + enableWaiTan);
		}
	}

	public static class DaoYouDaoPush
	{
		public static void init(string objectName)
		{
			Debug.Log("DaoYouDaoPush.init: " + objectName);
		}

		public static void requestPush()
		{
			Debug.Log("DaoYouDaoPush.requestPush");
		}

		public static void setZhuoMianFuChuangActive(bool enabled)
		{
			Debug.Log("DaoYouDaoPush.setZhuoMianFuChuangActive: " + enabled);
		}
	}
}
