#nullable enable

namespace Game
{
	public struct HitbackResult
	{
		public string FigureParamId;
		public HitbackLevel HitbackLevel;
		public bool NeedGuardCrushReaction;

		/// <summary>
		/// HitbackLevel.NoneHitbackLevel means no knockback; the info lookup is only meaningful when valid.
		/// </summary>
		public bool IsValid => HitbackLevel != HitbackLevel.NoneHitbackLevel;
		public Master.FigureHitbackInfo HitbackInfo => G.FindFigureHitbackInfoByIdAndHitbackLevel(FigureParamId, HitbackLevel);
	}
}
