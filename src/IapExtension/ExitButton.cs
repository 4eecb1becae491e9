/*
 * Forwards an exit click to the shop charge manager singleton's ExitGame.
 */
using UnityEngine;
using IapExtension;

namespace IapExtension
{
	public class ExitButton : MonoBehaviour
	{
		public void OnExitClick()
		{
			ShopChargeManager.Instance.ExitGame ();
		}
	}
}
