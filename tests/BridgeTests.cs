/*
 * Drives each platform bridge singleton directly on a fresh host and checks the lines it leaves in
 * Host.Logs. On Android these are one line per forwarded call, in the form "Class.method: args". A
 * call made before Init is logged as a NullReferenceException and does not throw. A paycode check
 * runs before any order reaches billing, and the iOS bridge does nothing but log.
 */
using System;
using Octopus.Android;
using Octopus.Android.DaoYouDao;
using Octopus.Android.MMarket;
using Octopus.Android.Umeng;
using Octopus.IOS.ZhiYouHui;
using UnityEngine;
using Xunit;

public class BridgeTests : HostTest
{
	[Fact]
	public void CoreDebugModeGoesThroughTheJavaSide()
	{
		OctopusCoreAndroid core = OctopusCoreAndroid.Instance;
		Assert.False(core.GetIsDebugMode());
		// Reading the flag before Init gives false and leaves a NullReferenceException line in the
		// log instead of throwing.
		Assert.Contains(Host.Logs, line => line.StartsWith("NullReferenceException"));

		core.Init();
		core.SetDebugMode(true);
		Assert.True(core.GetIsDebugMode());
		core.SetDebugMode(false);
		Assert.False(core.GetIsDebugMode());
	}

	[Fact]
	public void AdsPushAndAnalyticsReachTheirStandIns()
	{
		DaoYouDaoAdsAndroid ads = DaoYouDaoAdsAndroid.Instance;
		DaoYouDaoPushAndroid push = DaoYouDaoPushAndroid.Instance;
		ads.Init();
		ads.PreloadChaPingAd();
		ads.ShowChaPingAd(true);
		ads.ShowWaiTanAd();
		ads.ShowFuChuangAd();
		ads.ShowTuiTanAd();
		ads.SetFuChuangWaitanSettings(true, false);
		push.Init();
		push.RequestPush();
		push.SetZhuoMianFuChuangActive(true);
		UmengStatisticalAnalysisAndroid.Instance.Init();

		// && binds tighter than ||, so the filter keeps lines that start with DaoYouDao or Umeng
		// and also contain a dot. That skips any other line that starts the same way. Booleans
		// appear as True and False, as bool.ToString gives them.
		Assert.Equal(new[] {
			"DaoYouDaoAds.init: DaoYouDaoAdsAndroid", "DaoYouDaoAds.preloadChaPingAd", "DaoYouDaoAds.showChaPingAd: True",
			"DaoYouDaoAds.showWaiTanAd", "DaoYouDaoAds.showFuChuangAd", "DaoYouDaoAds.showTuiTanAd",
			"DaoYouDaoAds.setFuChuangWaitanSettings: True, False", "DaoYouDaoPush.init: DaoYouDaoPushAndroid",
			"DaoYouDaoPush.requestPush", "DaoYouDaoPush.setZhuoMianFuChuangActive: True",
			"UmengStatisticalAnalysis.init: UmengStatisticalAnalysisAndroid" },
			Host.Logs.FindAll(line => line.StartsWith("DaoYouDao") && line.Contains('.') || line.StartsWith("Umeng") && line.Contains('.')));
	}

	[Fact]
	public void CallsBeforeInitLogAndDoNotThrow()
	{
		DaoYouDaoAdsAndroid.Instance.ShowWaiTanAd();
		DaoYouDaoAdsAndroid.Instance.SetFuChuangWaitanSettings(true, true);
		DaoYouDaoPushAndroid.Instance.RequestPush();
		OctopusCoreAndroid.Instance.SetDebugMode(true);

		// None of the four calls is preceded by Init, and each leaves exactly one
		// NullReferenceException line, so four calls give a count of 4.
		Assert.Equal(4, Host.Logs.FindAll(line => line.StartsWith("NullReferenceException")).Count);
	}

	[Fact]
	public void OrderWithoutAPaycodeThrows()
	{
		MMarketAndroid billing = MMarketAndroid.Instance;
		billing.Init();
		// Both the empty string and null count as a missing paycode.
		Assert.Throws<ArgumentException>(() => billing.Order(""));
		Assert.Throws<ArgumentException>(() => billing.Order(null));
		// No order line is logged, so the paycode check happens before the call is handed on to
		// billing.
		Assert.DoesNotContain(Host.Logs, line => line.StartsWith("MMBilling.order"));
	}

	[Fact]
	public void ZhiYouHuiOnlyLogs()
	{
		ZhiYouHuiIOS ios = ZhiYouHuiIOS.Instance;
		ios.Init("app");
		ios.PreloadMIX("place");
		ios.ShowMIX("place");
		ios.DimissMIX();
		// The comparison is against the whole log of a fresh host, so each iOS call writes exactly
		// one line and nothing else is logged.
		Assert.Equal(new[] { "ZhiYouHuiIOS:Init", "ZhiYouHuiIOS:PreloadMIX", "ZhiYouHuiIOS:ShowMIX", "ZhiYouHuiIOS:DimissMIX" }, Host.Logs);
	}
}
