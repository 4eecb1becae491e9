/*
 * Product kinds; None comes first, so it is the enum's zero default.
 */
namespace IapExtension
{
	public enum ProductType
	{
		None,
		Gem,
		Theme
	}
}
