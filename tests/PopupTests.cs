/*
 * Opens and closes the about, message and exit popups through ShopChargeManager and Host input,
 * and checks their text, scale and active state after the close time. It also checks
 * PopupManager's caching: GetPopup(true) hands back one shared instance under the UI Root until a
 * level load destroys it, while GetPopup(false) makes a new one.
 */
using IapExtension;
using UnityEngine;
using Xunit;

public class PopupTests : HostTest
{
	[Fact]
	public void AboutAndMessagePopupsShowTheirTextAndClose()
	{
		ShopChargeManager shop = ShopChargeManager.Instance;
		shop.SetAboutText("About this game");
		shop.About();
		Host.Run(0.5f);
		MessagePopup popup = Object.FindObjectOfType<MessagePopup>();
		Assert.Equal("About this game", popup.messageLabel.text);
		// Half a second after opening, the popup is expected at a scale of 0.9, compared to three
		// decimal places.
		Assert.Equal(0.9f, popup.transform.localScale.x, 3);

		Host.Click(popup.closeButton.gameObject);
		Host.Run(0.5f);
		Assert.False(popup.gameObject.activeSelf);
		// After the close the popup is inactive and its scale is back at one.
		Assert.Equal(Vector3.one, popup.transform.localScale);

		shop.ShowMessagePopup("hello");
		// ShowMessagePopup reuses the same popup object that About opened.
		Assert.True(popup.gameObject.activeSelf);
		Assert.Equal("hello", popup.messageLabel.text);
		popup.Configure("big", 40, new Color(1f, 0f, 0f, 1f));
		Assert.Equal(40, popup.messageLabel.fontSize);
		Assert.Equal(new Color(1f, 0f, 0f, 1f), popup.messageLabel.color);
		shop.HideMessagePopup();
		Host.Run(0.5f);
		Assert.False(popup.gameObject.activeSelf);
	}

	[Fact]
	public void EscapeOpensTheExitPopupWhoseNoHidesItAndYesQuits()
	{
		ShopChargeManager shop = ShopChargeManager.Instance;
		// Releasing Escape is what opens the exit popup.
		Host.ReleaseKey(KeyCode.Escape);
		Host.Run(0.5f);
		ExitPopup popup = Object.FindObjectOfType<ExitPopup>();
		Assert.NotNull(popup);

		Host.Click(popup.noButton.gameObject);
		Host.Run(0.5f);
		Assert.False(popup.gameObject.activeSelf);

		new GameObject("Exit").AddComponent<ExitButton>().OnExitClick();
		Host.Run(0.5f);
		Assert.True(popup.gameObject.activeSelf);
		shop.HideExitPopup();
		Host.Run(0.5f);
		Assert.False(popup.gameObject.activeSelf);

		// ExitGame only shows the exit popup; the host quits only once yes is clicked.
		shop.ExitGame();
		Host.Run(0.5f);
		Assert.False(Host.HasQuit);
		Host.Click(popup.yesButton.gameObject);
		Assert.True(Host.HasQuit);
	}

	[Fact]
	public void GetPopupReusesTheLoadedPopupUntilItIsDestroyed()
	{
		GameObject root = new GameObject("UI Root");
		root.AddComponent<UIRoot>();
		PopupManager popups = PopupManager.Instance;

		MessagePopup first = popups.GetPopup<MessagePopup>(true);
		// Asking again with true gives back the same instance, parented under the UI Root and left
		// inactive.
		Assert.Same(first, popups.GetPopup<MessagePopup>(true));
		Assert.Same(root.transform, first.transform.parent);
		Assert.False(first.gameObject.activeSelf);
		// false bypasses the cache and makes a separate instance.
		Assert.NotSame(first, popups.GetPopup<MessagePopup>(false));

		// Loading another level and running a frame destroys the cached popup. The next
		// GetPopup(true) then loads a fresh one instead of returning the dead reference.
		Application.LoadLevel(2);
		Host.Frame();
		Assert.True(first == null);
		MessagePopup next = popups.GetPopup<MessagePopup>(true);
		Assert.NotNull(next);
		Assert.NotSame(first, next);
	}
}
