/*
 * Holds a character's combat-action sources and resolves input keys to combat actions. Weapon,
 * extra and overwrite contexts are stored separately, and each setter only marks the cache dirty.
 * The next query rebuilds a node list from master data and sorts it by priority. Lookups filter
 * that cache by action key and input, and TryGetActionSkill picks a concrete skill from a node
 * through a caller-supplied condition check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Master;

namespace Game
{
	public class CombatActionData : IReadOnlyCombatActionData
	{
		public const string WEAPON_SKILL_ACTION_KEY = "WeaponSkillAction";
		public const string COMMON_SKILL_ACTION_KEY = "CommonSkillAction"; 

		List<ICombatActionContext> baseActionContexts_ = new List<ICombatActionContext>();

		List<ICombatActionContext> extraActionContexts_ = new List<ICombatActionContext>();
		ICombatActionContext overwriteContexts_;

		/// <summary>
		/// While an overwrite context is set, weapon and extra contexts are ignored entirely;
		/// otherwise extra contexts are added before base ones.
		/// </summary>
		List<CombatActionNode> currentCombatActionNodes()
		{
			if(requireUpdateCache_)
			{
				combatActionNodeCache_.Clear();
				if(overwriteContexts_ == null)
				{
					createCombatActionNode(extraActionContexts_);
					createCombatActionNode(baseActionContexts_);
				}
				else
				{
					createCombatActionNode(overwriteContexts_);
				}

				// Sorts by descending Priority, so the first match in a lookup is the
				// highest-priority node. List.Sort is not stable, so equal priorities need not
				// keep their insertion order.
				combatActionNodeCache_.Sort((a, b) => b.CombatAction.Priority - a.CombatAction.Priority);
				requireUpdateCache_ = false;
			}
			return combatActionNodeCache_;
		}

		public CombatActionNode GetCombatAction(string actionKey)
		{
			var matchedNodes = currentCombatActionNodes().Where(node => node.ActionKey == actionKey);
			// Falls back to the shared noneNode_ rather than null when nothing matches the key.
			return matchedNodes.Count() > 0 ? matchedNodes.First() : noneNode_;
		}

		public bool TryGetCombatActions(string actionKey, ActionInputType input, out IEnumerable<CombatActionNode> combatActions)
		{
			// The out sequence is a deferred query over the cache list, so it is evaluated again
			// on each enumeration.
			combatActions = currentCombatActionNodes().Where(node => node.ActionKey == actionKey && node.CombatAction.Input == input);
			return combatActions.Count() > 0;
		}
		
		/// <summary>
		/// 装備変更等でセットする武器固有のコンテキスト
		/// </summary>
		public void SetWeaponContext(int itmeTemplateId)
		{
			baseActionContexts_.Clear();
			var itemTemplate = G.FindItemById(itmeTemplateId);
			foreach(var actionId in itemTemplate.EquipmentParam.CombatActionIds)
			{
				baseActionContexts_.Add(new EquipmentCombatActionContext(itmeTemplateId, actionId));
			}

			requireUpdateCache_ = true;
		}

		/// <summary>
		/// 必殺技やその他特殊な技に切り替わる際にセットする追加のコンテキスト
		/// </summary>
		public void SetExtraContext(List<ICombatActionContext> list)
		{
			extraActionContexts_.Clear();
			if(list.Count > 0)
			{
				extraActionContexts_.AddRange(list);
			}

			requireUpdateCache_ = true;
		}

		public void SetOverwriteContext(ICombatActionContext context)
		{
			overwriteContexts_ = context;
			requireUpdateCache_ = true;
		}

		public void ClearOverwriteCombatAction()
		{
			overwriteContexts_ = null;
			requireUpdateCache_ = true;
		}
		
		void createCombatActionNode(List<ICombatActionContext> contexts)
		{
			foreach(var context in contexts)
			{
				createCombatActionNode(context);
			}
		}

		void createCombatActionNode(ICombatActionContext context)
		{
			foreach(var combatAction in G.FindCombatActionById(context.CombatActionId))
			{
				combatActionNodeCache_.Add(new CombatActionNode(context, combatAction));
			}
		}

		bool requireUpdateCache_ = true;

		List<CombatActionNode> combatActionNodeCache_ = new List<CombatActionNode>();

		/// <summary>
		/// Built once per type from the "None" combat action and a context whose combat-action id
		/// is empty.
		/// </summary>
		static CombatActionNode noneNode_ = new CombatActionNode(new NoneCombatActionContext(), G.FindCombatActionById("None")[0]);

		public bool TryGetActionSkill(CombatActionNode node, int chainCount, Func<List<ActionCondCode>, bool> condFunc, out ActionSkillTemplate actionSkill)
		{
			// When the method returns false, actionSkill may still hold the last skill it tested.
			actionSkill = null;

			// Common actions are tried first, in order, and the first skill whose conditions pass
			// wins.
			if(CSharpExtensions.Valid(node.CombatAction.CommonAction))
			{
				foreach(var actionSkillId in node.CombatAction.CommonAction)
				{
					actionSkill = G.FindActionSkillById(actionSkillId);
					if(condFunc.Invoke(actionSkill.GetActionCond()))
					{
						return true;
					}
				}
			}

			if(node.CombatAction.ChainActionCount == 0)
			{
				return false;
			}

			// Chain groups cycle: with ChainActionCount 3, chainCount 5 selects group 2. Empty ids
			// are skipped, and a "None" id ends the search with false.
			var chainIndex = chainCount % node.CombatAction.ChainActionCount;
			var chainGroupActions = node.CombatAction.GetActions(chainIndex);
			if(CSharpExtensions.Valid(chainGroupActions))
			{
				foreach(var actionSkillId in chainGroupActions)
				{
					if(string.IsNullOrEmpty(actionSkillId)) continue;
					
					if(actionSkillId == "None")
					{
						return false;
					}

					actionSkill = G.FindActionSkillById(actionSkillId);
					if(condFunc.Invoke(actionSkill.GetActionCond()))
					{
						return true;
					}
				}
			}

			return false;
		}
	}
}
