/*
 * Exit confirmation popup: yes calls TrueExitGame on the shop charge manager, and no runs the
 * animated Hide.
 */
using UnityEngine;
using IapExtension;

namespace IapExtension
{
	public class ExitPopup : PopupBase {

		public UIButton yesButton;
		public UIButton noButton;

		public void OnYesButtonClick()
		{
			ShopChargeManager.Instance.TrueExitGame ();
		}

		public void OnNoButtonClick()
		{
			Hide ();
		}

	}
}
