/*
 * Identifies one reserved action. Each constructor call stamps a fresh GUID string, which IsValid
 * and IsSame use as the identity. The skill template and its walking attribute are looked up from
 * the stored skill id on each access.
 */
#nullable enable

using Master;
using System;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// アクションのために必要な情報を保持した構造体
	/// </summary>
	public struct ActionContext
	{
		/// <summary>
		/// The default value has a null GUID, so IsValid is false, yet two such values still
		/// compare equal through IsSame.
		/// </summary>
		public static ActionContext None => new();
		readonly string guid;
		readonly string actionSkillId;
		public readonly ActionReserveOption Option { get; }

		public ActionContext(string actionSkillId, ActionReserveOption opt, int chainCount)
		{
			guid = System.Guid.NewGuid().ToString();
			this.actionSkillId = actionSkillId;
			Option = opt;
			ChainCount = chainCount;
		}
		public readonly string Guid => guid;
		public readonly string ActionSkillId => actionSkillId;

		public ActionSkillTemplate ActionSkill => G.FindActionSkillById(ActionSkillId);
		public bool IsWalkingAction
		{
			get
			{
				if (IsValid)
				{
					return ActionSkill.ContainsSkillAttribute(SkillAttributeType.WalkingOnlyForAction);
				}

				return false;
			}
		}

		public bool IsValid => !string.IsNullOrEmpty(Guid);
		public bool IsChain => ChainCount > 0;

		public int ChainCount;

		public bool IsSame(ActionContext context) => context.Guid == Guid;
	}
}
