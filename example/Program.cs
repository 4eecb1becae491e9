// The start: it does Unity's part. It makes the boot scene, runs frames until the entry level has loaded, uses the
// IAP extension as a game does, then quits through the exit popup.
using System;
using IapExtension;
using Octopus.BootStrap;
using UnityEngine;

public static class Program
{
	public static int Main()
	{
		Host.Reset();
		new GameObject("BootStrap").AddComponent<OctopusBootStrap>();
		while (Host.LoadedLevel != OctopusBootStrap.SCENE_ENTRY.ToString())
		{
			Host.Frame();
		}
		// The entry scene's UI root, which the popups are put under.
		new GameObject("UI Root").AddComponent<UIRoot>();

		ShopChargeManager shop = ShopChargeManager.Instance;
		Console.WriteLine("Gems: " + shop.GetGem());
		Console.WriteLine("Round played: " + shop.PlayOnce() + ", gems: " + shop.GetGem());

		shop.ShowShopChargePopup();
		Host.Run(0.5f);
		ShopChargePopupCell[] cells = UnityEngine.Object.FindObjectsOfType<ShopChargePopupCell>();
		foreach (ShopChargePopupCell cell in cells)
		{
			Console.WriteLine("Cell: " + cell.nameLabel.text + " " + cell.costLabel.text + " icon " + cell.iconTexture.mainTexture.name
				+ (cell.onlyOnceLabel.gameObject.activeSelf ? " " + cell.onlyOnceLabel.text : "")
				+ (cell.soldOutLabel.gameObject.activeSelf ? " " + cell.soldOutLabel.text : "")
				+ (cell.timeLeftLabel.gameObject.activeSelf ? " " + cell.timeLeftLabel.text : ""));
		}
		Host.Click(cells[0].gameObject);
		Console.WriteLine("Gems after the unpaid order: " + shop.GetGem());
		shop.HideShopChargePopup();
		Host.Run(0.5f);

		Host.ReleaseKey(KeyCode.Escape);
		Host.Run(0.5f);
		Host.Click(UnityEngine.Object.FindObjectOfType<ExitPopup>().yesButton.gameObject);
		Console.WriteLine("Quit: " + Host.HasQuit);
		return Host.HasQuit ? 0 : 1;
	}
}
