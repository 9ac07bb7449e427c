/*
 * Collects combat-action keys from AddCombatAction changes into Value. Reset snapshots Value into
 * beforeValue_ and then clears it, so ChangedFromBefore compares the current round with the
 * previous one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Master;

namespace Game
{
	public class ExtraCombatActionChangeParam : BaseChangeParam<List<string>>
	{
		HashSet<string> beforeValue_ = new HashSet<string>(50);
		public ExtraCombatActionChangeParam()
		{
			Value = new List<string>();
		}

		public bool ChangedFromBefore
		{
			get
			{
				// Order is ignored: before {a, b} against Value [b, a] counts as unchanged, while
				// Value [a] differs by count.
				if (beforeValue_.Count != Value.Count) return true;

				for(int i = 0; i < Value.Count; i++)
				{
					if(!beforeValue_.Contains(Value[i]))
					{
						return true;
					}
				}

				return false;
			}
		}

		public override string ToDisplayText()
		{
			return "";
		}

		protected override bool match(ChangeParamType type)
		{
			return type == ChangeParamType.AddCombatAction;
		}

		public override void Reset()
		{
			beforeValue_.Clear();
			beforeValue_.AddRange(Value);
			Value.Clear();
		}

		protected override void update(ChangeParam param, int count)
		{
			switch (param.Type)
			{
				case ChangeParamType.AddCombatAction:
					Value.Add(param.Key);
					break;
			}
		}
	}
}
