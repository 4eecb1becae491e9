/*
 * Tests the gem bookkeeping of ShopChargeManager on a fresh host, which starts at 100 gems. It
 * covers the encrypted storage of gems, the per-round charge and the score bonus. It also covers
 * the hourly free reward, EncryptedData round trips, and the formatting of money and time spans.
 * Time-based checks advance Host.Run and rewrite the stored reward timestamp to move the hourly
 * clock.
 */
using System;
using System.Collections.Generic;
using IapExtension;
using UnityEngine;
using Xunit;

public class GemTests : HostTest
{
	[Fact]
	public void GemsStartFromTheConfigAndAreStoredEncrypted()
	{
		ShopChargeManager shop = ShopChargeManager.Instance;
		List<(int, int)> changes = new List<(int, int)>();
		shop.OnGemChangedEvent += (val, inc) => changes.Add((val, inc));

		Assert.Equal(100, shop.GetGem());
		shop.SetGem(40);
		Assert.Equal(47, shop.AddGem(7));

		// Gems are stored under IAP_EXT_GEM as an EncryptedData string, never as the plain number.
		// Passing false to the constructor reads an already encrypted value back.
		string stored = PlayerPrefs.GetString("IAP_EXT_GEM");
		Assert.NotEqual("47", stored);
		Assert.Equal(47, new EncryptedData<int>(stored, false).Value);
		// The event passes the new total and the increase: SetGem reports 0 as the increase and
		// AddGem reports 7. The first GetGem raised no event.
		Assert.Equal(new[] { (40, 0), (47, 7) }, changes);
	}

	[Fact]
	public void PlayOnceTakesGemsPerRoundOrNotifiesWhenShort()
	{
		ShopChargeManager shop = ShopChargeManager.Instance;
		int insufficient = 0;
		shop.OnInsufficientGemEvent += () => insufficient++;

		Assert.True(shop.PlayOnce());
		Assert.Equal(100 - shop.GemsPerRound, shop.GetGem());

		shop.SetGem(shop.GemsPerRound - 1);
		// Too few gems refuses the round, leaves the balance as it was, fires the insufficient
		// event once and shows a MessagePopup.
		Assert.False(shop.PlayOnce());
		Assert.Equal(shop.GemsPerRound - 1, shop.GetGem());
		Assert.Equal(1, insufficient);
		MessagePopup message = UnityEngine.Object.FindObjectOfType<MessagePopup>();
		Assert.StartsWith("宝石不足请充值", message.messageLabel.text);
		// The popup also shows the countdown to the next reward, just under an hour on a fresh
		// host.
		Assert.Contains("距离下次奖励还有:\n\n59分5", message.messageLabel.text);
	}

	[Fact]
	public void UpdateScoreGivesTheBonusWhenTheNextScoreReachesAMultiple()
	{
		ShopChargeManager shop = ShopChargeManager.Instance;

		// The bonus comes when the score after this one reaches a multiple. With ScoresForBonus of
		// 10, for example, 8 gives nothing and 9 gives GemsPerBonus.
		shop.UpdateScore(shop.ScoresForBonus - 2);
		Assert.Equal(100, shop.GetGem());
		shop.UpdateScore(shop.ScoresForBonus - 1);
		Assert.Equal(100 + shop.GemsPerBonus, shop.GetGem());
	}

	[Fact]
	public void TheFreeRewardIsGivenOnceAnHourAndCheckedEveryTenSeconds()
	{
		ShopChargeManager shop = ShopChargeManager.Instance;
		// On a fresh host the first 10 s pass without a reward.
		Host.Run(10f);
		Assert.Equal(100, shop.GetGem());

		// A stored timestamp 61 minutes old makes the reward due.
		PlayerPrefs.SetString("IAP_EXT_REWARD_TIEMSTAMP", new EncryptedData<DateTime>(DateTime.Now.AddMinutes(-61)).EncryptedValue);
		// Together with the earlier 10 s, the next check falls at 20 s. So 19.5 s still gives
		// nothing and 20 s adds 50 gems. Another 10 s gives nothing because the reward is then an
		// hour away again.
		Host.Run(9.5f);
		Assert.Equal(100, shop.GetGem());
		Host.Run(0.5f);
		Assert.Equal(150, shop.GetGem());
		Host.Run(10f);
		Assert.Equal(150, shop.GetGem());
	}

	[Fact]
	public void EncryptedDataRoundTripsAndLogsAValueOfTheWrongType()
	{
		Assert.Equal(-12, new EncryptedData<int>(new EncryptedData<int>(-12).EncryptedValue, false).Value);
		Assert.Equal("主题海洋", new EncryptedData<string>(new EncryptedData<string>("主题海洋").EncryptedValue, false).Value);
		DateTime time = new DateTime(2026, 12, 18, 13, 0, 44);
		Assert.Equal(time, new EncryptedData<DateTime>(new EncryptedData<DateTime>(time).EncryptedValue, false).Value);
		// A default EncryptedData<string> has no encrypted value at all.
		Assert.Null(new EncryptedData<string>().EncryptedValue);

		// Reading a string's encrypted form as an int gives 0 and logs a FormatException instead
		// of throwing.
		Assert.Equal(0, new EncryptedData<int>(new EncryptedData<string>("abc").EncryptedValue, false).Value);
		Assert.Contains(Host.Logs, line => line.StartsWith("FormatException"));
	}

	[Fact]
	public void TextFormatting()
	{
		Assert.Equal("￥0.10", ShopChargeManager.GetRmbString(0.1f));
		Assert.Equal("￥20.00", ShopChargeManager.GetRmbString(20f));
		Assert.Equal("5秒", ShopChargeManager.GetTimeSpanString(TimeSpan.FromSeconds(5)));
		// Zero units between the largest shown unit and the seconds are kept, as in 1小时0分3秒. A
		// span under a minute shows seconds only.
		Assert.Equal("1小时0分3秒", ShopChargeManager.GetTimeSpanString(new TimeSpan(1, 0, 3)));
		Assert.Equal("2天0小时4分0秒", ShopChargeManager.GetTimeSpanString(new TimeSpan(2, 0, 4, 0)));
	}
}
