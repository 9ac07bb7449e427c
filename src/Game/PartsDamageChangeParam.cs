/*
 * Accumulates per-part damage rate multipliers from HurtDamageRateByParts changes until Reset
 * clears them.
 */
using System.Collections.Generic;
using Master;

namespace Game
{
	public class PartsDamageChangeParam : BaseChangeParam<Dictionary<string, float>>
	{
		public PartsDamageChangeParam()
		{
			Value = new Dictionary<string, float>();
		}

		public override string ToDisplayText()
		{
			return "";
		}

		protected override bool match(ChangeParamType type)
		{
			return type == ChangeParamType.HurtDamageRateByParts;
		}

		public override void Reset()
		{
			Value.Clear();
		}

		protected override void update(ChangeParam param, int count)
		{
			switch (param.Type)
			{
				case ChangeParamType.HurtDamageRateByParts:
					if(Value.ContainsKey(param.Key))
					{
						// Each update multiplies in Rate raised to count: rate 0.8 with count 2
						// gives 0.64, and a later rate 0.5 with count 1 makes it 0.32.
						Value[param.Key] *= UnityEngine.Mathf.Pow(param.Rate, count);
					}
					else
					{
						Value[param.Key] = UnityEngine.Mathf.Pow(param.Rate, count);
					}
					break;
			}
		}
	}
}
