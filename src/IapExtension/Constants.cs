/*
 * Constant lookup strings for the extension's game config, IAP data and product icon folder.
 */
namespace IapExtension
{
	public static class Constants
	{
		// Resources paths
		public const string PATH_GAMECONFIG = "IapExtension/GameConfig";
		public const string PATH_IAPDATA = "IapExtension/IapData";
		public const string PATH_PRODUCT_ICON = "IapExtension/Icons/";
	}
}
