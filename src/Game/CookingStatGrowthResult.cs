/*
 * Plain holder for stats before and after cooking, and for their change.
 */
namespace Game
{
	/// <summary>
	/// 料理によるステータスと能力値の変化用
	/// </summary>
	public class CookingStatGrowthResult
	{
		public StatsData BeforeStatsData;
		public StatsData AfterStatsData;
		public StatsData ChangeStatsData;
	}
}
