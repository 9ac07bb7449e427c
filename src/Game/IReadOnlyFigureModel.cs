/*
 * Declares the read-only view of one figure, covering player, monster, humanoid and map object
 * kinds. It exposes identity and party membership, template and derived totals, gauges and
 * statuses, action and interaction contexts, movement and position, targeting and scope searches,
 * and debug text lists. Many members return further read-only views (party, inventory, status
 * data, gauges, combat action data), so a caller can walk a figure's state through interfaces
 * alone.
 */
using System;
using System.Collections.Generic;
using Master;
using Command;

namespace Game
{
    public interface IReadOnlyFigureModel
    {
        int Hid { get; } // FigureRecordの実体辞書からアクセスする用のIndexを担当してます。
        int Id { get; } // 表示上msのidを返します。have-figureはPlayerIdを返します。Playerは内部的にHidを使うから
        int TemplateId { get; }
        /// <summary>
        /// Level and the three maxima are plain ints; current health, stamina and toughness are
        /// read from the gauges declared further down, not from these members.
        /// </summary>
        int Level { get; }
        int MaxHealth { get; }
        int MaxStamina { get; }
        int MaxLife { get; }
        IReadOnlyStatsData StatsData { get; }
        int Life { get; }
        IReadOnlyInventoryData Inventory { get; }
        /// <summary>
        /// Statuses and PointGauges are whole lists, while Status, HealthGauge, StaminaGauge,
        /// ToughnessGauge, PlanGauge, TargetGauge and GetStackGauge reach particular entries
        /// directly.
        /// </summary>
        List<IReadOnlyStatusData> Statuses { get; }
        List<IReadOnlyPointGauge> PointGauges { get; }
        IReadOnlyFigureRecord Record { get; }
        int PlayerId { get; }
        int PartyId { get; }
        FigureType FigureType { get; }
        FigureAttributeType Attribute { get; }
        FigureRegionType RegionType { get; }
        string MapEventKey { get; }
        int DropItemLottId { get; }
        int DropItemSetId { get; }
        bool IsActionRecoveryFrameOver { get; }
        bool IsActionFrameOver { get; }
        bool CanActionByNpc { get; }
        bool CanAction { get; }
        bool CanInteraction { get; }
        bool FoundInteraction { get; }
        InteractionContext InteractionContext { get; }
        /// <summary>
        /// Two stored action contexts, executed and next, sit beside GetCurrentActionContext, which
        /// is a method rather than a stored property.
        /// </summary>
        ActionContext ExecutedActionContext { get; }
        ActionContext NextActionContext { get; }
        ActionContext GetCurrentActionContext();

        /// <summary>
        /// Interaction availability is asked either by figure id, with 0 as the default, or by an
        /// interaction key such as the one GetInteractionKey gives for a figure id.
        /// </summary>
        string GetInteractionKey(int figureId);
        bool IsMatchingInteractionAvailable(int figureId = 0);
        bool IsMatchingInteractionAvailable(string interactionKey);
        float CalcToughnessAttackRate();
        int CalcHeal(BaseParamType baseParamType, float power);
        AttackInfo CreateAttackInfo(AttackInfo attackInfo);
        DebuffStackInfo CreateDebuffDamageInfo();
        string LogName { get; }
        string LogHeader { get; }
        Dictionary<FrameRecordType, int> DebugFrameInfo { get; }
        List<string> DebugBaseParam { get; }
        List<string> DebugHateTexts { get; }
        List<string> DebugStatusTexts { get; }
        List<string> DebugPointGaugeTexts { get; }
        List<string> DebugInventoryTexts { get; }
        List<string> DebugAroundFigureTexts { get; }
        List<string> DebugChangeParamTexts { get; }
        string DebugInteractionContext { get; }
        List<string> DebugChangeParamText(string param);
        bool LogEnabled { get; }

        FigureTemplate Template { get; }
        bool IsPlayer { get; }
        bool IsBoss { get; }
        bool IsElite { get; }
        bool IsBossOrElite { get; } // bossまたはchimaera
        bool IsCharacter { get; }// アクションが非npcでも可能ならtrue
        bool IsHumanoid { get; } // 人型
        bool IsMapObject { get; }
        bool IsMonster { get; } //　人型も含めた
        bool IsKeyMonster { get; }
        IReadOnlyPartyModel Party { get; }
        IEnumerable<IReadOnlyFigureModel> PartyMembers { get; }
        IReadOnlyCombatActionData CombatActionData { get; }

        IReadOnlyCooldownSlot CooldownSlot { get; }
        /// <summary>
        /// Three overloads take one id, a params array or a List; the params form lets a caller
        /// write IsSameFigureId(3, 7) without building an array.
        /// </summary>
        bool IsSameFigureId(int id);
        bool IsSameFigureId(params int[] ids);
        bool IsSameFigureId(List<int> ids);
        bool IsSamePartyId(int partyId);
        bool IsSamePartyByFigureId(int id);
        bool ContainsFigureType(FigureType figureType);
        bool ContainsFigureTypeByAll(FigureType figureType);
        bool IsSameRegion(FigureRegionType type);

        string CasualTalkKeyOnPlayerNearby { get; }

