/*
 * Boots the game with OctopusBootStrap before each test, so the billing object exists. Each test
 * then drives the shop popup and imitates billing answers by sending messages to that object. It
 * checks the cells per product, how paid and unpaid answers redeem, once-only products, and theme
 * expiry dates. It also checks which rows of a custom IAP CSV are kept.
 */
using System;
using System.Linq;
using IapExtension;
using Octopus.BootStrap;
using UnityEngine;
using Xunit;

public class ShopTests : HostTest
{
	/// <summary>
	/// Booting creates the MMarketAndroid object that PaidAnswer looks up by name.
	/// </summary>
	public ShopTests()
	{
		new GameObject("BootStrap").AddComponent<OctopusBootStrap>();
		Host.Frame();
	}

	static ShopChargePopupCell[] Cells()
	{
		return UnityEngine.Object.FindObjectsOfType<ShopChargePopupCell>();
	}

	/// <summary>
	/// Imitates a successful billing answer by sending "true;" and the paycode to the billing
	/// object's OnBillingFinish.
	/// </summary>
	static void PaidAnswer(string paycode)
	{
		GameObject.Find("MMarketAndroid").SendMessage("OnBillingFinish", "true;" + paycode);
	}

	[Fact]
	public void TheShopShowsACellPerProductEachTimeItOpens()
	{
		ShopChargeManager shop = ShopChargeManager.Instance;
		shop.ShowShopChargePopup();
		Host.Run(0.5f);

		ShopChargePopupCell[] cells = Cells();
		Assert.Equal(new[] { "10个宝石", "60颗钻石", "120个钻石", "300颗宝石", "主题森林", "主题海洋" }, cells.Select(c => c.nameLabel.text));
		Assert.Equal("￥0.10", cells[0].costLabel.text);
		Assert.Equal("gem1", cells[0].iconTexture.mainTexture.name);
		// Only the first product is marked once-only, and a theme cell shows no time left until
		// the theme is bought.
		Assert.True(cells[0].onlyOnceLabel.gameObject.activeSelf);
		Assert.False(cells[0].soldOutLabel.gameObject.activeSelf);
		Assert.False(cells[1].onlyOnceLabel.gameObject.activeSelf);
		Assert.False(cells[4].timeLeftLabel.gameObject.activeSelf);

		// Hiding destroys the cells, so the array taken before the hide now holds objects equal to
		// null.
		shop.HideShopChargePopup();
		Host.Run(0.5f);
		Assert.Empty(Cells());
		Assert.True(cells[0] == null);

		// Reopening builds all six cells anew.
		shop.ShowShopChargePopup();
		Host.Run(0.5f);
		Assert.Equal(6, Cells().Length);
		Assert.Equal("10个宝石", Cells()[0].nameLabel.text);
	}

	[Fact]
	public void AClickOrdersThroughBillingAndOnlyAPaidAnswerRedeems()
	{
		ShopChargeManager shop = ShopChargeManager.Instance;
		int bought = 0;
		shop.OnProductBoughtEvent += () => bought++;
		shop.ShowShopChargePopup();
		Host.Run(0.5f);

		Host.Click(Cells()[0].gameObject);
		Assert.Contains("MMBilling.order: 30000000000001", Host.Logs);
		Assert.Contains("MMarketAndroid:OnBillingFinish: false;30000000000001", Host.Logs);
		Assert.Equal(100, shop.GetGem());
		Assert.Equal(0, bought);

		PaidAnswer("30000000000001");
		Assert.Equal(110, shop.GetGem());
		Assert.Equal(1, bought);
		ShopChargePopupCell once = Cells()[0];
		// After the paid answer the once-only cell shows sold out, hides its once-only label and
		// disables its button.
		Assert.True(once.soldOutLabel.gameObject.activeSelf);
		Assert.False(once.onlyOnceLabel.gameObject.activeSelf);
		Assert.False(once.cellButton.enabled);
		Host.Click(once.gameObject);
		// Clicking the sold-out cell orders nothing more; the log still holds just the one order.
		Assert.Single(Host.Logs, line => line.StartsWith("MMBilling.order"));

		PaidAnswer("30000000000002");
		PaidAnswer("30000000000002");
		// The second product can be bought twice: 110 + 2 × 60 = 230, and its button stays
		// enabled.
		Assert.Equal(230, shop.GetGem());
		Assert.True(Cells()[1].cellButton.enabled);
	}

