/*
 * Adds an OctopusBootStrap component and runs one frame, then checks that the frame loads level
 * "1", destroys the boot object and logs the init of the core and billing bridges. It also checks
 * that billing is set up before the line that announces the entry scene.
 */
using Octopus.Android;
using Octopus.BootStrap;
using UnityEngine;
using Xunit;

public class BootTests : HostTest
{
	[Fact]
	public void BootInitialisesCoreAndBillingThenLoadsTheEntryLevel()
	{
		GameObject boot = new GameObject("BootStrap");
		boot.AddComponent<OctopusBootStrap>();

		Host.Frame();

		Assert.Equal("1", Host.LoadedLevel);
		Assert.True(boot == null);
		Assert.Contains("OctopusActivity.init: OctopusCoreAndroid", Host.Logs);
		Assert.Contains("MMBilling.init: MMarketAndroid", Host.Logs);
		Assert.Contains("MMBilling.initMMBilling", Host.Logs);
		Assert.True(Host.Logs.IndexOf("MMBilling.initMMBilling") < Host.Logs.IndexOf("Boot complete. Entering entry scene."));
		Assert.NotNull(GameObject.Find("OctopusCoreAndroid").GetComponent<OctopusCoreAndroid>());
	}
}
