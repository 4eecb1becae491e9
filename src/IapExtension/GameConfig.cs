/*
 * Settable reward and ThemeProlongDays settings with no logic or defaults, so every value starts
 * at zero until assigned.
 */
using UnityEngine;
using IapExtension;

namespace IapExtension
{
	public sealed class GameConfig {
		// 登陆奖励金币数
		public int StartingGem { get; set; }
		
		// 每回合奖励金币数
		public int GemsPerRound { get; set; }

		// 获得分数奖励的分数条件
		public int ScoresForBonus { get; set; }

		// 获得分数奖励的金币数
		public int GemsPerBonus { get; set; }

		public int ThemeProlongDays { get; set; }
	}
}