	[Fact]
	public void APaidThemeIsSetAndProlongedAndItsCellShowsTheDaysLeft()
	{
		ShopChargeManager shop = ShopChargeManager.Instance;
		shop.ShowShopChargePopup();
		Host.Run(0.5f);

		PaidAnswer("30000000000005");
		Assert.Equal("theme1", shop.GetThemeName());
		// Buying the theme sets it as current and its expiry to ThemeProlongDays from now,
		// compared to two decimal places. Gems stay at 100.
		Assert.Equal(shop.ThemeProlongDays, (shop.GetExpireDateForTheme("theme1") - DateTime.Now).TotalDays, 2);
		Assert.True(Cells()[4].timeLeftLabel.gameObject.activeSelf);
		Assert.Equal("剩余30天", Cells()[4].timeLeftLabel.text);
		Assert.Equal(100, shop.GetGem());
	}

	[Fact]
	public void AnUnknownPaycodeIsLoggedAndChangesNothing()
	{
		ShopChargeManager shop = ShopChargeManager.Instance;

		PaidAnswer("404");
		// An unknown paycode is logged as an error and leaves gems and theme unchanged.
		Assert.Contains("Error: ShopChargeManager: Unable to find ShopChargeData with matching paycode: 404", Host.Logs);
		Assert.Equal(100, shop.GetGem());
		Assert.Null(shop.GetThemeName());
	}

	[Fact]
	public void IapDataDropsBadRowsAndIsSortedByIndexWithIcons()
	{
		// The custom CSV replaces the shipped one. Rows 0, 7, 8 and 9 are dropped: index 0 is
		// below 1, and 8's gem amount cannot be read. The test expects two Empty ProductName
		// lines. The rest are sorted by index.
		WriteResource("IapExtension/IapData.csv", "序号,计费代码,计费点名称,资费（元）\n"
			+ "3,P3,30个宝石,3\n0,P0,10个宝石,1\n1,P1,主题A,2\n7,P7, ,1\n8,P8,abc个宝石,1\n9,P9,礼包,1\n"
			+ "5,P5,50颗宝石,5\n2,P2,10颗钻石,1\n4,P4,40个钻石,4\n");
		ShopChargeManager shop = ShopChargeManager.Instance;
		shop.ShowShopChargePopup();
		Host.Run(0.5f);

		ShopChargePopupCell[] cells = Cells();
		Assert.Equal(new[] { "主题A", "10颗钻石", "30个宝石", "40个钻石", "50颗宝石" }, cells.Select(c => c.nameLabel.text));
		Assert.Equal(new[] { "theme1", "gem1", "gem3", "gem4", "gem6" }, cells.Select(c => c.iconTexture.mainTexture.name));
		Assert.Contains("ProcessShopChargeData: Invalid Index: 0, must >= 1.", Host.Logs);
		Assert.Contains("ProcessShopChargeData: Invalid gem amount.", Host.Logs);
		Assert.Equal(2, Host.Logs.Count(line => line == "ProcessShopChargeData: Empty ProductName."));

		PaidAnswer("P4");
		// P4 is a 40-gem row, so 100 + 40 = 140.
		Assert.Equal(140, shop.GetGem());
	}

	[Fact]
	public void ThemesAreNamedAndProlongedFromTheirExpireDate()
	{
		ShopChargeManager shop = ShopChargeManager.Instance;
		string changed = null;
		shop.OnThemeChangedEvent += name => changed = name;

		shop.SetThemeName("theme2");
		Assert.Equal("theme2", shop.GetThemeName());
		Assert.Equal("theme2", changed);

		DateTime later = DateTime.Now.AddDays(3);
		shop.SetThemeExpireDate("theme1", later);
		// Setting an expiry date also raises the theme changed event with that theme's name.
		Assert.Equal("theme1", changed);
		shop.ProlongThemeExpireDate("theme1");
		// A date still in the future is prolonged from that date: 3 + ThemeProlongDays days from
		// now.
		Assert.Equal(3 + shop.ThemeProlongDays, (shop.GetExpireDateForTheme("theme1") - DateTime.Now).TotalDays, 2);

		shop.SetThemeExpireDate("theme2", DateTime.Now.AddDays(-5));
		// An expired date is prolonged from now, not from five days ago, so the result is
		// ThemeProlongDays ahead.
		shop.ProlongThemeExpireDate("theme2");
		Assert.Equal(shop.ThemeProlongDays, (shop.GetExpireDateForTheme("theme2") - DateTime.Now).TotalDays, 2);
	}
}