        bool IsInPerformance { get; }
        bool IsInPerformanceSelf { get; }
        bool IsMoving { get; }
        bool CanMoving { get; }
        bool IsRunMove { get; }
        bool IsFullRunMove { get; }
        /// <summary>
        /// Positions and directions use the IReadOnlyQuabetroVector3 view; LastOnGroundPosition and
        /// StartPosition are kept apart from the live Position.
        /// </summary>
        IReadOnlyQuabetroVector3 LastOnGroundPosition { get; }
        IReadOnlyQuabetroVector3 StartPosition { get; }
        IReadOnlyQuabetroVector3 Position { get; }
        IReadOnlyQuabetroVector3 Forward { get; }
        IReadOnlyQuabetroVector3 ForceFacePosWhenWalk { get; }
        IReadOnlyQuabetroVector3 MoveVelocity { get; }
        Directions MoveDirection { get; }
        float AnalogMoveSpeed { get; }
        float MoveSpeed { get; }
        bool OnGround { get; }
        bool WithinDistance(IReadOnlyQuabetroVector3 pos, float distance);
        SkillTreeNode AttackSkill { get; }
        SkillTreeNode SupportSkill { get; }
        int TotalHealth { get; }
        int TotalAttack { get; }
        int TotalDefense { get; }
        int TotalToughness { get; }
        IReadOnlyPointGauge HealthGauge { get; }
        IReadOnlyPointGauge StaminaGauge { get; }
        IReadOnlyPointGauge ToughnessGauge { get; }
        bool Infight { get; }
        bool IsHitback { get; }
        bool IsAlive { get; }
        bool IsDeath { get; }
        bool IsDeathMoment { get; }
        bool IsDying { get; }
        bool CanRevive { get; }
        bool UnableRevive { get; }
        bool UseChance { get; }
        bool NeedsReviveEvent { get; }

        string CurrentPlan { get; }
        IReadOnlyPointGauge PlanGauge { get; }
        /// <summary>
        /// Stack gauges and debuff checks are per SkillElement, whose first member, All, has the
        /// value 0.
        /// </summary>
        IReadOnlyPointGauge GetStackGauge(SkillElement elem);
        bool IsDebuffed(SkillElement elem);
        DisplayFigureParam GetDisplayParam(int itemTemplateId = 0);
        /// <summary>
        /// Both GetCurrentSkillTreeNode overloads and GetSkillTree take an optional StatsData
        /// defaulting to null; one overload starts from an item view, the other from an item
        /// template.
        /// </summary>
        SkillTreeNode GetCurrentSkillTreeNode(IReadOnlyItemData item, StatsData argStatsData = null);
        SkillTreeNode GetCurrentSkillTreeNode(ItemTemplate itemTemplate, StatsData argStatsData = null);
        List<SkillTreeData> GetSkillTree(StatsData statsData = null);
        CookingStatGrowthResult CalcCookingStatGrowth(DishInfo.Types.IReadOnlyGrowingParameter current, DishInfo.Types.IReadOnlyGrowingParameter total);


        /// <summary>
        /// Scope matching takes one pattern id or a list, with ownerFigureId defaulting to 0;
        /// GetFigureWithScope returns a bool and passes the found figure out, with defaults
        /// NoneScopeType, NoneScopeSortType and an empty pattern.
        /// </summary>
        bool MatchScopePattern(string scopePatternId, int ownerFigureId = 0);
        bool MatchScopePattern(List<string> scopePatternIds, int ownerFigureId = 0);
        bool GetFigureWithScope(ScopeType scopeType, out IReadOnlyFigureModel figure, ScopeType defaultScope = ScopeType.NoneScopeType, ScopeSortType sortType = ScopeSortType.NoneScopeSortType, string scopePattern = "");
        IEnumerable<int> AroundFigureIds { get; }
        IEnumerable<int> AroundAllFigureIds { get; }
        IEnumerable<int> SearchedEnemyFigureIds { get; }
        int AttentionDegree { get; }
        SearchInfo SearchInfo { get; }
        bool IsSearchedEnemy { get; }
        bool IsSameAttackerPartyId(int partyId);
        /// <summary>
        /// IsEnemy defaults ignoreDeath to false and isOpponentEnemy to true, so a one-argument
        /// call uses those settings.
        /// </summary>
        bool IsEnemy(int figureId, bool ignoreDeath = false, bool isOpponentEnemy = true);
        bool IsVisibleFigureId(int figureId, bool useInSight = false);
        bool ContainsSearchedFigures(int figureId);
        /// <summary>
        /// Takes a set of figure ids and a direction; isDistanceIncreasing defaults to true.
        /// </summary>
        IEnumerable<int> GetFiguresInDirectionRange(IEnumerable<int> figureIds, Directions direction, bool isDistanceIncreasing = true);
        BeHitData LastBeHitData { get; }
        bool CanSkillHit(int skillContextId, string hitParts = "", bool isWallBlock = false);
        IReadOnlyFigureStatusData Status { get; }
        string OverrideIdle { get; }
        IReadOnlyPointGauge TargetGauge { get; }
        /// <summary>
        /// Targeting comes as a gauge, a unique id view, the resolved figure and a direction, plus
        /// flags and an id comparison; HasTargetYourselfWithNearFigure defaults to
        /// FigureType.Monster.
        /// </summary>
        IReadOnlyUniqueId TargetFigureId { get; }
        IReadOnlyFigureModel TargetFigure { get; }
        Directions TargetDirection { get; }
        bool IsTargeting { get; }
        bool IsTargetingMyself { get; }
        bool IsSameTargetFigureId(int figureId);
        bool HasTargetYourselfWithNearFigure(FigureType figureType = FigureType.Monster);
    }
}
