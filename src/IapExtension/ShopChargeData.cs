/*
 * Plain data object for one shop entry. Only IsRepeated gets a default, true, and the other
 * properties keep their type defaults until set.
 */
using System;

namespace IapExtension
{
	// shop的每个条目实际数据，通过json传送
	public class ShopChargeData
	{
		public ShopChargeData()
		{
			IsRepeated = true;
		}

		// 在listJsonArray的下标
		public int Index { get; set; }

		// 用于收费业务的code，收费过后才会有
		public String PayCode { get; set; }
		
		// 道具信息
		public String ProductName { get; set; }
		
		public float ProductCost { get; set; }
		
		// 用于区别道具是否是可重复购买或是的，默认是true
		public bool IsRepeated { get; set; }

		// 对Product类型进行区分
		// 本地、远端、动态
		public ProductType ProductType { get; set; }

		// 显示道具图标
		public String ProductIcon{ get; set; }

		// 打点统计
		public String Tag{ get; set; }

		// 用于统计当前用户打开商店--点击购项的用户数
		public int BuyCount { get; set; }
	}
}
