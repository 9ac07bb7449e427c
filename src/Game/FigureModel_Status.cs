/*
 * Computes a figure's stats, gauges, life and death, skill tree nodes, plan, scope matching, enemy
 * search and hate, hit intake and the change params that aggregate buffs. Most values combine
 * master templates with equipment and changeParams_, which updateStatuses and buildAmuletStatus
 * keep current by setting needUpdateChangeParams_ and calling recalcChangeParam. Scope matching,
 * enemy checks and targeting all read Field.Instance to reach other figures by id.
 */
namespace Game
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

  public sealed partial class FigureModel {
    #region 基礎データ
    /// <summary>
    /// Highest skill tree node the current stats unlock for the slot's item.
    /// </summary>
    public Master.SkillTreeNode AttackSkill { get => GetCurrentSkillTreeNode(Inventory.SkillSlot.AttackSkill); }
    public Master.SkillTreeNode SupportSkill { get => GetCurrentSkillTreeNode(Inventory.SkillSlot.SupportSkill); }

    /// <summary>
    /// Totals always go through getBaseParam with the current change params.
    /// </summary>
    public int TotalHealth { get => getBaseParam(BaseParamType.MaximumHealth); }
    public int TotalStamina { get => getBaseParam(BaseParamType.MaxStamina); }
    public int TotalAttack { get => getBaseParam(BaseParamType.StandardAttack); }
    public int TotalDefense { get => getBaseParam(BaseParamType.StandardDefense); }
    public int TotalToughness { get => getBaseParam(BaseParamType.TotalToughness); }
    private bool isInfightByBeforeFrame_;
    /// <summary>
    /// Map objects are never in combat; others are while the Infight counter runs.
    /// </summary>
    public bool Infight { get => !IsMapObject && hasActive(FrameRecordType.Infight); }
    /// <summary>
    /// Entry and exit compare with the previous frame's flag, which Update stores.
    /// </summary>
    public bool IsEnterInfight { get => !isInfightByBeforeFrame_ && Infight; }
    public bool IsExitInfight { get => isInfightByBeforeFrame_ && !Infight; }
    /// <summary>
    /// Guarding needs a stored hit and an active GuardElement effect, and the hit must come from
    /// within the left-hand item's guardable angle of facing.
    /// </summary>
    public bool IsGuard {
      get {
        if (LastBeHitData.IsValid && Status.HasStatusEffectActive(StatusAttributeType.GuardElement)) {
          return WithinAngle(LastBeHitData.SkillPosition, Inventory.Equipment.LeftHand.Template.EquipmentParam.GuardableAngle);
        }
        return false;
      }
    }
    public bool IsHitback { get => hasActive(FrameRecordType.Hitback); }
    public bool IsHitbackByBeforeFrame { get; private set; }
    public bool IsAlive { get => !IsDeath; }
    /// <summary>
    /// Dead either by the Death status or by empty health right now.
    /// </summary>
    public bool IsDeath { get => isAfterDeath || IsDeathMoment; }
    private bool isAfterDeath { get => Status.HasStatusActive("Death"); }
    public bool IsDeathMoment { get => healthGauge_.IsEmpty; }
    /// <summary>
    /// Dying is exactly 1 health under AvoidDeath, the value ReceiveDamage pins.
    /// </summary>
    public bool IsDying { get => Status.HasStatusEffectActive(StatusAttributeType.AvoidDeath) && healthGauge_.Value == 1; }
    public bool CanRevive { get => Life > 0; }
    public bool UnableRevive { get => !CanRevive; }
    public bool UseChance { get => Template.ChanceFrame > 0; }
    public bool IsChance { get => Status.HasStatusActive("Chance"); }
    /// <summary>
    /// Empty health without the Death status yet: the death event still has to be raised.
    /// </summary>
    public bool NeedsDeathEvent { get => !isAfterDeath && IsDeathMoment; }
    /// <summary>
    /// Has lives, has the Death status, and health is back above empty.
    /// </summary>
    public bool NeedsReviveEvent { get => CanRevive && isAfterDeath && !IsDeathMoment; }
    /// <summary>
    /// Chance event: lives left, health just emptied, no Death status and no chance running yet.
    /// </summary>
    public bool NeedsChanceEvent { get => CanRevive && !isAfterDeath && IsDeathMoment && !IsChance; }
    /// <summary>
    /// Immovable needs toughness left plus either the status effect or the armor attribute.
    /// </summary>
    public bool Immovable { get => !toughnessGauge_.IsEmpty && (Status.HasStatusEffectActive(StatusAttributeType.Immovable) || ContainsAttribute(FigureAttributeType.ImmovableArmor)); }
    #endregion
    #region プロパティ
    public IReadOnlyPointGauge HealthGauge { get => healthGauge_; }
    /// <summary>
    /// Linear lookup in PointGauges on every access.
    /// </summary>
    private PointGauge healthGauge_ { get => GetPointGauge(PointGaugeType.HealthGauge); }

    public IReadOnlyPointGauge StaminaGauge { get => staminaGauge_; }
    private PointGauge staminaGauge_ { get => GetPointGauge(PointGaugeType.StaminaGauge); }

    public IReadOnlyPointGauge ToughnessGauge { get => toughnessGauge_; }
    private PointGauge toughnessGauge_ { get => GetPointGauge(PointGaugeType.ToughnessGauge); }

    public IReadOnlyPointGauge PlanGauge { get => GetPointGauge(PointGaugeType.PlanGauge); }
    private PointGauge planGauge_ { get => GetPointGauge(PointGaugeType.PlanGauge); }

    /// <summary>
    /// Read-only stack gauge for one of the four debuff elements.
    /// </summary>
    public IReadOnlyPointGauge GetStackGauge(SkillElement elem) => getStackGauge(elem);

    /// <summary>
    /// 指定属性のデバフ状態に陥っているかを返す
    /// </summary>
    /// <param name="elem">属性</param>
    public bool IsDebuffed(SkillElement elem) {
      // Each debuff element maps to one status template id.
      var status = StatusData.GetStatusTemplateIdBySkillElement(elem);
      return Status.HasStatusActive(status);
    }

    /// <summary>
    /// Only the four debuff elements have stack gauges; others throw.
    /// </summary>
    private PointGauge getStackGauge(SkillElement elem) {
      switch (elem) {
        case SkillElement.Fire: {
          return GetPointGauge(PointGaugeType.StackGauge, SkillElement.Fire.ToString());
        }
        case SkillElement.Frost: {
          return GetPointGauge(PointGaugeType.StackGauge, SkillElement.Frost.ToString());
        }
        case SkillElement.Lightning: {
          return GetPointGauge(PointGaugeType.StackGauge, SkillElement.Lightning.ToString());
        }
        case SkillElement.Poison: {
          return GetPointGauge(PointGaugeType.StackGauge, SkillElement.Poison.ToString());
        }
        default: {
          throw new Exception($"GetStackGauge Not Found. SkillElement: {elem}");
        }
      }
    }

    /// <summary>
    /// BaseParamTypeを基礎に算出したステータスの値を返す
    /// StatusEffectAttribute.ChangeParamに記載の効果も加味する
    /// </summary>
    /// <param name="baseParamType">種別</param>
    /// <param name="statuses">ステータスデータ</param>
    private int getBaseParam(BaseParamType baseParamType, List<StatusData> statuses = null) {
      // With a status list given, a fresh ChangeParams is built from the non-passive statuses plus
      // that list, which GetDisplayParam uses for previews without touching changeParams_.
      var changeParams = statuses == null ? changeParams_ : calcChangeParamsWithPassives(statuses);
      switch (baseParamType) {
        case BaseParamType.CurrentHealth: {
          return healthGauge_.Value;
        }
        case BaseParamType.Health: {
          return MaxHealth;
        }
        case BaseParamType.BonusHealth: {
          return GameMath.ToPositive(Inventory.Equipment.Param.Health);
        }
        case BaseParamType.MissingHealth: {
          // Missing health is floored at 0.
          return GameMath.ToPositive(TotalHealth - healthGauge_.Value);
        }
        case BaseParamType.MaximumHealth: {
          // Base plus equipment plus fixed bonus plus Vigour bonus, times the health rate, rounded
          // up: (300 + 50 + 0 + 30) * 1.1 gives 418.
          var current = MaxHealth + Inventory.Equipment.Param.Health + changeParams.HealthFixed.Value + GetStatsBonusParam(StatsType.Vigour);
          return GameMath.CeilingToPositive(current * changeParams.HealthRate.Value);
        }
        case BaseParamType.CurrentStamina: {
          return staminaGauge_.Value;
        }
        case BaseParamType.Stamina: {
          return MaxStamina;
        }
        case BaseParamType.MaxStamina: {
          // Same pattern with Endurance, without equipment.
          var current = MaxStamina + changeParams.StaminaFixed.Value + GetStatsBonusParam(StatsType.Endurance);
          return GameMath.CeilingToPositive(current * changeParams.StaminaRate.Value);
        }
        case BaseParamType.StandardAttack:
        case BaseParamType.MagicAttack:
        case BaseParamType.FireAttack:
        case BaseParamType.FrostAttack:
        case BaseParamType.LightningAttack: {
          // Equipment value plus fixed bonus plus a stat bonus, times the rate, floored.
          var current = Inventory.Equipment.Param.Params[baseParamType];
          var extraValue = changeParams.GetAttackFixed(baseParamType);
          // Standard attack scales with Strength; the other four attack types scale with
          // Intelligence.
          var statsType = baseParamType == BaseParamType.StandardAttack ? StatsType.Strength : StatsType.Intelligence;
          var statsBonus = GetStatsBonusParam(statsType);
          var rate = changeParams.GetAttackRate(baseParamType);
          return GameMath.FloorToPositive((current + extraValue + statsBonus) * rate);
        }
        case BaseParamType.StandardDefense:
        case BaseParamType.MagicDefense:
        case BaseParamType.FireDefense:
        case BaseParamType.FrostDefense:
        case BaseParamType.LightningDefense: {
          var current = Inventory.Equipment.Param.Params[baseParamType];
          // Defense has no stat bonus.
          var extraValue = changeParams.GetDefanseFixed(baseParamType);
          var rate = changeParams.GetDefanseRate(baseParamType);
          return GameMath.FloorToPositive((current + extraValue) * rate);
        }
        case BaseParamType.FireStackValue:
        case BaseParamType.FrostStackValue:
        case BaseParamType.LightningStackValue:
        case BaseParamType.PoisonStackValue: {
          var current = Inventory.Equipment.Param.Params[baseParamType];
          // Stack values and resistances come from equipment only, floored at 0.
          return GameMath.ToPositive(current);
        }
        case BaseParamType.FireStackResistance:
        case BaseParamType.FrostStackResistance:
        case BaseParamType.LightningStackResistance:
        case BaseParamType.PoisonStackResistance: {
          var current = Inventory.Equipment.Param.Params[baseParamType];
          return GameMath.ToPositive(current);
        }
        case BaseParamType.TotalToughness: {
          // Total toughness is the template's default, with no modifiers.
          return Template.DefaultToughness;
        }
        default: {
          // Unlisted types give 0.
          return 0;
        }
      }
    }
    #endregion
    #region ゲージ操作
    /// <summary>
    /// Restarts the combat window unless the figure is outside its territory or under DenyInfight.
    /// </summary>
    public void UpdateInfight() {
      if (OutsideTerritory) {
        return;
      }

      if (Status.HasStatusEffectActive(StatusAttributeType.DenyInfight)) {
        return;
      }

      // Template combat length, or the configured default when the template has none.
      var frame = Template.InfightFrame > 0 ? Template.InfightFrame : G.FigureConfig.DefaultInfightFrame;
      updateFrame(FrameRecordType.Infight, frame);
    }

    public void CancelInfight() {
      cancelFrame(FrameRecordType.Infight);
    }

    /// <summary>
    /// Sets current health to a fraction of the gauge, as SetByRate computes it.
    /// </summary>
    public void ChangeCurrentHelathByRate(float rate) {
      healthGauge_.SetByRate(rate);
    }

    /// <summary>
    /// Resets each debuff status together with its stack gauge.
    /// </summary>
    public void ClearStackGauge() {
      foreach (var elem in DebuffElements) {
        var status = StatusData.GetStatusTemplateIdBySkillElement(elem);
        Status.ResetStatus(status);
        getStackGauge(elem).EmptyValue();
      }
    }

    /// <summary>
    /// Capped at MaxLife, but returns the amount asked for: with Life 2 and MaxLife 3, asking for 5
    /// sets 3 and returns 5.
    /// </summary>
    public int GiveLife(int lifeNum = 1)
    {
      Life = Math.Min(Life + lifeNum, MaxLife);
      return lifeNum;
    }
    /// <summary>
    /// Floored at 0 and returns the amount asked for; by default it also cancels action frames.
    /// </summary>
    public int LoseLife(int lifeNum = 1, bool resetActionFrame = true)
    {
      if (resetActionFrame)
      {
        CancelActionFrame();
      }
      Life = Math.Max(Life - lifeNum, 0);
      return lifeNum;
    }

    /// <summary>
    /// Resting clears cooldowns and debuffs, recalculates change params, restores all lives, heals
    /// fully only on revive, refills the inventory and resets the death count.
    /// </summary>
    public void Rest(bool isRevive)
    {
      CooldownSlot.Reset();
      ClearStackGauge();
      // Recalculated after the debuff statuses are reset, so their params are gone.
      recalcChangeParam();
      GiveLife(MaxLife);
      // 復活する場合は、体力も回復
      if (isRevive)
      {
        healthGauge_.FullValue();
        healthGauge_.SetIntervalFrame(Template.HealingFrameByAlive);
      }
      Inventory.Refill();
      // The death count rises in Death and only returns to 0 here.
      Record.DeathCount = 0; // ここで0クリア
    }

    /// <summary>
    /// Marks the figure dead: counts the death, stops movement, switches health to the dead regen
    /// interval, ends combat and debuffs, sets Death, and seals unique amulets that have passives
    /// while removing their passive statuses. Returns the element of the killing blow.
    /// </summary>
    public SkillElement Death() {
      Record.DeathCount++;
      ClearVelocity();
      // Health keeps regenerating at the template's dead interval; Revive switches back.
      healthGauge_.SetIntervalFrame(Template.HealingFrame); //死んでる間は体力はちょっとずつ回復
      CancelInfight();
      ClearStackGauge();
      Status.SetStatus("Death");

      // uniqueアイテムの封印・効果無効化
      foreach (var unique in Inventory.UniqueAmulets.Where(data => !string.IsNullOrEmpty(data.Template.Passive))) {
        // Sealed items are skipped by buildAmuletStatus, so their passives stay off until
        // unsealed.
        Inventory.ItemBox.SealItemById(unique.Id);
        Status.ResetStatus(unique.Template.Passive);
      }

      // Set by ReceiveDamage on the hit that emptied health.
      var skillElem = DamageResultAtDeath.SkillElement;

      return skillElem;
    }

    /// <summary>
    /// Only restores the alive regen interval; health, statuses and lives are handled elsewhere.
    /// </summary>
    public void Revive() {
      healthGauge_.SetIntervalFrame(Template.HealingFrameByAlive);
    }

    /// <summary>
    /// Empties health directly, bypassing ReceiveDamage and its death avoidance; with loseLife it
    /// also removes every life.
    /// </summary>
    public void Kill(bool loseLife = false, bool noItemDrop = true) {
      healthGauge_.EmptyValue();
      if (loseLife) {
        Life = 0;
      }
      if (noItemDrop) {
        Status.SetStatus("NoItemDrop", 0);
      }
    }
    #endregion
    #region ステータス
    public Master.SkillTreeNode GetCurrentSkillTreeNode(IReadOnlyItemData item, StatsData argStatsData = null) {
      return GetCurrentSkillTreeNode(item.Template, argStatsData);
    }

    /// <summary>
    /// Walks nodes in order and keeps the last one whose requirement, template base stats plus the
    /// node's stats, is met. Nodes needing +5 and +10 Strength on base 10 with Strength 17 give the
    /// +5 node; none met gives None.
    /// </summary>
    public Master.SkillTreeNode GetCurrentSkillTreeNode(Master.ItemTemplate itemTemplate, StatsData argStatsData = null) {
      var compareStatsData = argStatsData == null ? StatsData : argStatsData;
      var currentNode = Master.SkillTreeNode.None;
      foreach (var node in itemTemplate.Nodes) {
        // Requirements are offsets on the template's base stats.
        var newStatsData = Template.BaseStatsData + node.StatsData;
        if (compareStatsData.HasEnoughStats(newStatsData)) {
          currentNode = node;
        }
      }
      return currentNode;
    }
    #endregion
    #region ステータス（成長性）
    /// <summary>
    /// Cumulative stat bonus from the Standard growth table: each step's required offset is checked
    /// in order and the first unmet one stops the sum. Base 10, required [5, 10, 20], rise [3, 3,
    /// 5] and stat 22 meet 15 and 20 but not 30, so the bonus is 6.
    /// </summary>
    public int GetStatsBonusParam(StatsType statsType)
    {
      if (G.TryGetStatGrowthTableByIdAndStatsType("Standard" , statsType, out var growthTable))
      {
        var bonus = 0;
        for (int i = 0; i < growthTable.RequiredValue.Count; i++)
        {
          var requiredNeedValue = Template.BaseStatsData.Get(statsType) + growthTable.RequiredValue[i];
          var bonusValue = growthTable.RiseValue[i];
          // Requirements are assumed to rise with the index, since the first miss ends the walk.
          if(StatsData.HasEnoughStats(statsType, requiredNeedValue))
          {
            bonus += bonusValue;
          } else {
            return bonus;
          }
        }
        return bonus;
      }
      return 0;
    }

    /// <summary>
    /// Turns fractional cooking growth into whole stat points: the fractional part of the running
    /// total is added to this meal's gain and floored.
    /// </summary>
    public CookingStatGrowthResult CalcCookingStatGrowth(DishInfo.Types.IReadOnlyGrowingParameter current, DishInfo.Types.IReadOnlyGrowingParameter total) {
      var result = new CookingStatGrowthResult();

      var floating = total.Vigour % 1;
      var floatingEndurance = total.Endurance % 1;
      var floatingStrength = total.Strength % 1;
      var floatingDexterity = total.Dexterity % 1;
      var floatingAgility = total.Agility % 1;
      var floatingIntelligence = total.Intelligence % 1;
      var floatingWisdom = total.Wisdom % 1;

      // Total 2.7 and gain 1.5 give 0.7 + 1.5 = 2.2, which floors to 2.
      var vigour = GameMath.FloorToPositive(floating + current.Vigour);
      var endurance = GameMath.FloorToPositive(floatingEndurance + current.Endurance);
      var strength = GameMath.FloorToPositive(floatingStrength + current.Strength);
      var dexterity = GameMath.FloorToPositive(floatingDexterity + current.Dexterity);
      var agility = GameMath.FloorToPositive(floatingAgility + current.Agility);
      var intelligence = GameMath.FloorToPositive(floatingIntelligence + current.Intelligence);
      var wisdom = GameMath.FloorToPositive(floatingWisdom + current.Wisdom);

      result.ChangeStatsData = new StatsData(
        vigour, endurance, strength, dexterity,
        agility, intelligence, wisdom);
      result.BeforeStatsData = StatsData.Clone();
      // AfterStatsData comes from StatsData.Inc; BeforeStatsData is a clone taken first.
      result.AfterStatsData = StatsData.Inc(result.ChangeStatsData);

      return result;
    }

    /// <summary>
    /// Puts the snapshot reference from Initialize back.
    /// </summary>
    public void ResetStats()
    {
      StatsData = startingStatsData_;
    }
    #endregion
    #region 計画
    /// <summary>
    /// Switches plan: stores the name, sizes the plan gauge to the plan's ActiveFrame and fills it,
    /// and enables gauge changes only for add/sub plans. Throws when the custom param id has no
    /// plan with this key.
    /// </summary>
    public void UpdatePlanGauge(string planName = "") {
      CurrentPlan = planName;
      var info = getFigurePlanInfo(planName);
      planGauge_.SetMax(info.ActiveFrame);

      planGauge_.FullValue();
      if (info.IsAddSub) {
        planGauge_.AllowValueControl();
      }
      else {
        planGauge_.DenyValueControl();
      }
    }

    /// <summary>
    /// Clears only the name; the plan gauge keeps its state.
    /// </summary>
    public void ClearPlan() {
      CurrentPlan = string.Empty;
    }

    /// <summary>
    /// First plan with a matching key wins.
    /// </summary>
    private Master.FigurePlanInfo getFigurePlanInfo(string planName) {
      var plans = G.FindFigurePlanInfoById(Template.CustomParamId, true);
      foreach (var plan in plans) {
        if (plan.PlanKey == planName) {
          return plan;
        }
      }
      throw new KeyNotFoundException("Not Found FigurePlanInfo. PlanName: " + planName);
    }
    #endregion
    #region スキルツリー
    /// <summary>
    /// One entry per active skill or passive item in the item box, with the node unlocked by the
    /// given or current stats.
    /// </summary>
    public List<SkillTreeData> GetSkillTree(StatsData statsData = null) {
      var list = new List<SkillTreeData>();
      foreach (var item in Inventory.ItemBox.Items) {
        if (item.Template.IsActiveSkillItem || item.Template.IsPassiveItem) {
          list.Add(new SkillTreeData {
            ItemId = item.Id,
            CurrentNode = GetCurrentSkillTreeNode(item, statsData),
            Nodes = item.Template.Nodes,
          });
        }
      }
      return list;
    }
    #endregion
    #region UI用
    /// <summary>
    /// Builds before/after stats for the UI. Before uses the current change params; after
    /// recomputes from the passive statuses, optionally with the passive of a candidate item added,
    /// so equipping can be previewed. The preview status comes from AddPassiveStatus with its
    /// second argument set to true.
    /// </summary>
    public DisplayFigureParam GetDisplayParam(int itemTemplateId = 0) {
      var statusList = Statuses.Where(status => status.Category == StatusData.Types.Category.Passive).ToList();

      // 表示用
      string addStatusTemplateId = string.Empty;
      // A zero item id shows the current passives only.
      if (itemTemplateId != 0) {
        var itemTemplate = G.FindItemById(itemTemplateId, true);
        addStatusTemplateId = itemTemplate.Passive;
        var isDuplicate = statusList.Any(status => status.TemplateId == addStatusTemplateId); // ステータス効果が重複しているかを確認する
        statusList = statusList.Where(status => status.TemplateId != addStatusTemplateId).ToList(); // 重複パッシブとして扱う効果は「現在の状態」から中身をだす

        // 予想効果を反映
        var addStatus = Status.AddPassiveStatus(addStatusTemplateId, true);
        // A duplicate passive is re-added after removal and sorted with the rest; a new one is
        // appended after sorting, so it shows last.
        if (addStatus != null) {
          if (isDuplicate) {
            statusList.Add(addStatus); // 重複しているステータスなので、リストに追加するだけで表示としては問題ない
            statusList = statusList.OrderByDescending(v => v.DisplayName).ToList(); // 表示順を一定にするために並び替える
          }
          else {
            statusList = statusList.OrderByDescending(v => v.DisplayName).ToList(); // 表示順を一定にするために並び替える
            statusList.Add(addStatus); // 予想効果を反映
          }
        }
      }
      // Updated marks the candidate item's passive in the list.
      var displayStatusList = statusList
        .Select(status => new DisplayFigureParam.DisplayStatus {
        Updated = status.TemplateId == addStatusTemplateId,
        Name = status.DisplayName,
      }).ToList();

      var attackSkill = Inventory.SkillSlot.AttackSkill.Template;
      var supportSkill = Inventory.SkillSlot.SupportSkill.Template;

      var currentHealth = getBaseParam(BaseParamType.MaximumHealth);
      var currentStamina = getBaseParam(BaseParamType.MaxStamina);

      // 現在値のParam
      if (PointGauges.Count > 0)
      {
        // Current values come from the gauges only when they exist; otherwise both show the
        // maximum.
        currentHealth = getBaseParam(BaseParamType.CurrentHealth);
        currentStamina = getBaseParam(BaseParamType.CurrentStamina);
      }

      // 変更前のParam
      var beforeFigureParam = new DisplayFigureParam.DisplayParam
      {
        CurrentHealth = currentHealth,
        MaxHealth = getBaseParam(BaseParamType.MaximumHealth),
        CurrentStamina = currentStamina,
        MaxStamina = getBaseParam(BaseParamType.MaxStamina),
        Attack = getBaseParam(BaseParamType.StandardAttack),
        Defense = getBaseParam(BaseParamType.StandardDefense),
        Toughness = getBaseParam(BaseParamType.TotalToughness),
        ActionSlotItem1 = attackSkill,
        ActionSlotItem2 = supportSkill,
      };

      // パッシブ反映時のParam
      var afterFigureParam = new DisplayFigureParam.DisplayParam {
        CurrentHealth = currentHealth,
        MaxHealth = getBaseParam(BaseParamType.MaximumHealth, statusList),
        CurrentStamina = currentStamina,
        MaxStamina = getBaseParam(BaseParamType.MaxStamina, statusList),
        Attack = getBaseParam(BaseParamType.StandardAttack, statusList),
        Defense = getBaseParam(BaseParamType.StandardDefense, statusList),
        Toughness = getBaseParam(BaseParamType.TotalToughness, statusList),
        ActionSlotItem1 = attackSkill,
        ActionSlotItem2 = supportSkill,
      };

      return new DisplayFigureParam
      {
        BeforeFigureParam = beforeFigureParam,
        AfterFigureParam = afterFigureParam,
        DisplayStatusList = displayStatusList,
      };
    }
    #endregion
    #region 対象取得
    /// <summary>
    /// An empty pattern id always matches. Otherwise the pattern's three code lists are OR-ed, each
    /// list being an AND of its codes. Owner-relative codes use ownerFigureId; with no valid owner
    /// the owner direction is Center.
    /// </summary>
    public bool MatchScopePattern(string scopePatternId, int ownerFigureId = 0) {
      if (string.IsNullOrEmpty(scopePatternId)) {
        return true;
      }

      var result = false;
      var scopePattern = G.FindScopePatternById(scopePatternId, true);
      // Active status ids are gathered once and shared by all three lists.
      var activeStatus = new HashSet<string>();
      for (var i = 0; i < Statuses.Count; i++) {
        if (Statuses[i].Active) {
          activeStatus.Add(Statuses[i].TemplateId);
        }
      }
      // Four-way direction of the owner as seen from this figure's facing.
      var ownerDir = Directions.Center;
      if (UniqueId.IsValid(ownerFigureId)) {
        var ownerFigure = Field.Instance.GetFigure(ownerFigureId);
        ownerDir = Direction.GetFourDirection(Position, Forward, ownerFigure.Position);
      }
      // Stops at the first list that passes.
      for (var i = 1; i <= 3; i++) {
        switch (i) {
          case 1:
            result |= matchScopeCode(scopePattern.ScopeCode1, ownerFigureId, ownerDir, activeStatus);
            break;
          case 2:
            result |= matchScopeCode(scopePattern.ScopeCode2, ownerFigureId, ownerDir, activeStatus);
            break;
          case 3:
            result |= matchScopeCode(scopePattern.ScopeCode3, ownerFigureId, ownerDir, activeStatus);
            break;
        }
        if (result) {
          break;
        }
      }
      return result;
    }

    /// <summary>
    /// True when any of the pattern ids matches; an empty list is false.
    /// </summary>
    public bool MatchScopePattern(List<string> scopePatternIds, int ownerFigureId = 0) {
      foreach (var scopePatternId in scopePatternIds) {
        if (MatchScopePattern(scopePatternId, ownerFigureId)) {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// An empty list is false. Each code must pass, and the walk stops at the first failure.
    /// </summary>
    private bool matchScopeCode(List<Master.ScopeCode> scopeCodes, int ownerFigureId, Directions ownerDir, HashSet<string> activeStatus) {
      if (scopeCodes.IsZero()) {
        return false;
      }

      // Codes that relate to the owner are skipped or fail when no valid owner is given.
      var valid = UniqueId.IsValid(ownerFigureId);

      var result = true;
      for (var i = 0; i < scopeCodes.Count; i++) {
        var current = scopeCodes[i];
        switch (current.Type) {
          case ScopeCodeType.Include: {
            // Include: each non-empty list needs at least one entry that holds; empty lists add no
            // constraint.
            result &= current.FigureType.IsZero() || current.FigureType.AnyFast(ContainsFigureType);
            result &= current.FigureParamId.IsZero() || current.FigureParamId.AnyFast(Template.MatchParamId);
            // A Scope constraint always fails without a valid owner.
            result &= current.Scope.IsZero() || (valid && current.Scope.AnyFast(targetType => matchScopeType(targetType, ownerFigureId)));
            result &= current.Status.IsZero() || current.Status.AnyFast(status => activeStatus.Contains(status));
            // Center in the list always passes; other directions pass when their bits overlap the
            // owner's direction.
            result &= current.Direction.IsZero() || current.Direction.AnyFast(d => d == Directions.Center || ((ownerDir & d) != 0));
            break;
          }
          case ScopeCodeType.Exclude: {
            // Exclude: each non-empty list must have no entry that holds.
            result &= current.FigureType.IsZero() || !current.FigureType.AnyFast(ContainsFigureType);
            result &= current.FigureParamId.IsZero() || !current.FigureParamId.AnyFast(Template.MatchParamId);
            // An Exclude scope also fails outright when there is no valid owner.
            result &= current.Scope.IsZero() || (valid && !current.Scope.AnyFast(targetType => matchScopeType(targetType, ownerFigureId)));
            result &= current.Status.IsZero() || !current.Status.AnyFast(status => activeStatus.Contains(status));
            result &= current.Direction.IsZero() || !current.Direction.AnyFast(d => d == Directions.Center || ((ownerDir & d) != 0));
            break;
          }
          case ScopeCodeType.IsOpponentTarget: {
            // Applies only with a valid owner, a set flag and a current target; otherwise the code
            // is ignored.
            if (valid && !current.Flag.IsNone() && IsTargeting) {
              result &= current.Flag.IsTrue() == IsSameTargetFigureId(ownerFigureId);
            }
            break;
          }
          case ScopeCodeType.IsDeath: {
            result &= IsDeath;
            break;
          }
          case ScopeCodeType.IsAlive: {
            result &= IsAlive;
            break;
          }
          case ScopeCodeType.IsChance: {
            // Flag codes compare the resolved flag with the figure's state, so false asks for the
            // opposite; an unset flag defaults to true.
            result &= current.Flag.TrueFalseOrDefault(true) == IsChance;
            break;
          }
          case ScopeCodeType.IsEnemy: {
            if (valid) {
              result &= current.Flag.TrueFalseOrDefault(true) == IsEnemy(ownerFigureId);
            }
            break;
          }
          case ScopeCodeType.IsCharacter: {
            result &= current.Flag.TrueFalseOrDefault(true) == IsCharacter;
            break;
          }
          case ScopeCodeType.IsCompanion: {
            if (valid) {
              result &= current.Flag.TrueFalseOrDefault(true) == IsCompanion(ownerFigureId);
            }
            break;
          }
          case ScopeCodeType.IsInfight: {
            // An unset flag means not in combat here.
            result &= current.Flag.TrueFalseOrDefault(false) == Infight;
            break;
          }
          case ScopeCodeType.IsInPlayerParty: {
            result &= current.Flag.TrueFalseOrDefault(true) == Party.ContainsPlayer;
            break;
          }
          case ScopeCodeType.IsOnGround: {
            result &= current.Flag.TrueFalseOrDefault(true) == OnGround;
            break;
          }
          case ScopeCodeType.CanStripping: {
            result &= current.Flag.TrueFalseOrDefault(true) == Template.ValidDropItemLottIdOnStripping;
            break;
          }
          case ScopeCodeType.CanMoving: {
            result &= current.Flag.TrueFalseOrDefault(true) == CanMoving;
            break;
          }
          case ScopeCodeType.CanRevive: {
            result &= CanRevive;
            break;
          }
          case ScopeCodeType.UnableRevive: {
            result &= UnableRevive;
            break;
          }
          case ScopeCodeType.SameRegion: {
            if (valid) {
              var ownerFigure = Field.Instance.GetFigure(ownerFigureId);
              result &= current.Flag.TrueFalseOrDefault(true) == IsSameRegion(ownerFigure.RegionType);
            }
            break;
          }
          case ScopeCodeType.SameParty: {
            if (valid) {
              result &= current.Flag.TrueFalseOrDefault(true) == IsSamePartyByFigureId(ownerFigureId);
            }
            break;
          }
          case ScopeCodeType.SameSelf: {
            if (valid) {
              result &= current.Flag.TrueFalseOrDefault(true) == IsSameFigureId(ownerFigureId);
            }
            break;
          }
          case ScopeCodeType.HaveItem: {
            // An invalid item id makes the code a no-op.
            if (UniqueId.IsValid(current.Id)) {
              result &= Inventory.ItemBox.HaveEnoughItem(current.Id, 1);
            }
            break;
          }
          case ScopeCodeType.HasSetItemSlot: {
            if (UniqueId.IsValid(current.Id)) {
              result &= Inventory.ItemSlot.Current.HaveEnough(current.Id);
            }
            break;
          }
        }
        // Stops at the first failing code.
        if (!result) {
          break;
        }
      }
      return result;
    }

    /// <summary>
    /// Checks how this figure relates to the owner figure: the owner itself, its party, its target,
    /// its nearest monster, humanoid or map object, the player, or a boss. CollaboFigure and
    /// unlisted types always pass.
    /// </summary>
    private bool matchScopeType(ScopeType scopeType, int figureId) {
      // Fetched for every type, including ones that do not need it.
      var figure = Field.Instance.GetFigure(figureId);
      switch (scopeType) {
        case ScopeType.Self: { return IsSameFigureId(figureId); }
        case ScopeType.Party: { return IsSamePartyId(figure.PartyId); }
        // True when this figure is the owner's current target.
        case ScopeType.TargetFigure: { return IsSameFigureId(figure.TargetFigureId.Value); }
        case ScopeType.NearMonster: { if (figure.GetFigureWithScope(ScopeType.AroundMonster, out var nearMonster, ScopeType.NoneScopeType, ScopeSortType.NearDist)) { return IsSameFigureId(nearMonster.Id); } return false; }
        case ScopeType.NearHumanoid: { if (figure.GetFigureWithScope(ScopeType.AroundHumanoid, out var humanoid, ScopeType.NoneScopeType, ScopeSortType.NearDist, "")) { return IsSameFigureId(humanoid.Id); } return false; }
        case ScopeType.NearMapObject: { if (figure.GetFigureWithScope(ScopeType.AroundMapObject, out var mapObject, ScopeType.NoneScopeType, ScopeSortType.NearDist, "")) { return IsSameFigureId(mapObject.Id); } return false; }
        case ScopeType.PlayerFigure: { return IsPlayer; }
        case ScopeType.CollaboFigure: { return true; }
        case ScopeType.BossFigure: { return IsBoss; }
      }
      return true;
    }

    /// <summary>
    /// Resolves a scope type to one figure id, using the default scope when the type is 0. False
    /// leaves figureId at 0; None and unresolved cases return false, and unsupported types throw
    /// only when errorIfNeeded.
    /// </summary>
    private bool getFigureIdWithScope(ScopeType scopeType, out int figureId, ScopeType defaultScope = ScopeType.NoneScopeType, bool errorIfNeeded = true) {
      figureId = 0;
      // A zero scope type means use the default.
      var target = scopeType == 0 ? defaultScope : scopeType;
      switch (target) {
        case ScopeType.NoneScopeType: {
          return false; // Scopeなし
        }
        case ScopeType.Hit: {
          // Taken from the last hit without checking that the hit is still valid.
          figureId = LastBeHitData.SkillContext.OwnerFigureId;
          return true;
        }
        case ScopeType.Self: {
          figureId = Id;
          return true;
        }
        case ScopeType.TargetFigure: {
          if (TargetFigureId.Valid) {
            figureId = TargetFigureId.Value;
            return true;
          }
          break;
        }
        case ScopeType.NearMonster: {
          if (aroundSearchDataList_.Valid()) {
            // Nearest visible, living monster by stored search distance.
            var nearMonsters = aroundSearchDataList_.Where(data => data.IsVisible && data.Figure.IsMonster && data.Figure.IsAlive).OrderBy(a => a.Distance);
            if (nearMonsters.IsEmpty()) {
              return false;
            }
            figureId = nearMonsters.First().FigureId;
            return true;
          }
          break;
        }
        case ScopeType.NearHumanoid: {
          if (aroundSearchDataList_.Valid()) {
            // Humanoid scopes pick character figures, alive or not.
            var nearHumanoids = aroundSearchDataList_.Where(data => data.IsVisible && data.Figure.IsCharacter).OrderBy(a => a.Distance);
            if (nearHumanoids.IsEmpty()) {
              return false;
            }
            figureId = nearHumanoids.First().FigureId;
            return true;
          }
          break;
        }
        case ScopeType.NearMapObject: {
          if (aroundSearchDataList_.Valid()) {
            var nearMapObjects = aroundSearchDataList_.Where(data => data.IsVisible && data.Figure.IsMapObject).OrderBy(a => a.Distance);
            if (nearMapObjects.IsEmpty()) {
              return false;
            }
            figureId = nearMapObjects.First().FigureId;
            return true;
          }
          break;
        }
        case ScopeType.PlayerFigure: {
          figureId = Field.Instance.Player.Id;
          return true;
        }
        case ScopeType.CollaboFigure: {
          if (Field.Instance.TryGetCollaboSession(Id, out var session)) {
            figureId = session.FigureInfo.PartnerId;
            return true;
          }
          break;
        }
        case ScopeType.LastHitFigure: {
          figureId = LastHitFigureId.Value;
          return true;
        }
        case ScopeType.LastHurtFigure: {
          if (LastBeHitData.IsValid && LastBeHitData.SkillContext.ValidOwnerFigure) {
            figureId = LastBeHitData.AttackFigureId;
            return true;
          }
          break;
        }
        case ScopeType.LowHpPartyMember: {
          // Living party member with the lowest health ratio, excluding this figure.
          var aliveMembersByHealth = Party.MembersWithAlive.Where(m => !IsSameFigureId(m.Id)).OrderBy(m => m.HealthGauge.ValueRatio);
          if (aliveMembersByHealth.Valid()) {
            figureId = aliveMembersByHealth.First().Id;
            return true;
          }
          break;
        }
        case ScopeType.BossFigure: {
          if (Field.Instance.ExistBoss) {
            figureId = Field.Instance.Boss.Id;
            return true;
          }
          break;
        }
        case ScopeType.MainCharacterFigure: {
          var mainCharacterFigures = Field.Instance.Figures.Where(x => x.TemplateId.IsMarcille());
          if (mainCharacterFigures.Valid()) {
            figureId = mainCharacterFigures.First().Id;
            return true;
          }
          break;
        }
        default: {
          // The group lookups below call this with errorIfNeeded false, so they never throw here.
          if (errorIfNeeded) {
            throw new Exception($"Unsupported ScopeType. ScopeType: {scopeType}");
          }
          break;
        }
      }
      return false;
    }

    /// <summary>
    /// Group scopes build a list from the party, the around-search set or summons; any other scope
    /// falls back to a single resolved figure. True whenever a list was built, even an empty one.
    /// </summary>
    public bool GetFiguresWithScope(ScopeType scopeType, out FigureList figures, ScopeType defaultScope = ScopeType.NoneScopeType) {
      figures = null;
      var target = scopeType == 0 ? defaultScope : scopeType;
      switch (target) {
        case ScopeType.Party: { figures = new FigureList(Party.Members); break; }
        case ScopeType.PartyMember: { figures = new FigureList(Party.Members.Where(f => !f.IsSameFigureId(Id))); break; }
        case ScopeType.AroundFigure: { figures = new FigureList(aroundSearchDataList_); break; }
        case ScopeType.AroundEnemy: { figures = new FigureList(aroundSearchDataList_.Where(data => IsEnemy(data.FigureId))); break; }
        case ScopeType.AroundMonster: { figures = new FigureList(aroundSearchDataList_.Where(data => data.Figure.IsMonster)); break; }
        case ScopeType.AroundHumanoid: { figures = new FigureList(aroundSearchDataList_.Where(data => data.Figure.IsCharacter)); break; }
        case ScopeType.AroundMapObject: { figures = new FigureList(aroundSearchDataList_.Where(data => data.Figure.IsMapObject)); break; }
        case ScopeType.FrontEnemy: { figures = new FigureList(aroundSearchDataList_.Where(data => WithinAngle(data.Figure.Position, G.FigureConfig.FrontAngle) && IsEnemy(data.FigureId))); break; }
        case ScopeType.FrontMonster: { figures = new FigureList(aroundSearchDataList_.Where(data => WithinAngle(data.Figure.Position, G.FigureConfig.FrontAngle) && data.Figure.IsMonster)); break; }
        case ScopeType.SummonFigure: { figures = new FigureList(summonFigureIds_.Select(id => Field.Instance.GetFigure(id))); break; }
        default: {
          // Falls back to single-figure scopes without throwing.
          if (getFigureIdWithScope(scopeType, out var targetId, defaultScope, false)) {
            var single = Field.Instance.GetFigure(targetId);
            figures = new FigureList(single);
          }
          break;
        }
      }
      // False only when nothing was resolved at all.
      if (figures == null) {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Single-figure scopes win: the resolved figure must also match scopePattern with this figure
    /// as owner, and on failure false is returned while the out value stays set. Group scopes pick
    /// randomly when no sort is given, otherwise by the sort.
    /// </summary>
    public bool GetFigureWithScope(ScopeType scopeType, out IReadOnlyFigureModel figure, ScopeType defaultScope = ScopeType.NoneScopeType, ScopeSortType sortType = ScopeSortType.NoneScopeSortType, string scopePattern = "") {
      figure = null;
      int figureId;
      // Tried first, so a type valid for both forms uses the single form.
      if (getFigureIdWithScope(scopeType, out figureId, defaultScope, false)) {
        figure = Field.Instance.GetFigure(figureId);
        return figure.MatchScopePattern(scopePattern, Id);
      }
      else if (figure == null) {
        // Only reached when no single figure resolved.
        if (GetFiguresWithScope(scopeType, out var figures, defaultScope)) {
          if (sortType == ScopeSortType.NoneScopeSortType) {
            figure = figures.GetFigures(this, scopePattern).RandomAt();
          }
          else {
            figure = figures.GetFigure(this, sortType, scopePattern);
          }
        }
      }
      return figure != null;
    }

    public bool GetFigureWithScope(ScopeParam scopeParam, out IReadOnlyFigureModel figure, ScopeType defaultScope = ScopeType.NoneScopeType) {
      return GetFigureWithScope(scopeParam.Type, out figure, defaultScope, scopeParam.Sort, scopeParam.Ptn);
    }

    /// <summary>
    /// Visible neighbours only; AroundAllFigureIds includes hidden ones.
    /// </summary>
    public IEnumerable<int> AroundFigureIds { get => aroundSearchDataList_.Where(d => d.IsVisible).Select(d => d.FigureId); }
    public IEnumerable<int> AroundAllFigureIds { get => aroundSearchDataList_.Select(d => d.FigureId); }
    public IEnumerable<int> AroundEnemyFigureIds { get => aroundSearchDataList_.Where(d => IsEnemy(d.FigureId)).Select(d => d.FigureId); }
    #endregion
    #region 索敵
    /// <summary>
    /// Search and hate state per enemy figure id.
    /// </summary>
    private Dictionary<int, EnemySearchData> enemySearchData_ = new ();

    // 戦闘状態に入っているパーティーIDリスト
    private HashSet<int> attackerPartyIds_ = new ();

    /// <summary>
    /// Checks the first active searched id, with 0 from FirstOrDefault when there is none.
    /// </summary>
    public bool IsSearchedEnemy { get => UniqueId.IsValid(SearchedEnemyFigureIds.FirstOrDefault()); }
    public IEnumerable<int> SearchedEnemyFigureIds { get => enemySearchData_.Where(kv => kv.Value.Active).Select(kv => kv.Key); }
    public int AttentionDegree { get => Template.AttentionDegree; }
    /// <summary>
    /// SearchRangeZero wins; otherwise the combat or normal variant of the template's search info.
    /// </summary>
    public SearchInfo SearchInfo
    {
      get
      {
        if(Status.HasStatusEffectActive(StatusAttributeType.SearchRangeZero))
        {
          return SearchInfo.Zero;
        }

        return Infight ? SearchInfo.CreateForInfight(Template.SearchInfo) : SearchInfo.CreateForNormal(Template.SearchInfo);
      }
    }
    public bool UseTerritory { get => ContainsAttribute(FigureAttributeType.Territorial); }
    /// <summary>
    /// Only territorial figures can be outside, measured from the start position with the template
    /// distance or the configured default.
    /// </summary>
    public bool OutsideTerritory {
      get {
        if (UseTerritory) {
          var distance = Template.TerritoryDistance > 0 ? Template.TerritoryDistance : G.FigureConfig.DefaultTerritoryDistance;
          return StartPosition.WithoutDistance(Position, distance);
        }
        return false;
      }
    }

    public bool ContainsSearchedFigures(int figureId) => enemySearchData_.ContainsKey(figureId);
    /// <summary>
    /// Reached when within either the template's alert range or the signal's own range.
    /// </summary>
    public bool CanReceiveAlertSignal(QuabetroVector3 pos, float range) {
      var distanceBool = WithinDistance(pos, Template.SearchInfo.AlertReceiveRange);
      distanceBool |= WithinDistance(pos, range);

      return distanceBool;
    }

    /// <summary>
    /// Mind control on either side ends companionship; otherwise same party or same region counts.
    /// </summary>
    public bool IsCompanion(int figureId) {
      var figure = Field.Instance.GetFigure(figureId);
      if (Status.HasStatusEffectActive(StatusAttributeType.MindControl) || figure.Status.HasStatusEffectActive(StatusAttributeType.MindControl)) {
        return false;
      }
      return IsSamePartyByFigureId(figureId) || IsSameRegion(figure.RegionType);
    }

    public bool IsSameAttackerPartyId(int partyId) => attackerPartyIds_.Contains(partyId);

    /// <summary>
    /// Checks in order: self and companions are never enemies; with ignoreDeath dead figures are
    /// not; parties that attacked this figure or its party are enemies; a figure that sees this one
    /// as an enemy is one; the relation tables decide the rest.
    /// </summary>
    public bool IsEnemy(int figureId, bool ignoreDeath = false, bool isOpponentEnemy = true) {
      // 同一の場合
      if (IsSameFigureId(figureId)) {
        return false;
      }

      // 仲間の場合
      if (IsCompanion(figureId)) {
        return false;
      }

      // Fetched only after the cheap self and companion checks.
      var figure = Field.Instance.GetFigure(figureId);
      if (ignoreDeath && figure.IsDeath) {
        return false;
      }

      // Party - 攻撃したことあるPartyはEnemy
      if (Field.Instance.HasDefaultParty(PartyId)) {
        // 個人
        if (IsSameAttackerPartyId(figure.PartyId)) {
          // Solo figures check their own attacker memory.
          return true;
        }
      }
      else {
        // Party
        foreach (var member in Party.Members) {
          // Party figures share memory: an attack on any member makes the attacker's party hostile
          // to all.
          if (member.IsSameAttackerPartyId(figure.PartyId)) {
            return true;
          }
        }
      }

      // Character / Npc - 相互が敵対している場合はEnemy
      if (isOpponentEnemy && figure.IsEnemy(Id, false, false)) {
        // The reverse check passes isOpponentEnemy as false, so it never asks back and the two
        // figures cannot recurse into each other.
        return true;
      }

      // Table relations decide hostility when nothing else did.
      return HasEnemyRelation(figure);
    }

    /// <summary>
    /// Relation tables by precedence: added relation, then override ids in order, then the
    /// template's custom id, then its base id. The first table with an entry for the other figure
    /// decides, and none means not hostile.
    /// </summary>
    public bool HasEnemyRelation(IReadOnlyFigureModel figure) {
      if (TryGetEnemyRelation(changeParams_.AddEnemyRelationChangeParam.Value, figure.Template, out var relation)) {
        return relation.Hostility;
      }
      foreach (var overrideParamId in changeParams_.OverrideEnemyRelationChangeParam.Value) {
        if (TryGetEnemyRelation(overrideParamId, figure.Template, out relation)) {
          return relation.Hostility;
        }
      }
      if (TryGetEnemyRelation(Template.CustomParamId, figure.Template, out relation)) {
        return relation.Hostility;
      }
      if (TryGetEnemyRelation(Template.BaseParamId, figure.Template, out relation)) {
        return relation.Hostility;
      }
      return false;
    }

    /// <summary>
    /// Looks up the relation table for one param id and searches it for the other figure.
    /// </summary>
    public bool TryGetEnemyRelation(string paramId, Master.FigureTemplate figureTemplate, out EnemyRelation result) {
      if (G.TryGetFigureEnemyRelationById(paramId, out var figureEnemyRelation)) {
        if (TryGetEnemyRelation(figureEnemyRelation.EnemyRelationDic, figureTemplate, out result)) {
          return true;
        }
      }
      result = null;
      return false;
    }

    /// <summary>
    /// The other figure's custom id is tried before its base id.
    /// </summary>
    public bool TryGetEnemyRelation(Dictionary<string, EnemyRelation> enemyRelation, Master.FigureTemplate figureTemplate, out EnemyRelation result) {
      if (enemyRelation.TryGetValue(figureTemplate.CustomParamId, out var customRelation)) {
        result = customRelation;
        return true;
      }
      else if (enemyRelation.TryGetValue(figureTemplate.BaseParamId, out var baseRelation)) {
        result = baseRelation;
        return true;
      }
      result = null;
      return false;
    }

    /// <summary>
    /// Needs the figure in the around-search set and visible, and in sight when useInSight is set.
    /// </summary>
    public bool IsVisibleFigureId(int figureId, bool useInSight = false) {
      foreach (var data in aroundSearchDataList_) {
        var result = data.FigureId == figureId;
        result &= data.IsVisible;
        result &= !useInSight || (useInSight && data.InSight);
        if (result) {
          return true;
        }
      }
      return false;
    }

    public bool ContainsAroundSearchFigures(int figureId) {
      foreach (var data in aroundSearchDataList_) {
        if (data.FigureId == figureId) {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Ticks each enemy's search counter once per frame.
    /// </summary>
    private void updateSearch() {
      // Search中のターゲット情報を更新
      foreach (var kv in enemySearchData_) {
        kv.Value.SearchCounter.Update();
      }
    }
    #endregion
    #region 周辺索敵
    /// <summary>
    /// Replaced wholesale by UpdateAroundFigure.
    /// </summary>
    private HashSet<AroundSearchData> aroundSearchDataList_ = new ();
    /// <summary>
    /// Ids are only added, never removed, here.
    /// </summary>
    private List<int> summonFigureIds_ = new ();
    public void UpdateSummonFigureIds(int figureId) {
      summonFigureIds_.Add(figureId);
    }
    /// <summary>
    /// Replaces the whole set with the given data.
    /// </summary>
    public void UpdateAroundFigure(IEnumerable<AroundSearchData> figureIds) {
      aroundSearchDataList_.Clear();
      // 自分自身は除く。AIでの行動予約のターゲット選択に影響するので入れてはならない
      aroundSearchDataList_.AddRange(figureIds.Where(data => !IsSameFigureId(data.FigureId)));
    }
    #endregion
    #region 計測
    #region ヘイト値
    /// <summary>
    /// Only visible figures in sight are registered.
    /// </summary>
    public void UpdateEnemySearchData(IEnumerable<AroundSearchData> figureSearchData) {
      foreach (var data in figureSearchData) {
        if (data.IsVisible && data.InSight) {
          UpdateEnemySearchData(data.FigureId);
        }
      }
    }

    /// <summary>
    /// Refreshes or registers search data for a living enemy that is not hidden from search.
    /// </summary>
    public void UpdateEnemySearchData(int figureId) {
      if (IsEnemy(figureId, true)) {
        var figure = Field.Instance.GetFigure(figureId);
        // HideFromSearch keeps the figure off this list entirely.
        if (figure.Status.HasStatusEffectActive(StatusAttributeType.HideFromSearch)) {
          return;
        }

        if (enemySearchData_.TryGetValue(figureId, out var searchData)) {
          // 非アクティブならヘイトをリセット
          if (!searchData.Active) {
            searchData.Hate = searchData.Hate.Reset();
          }
          searchData.SearchCounter.Overwrite(G.FigureConfig.ContinuousEnemySearchFrame, 0);
        }
        else { // 存在しなければ登録
          // New entries start at hate 0 with the enemy template's max hate.
          var info = new EnemySearchData.HateRecord(0, figure.Template.MaxHate);
          var table = new EnemySearchData(info, G.FigureConfig.ContinuousEnemySearchFrame);
          // Bosses and elites stay searched without timing out.
          table.InfinitySearching = figure.IsBossOrElite;
          enemySearchData_[figureId] = table;
        }
      }
    }

    /// <summary>
    /// Resets one entry in place; missing ids are ignored.
    /// </summary>
    public void ResetEnemySearchData(int figureId) {
      if (LogEnabled) {
        Logger.Info($"Reset EnemySearchData. FigureId: {figureId}", "HateList");
      }

      if (enemySearchData_.TryGetValue(figureId, out var data)) {
        data.Reset();
      }
    }

    public void ClearEnemySearchData() {
      if (LogEnabled) {
        Logger.Info($"Clear EnemySearchData", "HateList");
      }
      enemySearchData_.Clear();
    }

    /// <summary>
    /// Hate edits do nothing for ids not yet searched.
    /// </summary>
    public void SetHate(int figureId, int hateValue) {
      if (enemySearchData_.TryGetValue(figureId, out var data)) {
        enemySearchData_[figureId].Hate = data.Hate.Set(hateValue);
      }
    }

    public void AddHate(int figureId, int hateValue = 0) {
      if (enemySearchData_.TryGetValue(figureId, out var data)) {
        enemySearchData_[figureId].Hate = data.Hate.Add(hateValue);
      }
    }

    public void SubHate(int figureId, int hateValue) {
      if (enemySearchData_.TryGetValue(figureId, out var data)) {
        enemySearchData_[figureId].Hate = data.Hate.Sub(hateValue);
      }
    }

    /// <summary>
    /// Active entries only: hate plus the enemy's attention degree, floored at 1, so hate -5 with
    /// attention 2 still gives 1. Missing or inactive entries give 0.
    /// </summary>
    private int getHateValue(int figureId) {
      if (enemySearchData_.TryGetValue(figureId, out var data) && data.Active) {
        var figure = Field.Instance.GetFigure(figureId);
        // The floor keeps active enemies above the 0 used for missing ones.
        return Math.Max(data.Hate.Value + figure.AttentionDegree, 1);
      }
      return 0;
    }

    /// <summary>
    /// Picks an enemy by hate. Throws when no search data exists at all and returns 0 when no
    /// candidate remains. A single positive-hate candidate is returned before any filter applies.
    /// </summary>
    public int GetHighestHateFigure(bool notOverlapWithTarget = true, bool notOverlapWithParty = false) {
      if (enemySearchData_.Count == 0) {
        throw new InvalidOperationException($"HateRecord is empty.");
      }
      // Only active enemies with positive hate, which every active one has.
      var target = SearchedEnemyFigureIds.Where(id => getHateValue(id) > 0);
      if (target.Count() == 1) {
        return target.First();
      }

      // The party filter narrows only when it leaves at least one candidate.
      if (notOverlapWithParty) {
        var partyMember = Party.MembersWithAlive.Where(f => !f.IsSameFigureId(Id));
        var notOverlapToId = target.Where(id => !partyMember.Any(f => f.IsSameTargetFigureId(id)));
        if (notOverlapToId.Valid()) {
          target = notOverlapToId;
        }
      }

      // Excludes the current target, so this can return 0 when the only enemy is already targeted.
      if (notOverlapWithTarget) {
        target = target.Where(id => !IsSameTargetFigureId(id));
      }

      // Remaining ties are broken by angle, since the angle sort runs first and the hate sort
      // keeps that order.
      switch (target.Count()) {
        case 0: {
          return 0;
        }
        case 1: {
          return target.First();
        }
      }

      // 角度が近い順に並べた上で、ヘイト値が高い順にソート
      return SortByNearAngle(target).OrderByDescending(id => getHateValue(id)).First();
    }
    #endregion
    #region パーティー
    /// <summary>
    /// Remembered until Initialize clears it; IsEnemy reads it.
    /// </summary>
    public void AddAttackerPartyId(int partyId) {
      attackerPartyIds_.Add(partyId);
    }
    #endregion
    #region スキルヒット
    #region FigureModel保存処理になる予定の最低限の処理
    /// <summary>
    /// 最後にスキルを当てた相手のID
    /// </summary>
    public UniqueId LastHitFigureId
    {
      get;
      private set;
    } = new UniqueId(UniqueId.DEFAULT_VALUE);

    /// <summary>
    /// Read-only access to the last hit data.
    /// </summary>
    BeHitData IReadOnlyFigureModel.LastBeHitData => LastBeHitData;
    /// <summary>
    /// 指定のSkillContextIdによってダメージを受けたのなら、被ヒット部位を返す
    /// </summary>
    public string GetBeHitParts(int skillContextId) {
      // Parts are only reported for the last hit's skill context.
      if (skillContextId == LastBeHitData.SkillContextId) {
        return LastBeHitData.BeHitParts;
      }
      return string.Empty;
    }
    #endregion
    #region FigureModel保存処理にならない予定の処理
    /// <summary>
    /// SkillContextId, FrameRecord
    /// </summary>
    private Dictionary<int, FrameRecord> skillContextHistory_ = new ();
    /// <summary>
    /// Replaced by BeHit on each accepted hit.
    /// </summary>
    public BeHitData LastBeHitData = new BeHitData();
    /// <summary>
    /// スキル等によるダメージを受けた処理
    /// </summary>
    public void BeHit(BeHitData data) {
      // 経過したものはリストから除く
      var removeId = skillContextHistory_.Where(kv => kv.Value.HasElapsedFrame(Field.Frame)).Select(kv => kv.Key).ToArray();
      // Entries whose window has passed are removed first; the Add below expects CanSkillHit to
      // have refused a context whose window is still open.
      foreach (var id in removeId) {
        skillContextHistory_.Remove(id);
      }

      // The skill's own invincibility length, or the configured default when it has none.
      var skillContext = Field.Instance.GetSkillContext(data.SkillContextId);
      // The history entry starts at the current frame and lasts this long.
      var hitInvincibleFrame = skillContext.ActionSkill.HitInvincibleFrame > 0 ? skillContext.ActionSkill.HitInvincibleFrame : G.FigureConfig.HitInvincibleFrame;
      skillContextHistory_.Add(data.SkillContextId, new FrameRecord(Field.Frame, hitInvincibleFrame));
      skillContext.IncrementHitCount();
      LastBeHitData = data;
    }

    #region 外部から戻り値を得るためのデータ
    /// <summary>
    /// Refuses during a performance, while the same skill context's window is open, through a wall
    /// unless the skill ignores walls, while invincible, on a part the skill does not list (any
    /// part fails if the skill lists parts and none is given), or for an invalid context. The
    /// skill's hit scope patterns decide the rest.
    /// </summary>
    public bool CanSkillHit(int skillContextId, string hitParts = "", bool isWallBlock = false) {
      if(this.IsInPerformance)
      {
        return false;
      }
      // 同じSkillContextIdからは一定フレーム中に1回しか被ヒット判定を受けない
      if (skillContextHistory_.TryGetValue(skillContextId, out var frameRecord) && frameRecord.HasActiveFrame(Field.Frame)) {
        return false;
      }

      // Looked up only after the cheap checks.
      var skillContext = Field.Instance.GetSkillContext(skillContextId);
      // Wall blocks apply unless the skill has IgnoreWall.
      if (isWallBlock && !skillContext.ActionSkill.ContainsSkillAttribute(SkillAttributeType.IgnoreWall)) {
        return false;
      }
      // 攻撃が無敵状態では当たらない
      if (Status.HasStatusEffectActive(StatusAttributeType.Invincible)) {
        return false;
      }

      // Partsにより被ヒットするか判定する
      if (skillContext.ActionSkill.HitParts.Valid() && (string.IsNullOrEmpty(hitParts) || !skillContext.ActionSkill.HitParts.Contains(hitParts))) {
        return false;
      }

      // Validity is checked after the lookups above already used the context.
      if (!skillContext.Valid) {
        return false;
      }

      // Tested on this figure with the skill's owner as owner.
      return MatchScopePattern(skillContext.ActionSkill.HitScopePatternIdsOrDefault, skillContext.OwnerFigureId);
    }
    #endregion

    #endregion
    #endregion
    #endregion
    #region ステータス異常
    /// <summary>
    /// Built in Initialize over Statuses; reading it earlier gives null.
    /// </summary>
    public FigureStatusData Status { get; private set; }
    IReadOnlyFigureStatusData IReadOnlyFigureModel.Status => Status;
    #endregion
    #region 時限調整
    /// <summary>
    /// Combined modifiers from active statuses and party items, rebuilt by recalcChangeParam.
    /// </summary>
    private ChangeParams changeParams_ = new ChangeParams();
    /// <summary>
    /// Set by status changes, passive rebuilds and party requests; consumed by updateStatuses.
    /// </summary>
    private DirtyFlag needUpdateChangeParams_ = default;

    /// <summary>
    /// Idle override from the current change params.
    /// </summary>
    public string OverrideIdle => changeParams_.OverrideIdle.Value;
    /// <summary>
    /// 各バフ・デバフのフレームカウントを更新し、そのタイミング（両端）でデータを再計算
    /// </summary>
    private void updateStatuses() {
      // Once health is no longer exactly 1 under AvoidDeath, the Dying status is removed.
      if (!IsDying && Status.HasStatusActive("Dying")) {
        Status.ResetStatus("Dying");
      }

      // A DenyInfight effect ends combat at once.
      if (Infight && Status.HasStatusEffectActive(StatusAttributeType.DenyInfight)) {
        CancelInfight();
      }

      // Statuses that expire this frame request a recalculation when they carry params.
      foreach (var status in Statuses) {
        var beforeActive = status.Active;
        status.Update();
        if (beforeActive && !status.Active) {
          setChangeParamsUpdateRequiredFlag(status);
        }
      }

      // Party-wide requests, such as a member's passive change, are acknowledged and turned into a
      // local recalculation.
      if (Party.IsValid && Party.UpdateChangeParamsNeededMembers.TryGetValue(Id, out var isNeeded) && isNeeded) {
        Party.UpdateChangeParamsRequestHandled(Id);
        needUpdateChangeParams_ = DirtyFlag.ApplyDirty();
      }

      // One recalculation per frame at most, after all the flags above.
      if (needUpdateChangeParams_.Flag) {
        recalcChangeParam();
      }
    }

    private void buildAmuletStatus() {
      // 一度すべてリストから除去しておいて、再度詰め直しを行うことで、外しているアクセサリの効果を切る。
      Status.ClearPassive();

      // アクセサリ効果の再反映
      foreach (var item in Inventory.Amulets.Where(item => !item.Sealed)) {
        // Sealed amulets contribute no passive.
        Status.AddPassiveStatus(item.Template.Passive, false);
      }

      // Passive skill slots add the passive of the node the current stats unlock.
      foreach (var slotData in Inventory.SkillSlot.SlotData) {
        if (slotData.CurrentEquipItemSlotType == SkillSlotData.Types.SlotType.Passive) {
          var skillTable = GetCurrentSkillTreeNode(slotData.Item);
          Status.AddPassiveStatus(skillTable.Passive, false);
        }
      }

      // パーティメンバーの変更ステータスを更新
      if (Party.IsValid) {
        // Party members also read this figure's items, so they are asked to recalculate.
        Party.RequestUpdateChangeParamsForMembers();
      }
      // This figure recalculates on its next status update.
      needUpdateChangeParams_ = DirtyFlag.ApplyDirty();
    }

    /// <summary>
    /// Rebuilds changeParams_ and applies the side effects that depend on it.
    /// </summary>
    private void recalcChangeParam() {
      calcChangeParams(changeParams_, Statuses);
      afterUpdateChangeParams();
    }

    /// <summary>
    /// Preview copy: live non-passive statuses plus the given passives, in a fresh ChangeParams.
    /// </summary>
    private ChangeParams calcChangeParamsWithPassives(List<StatusData> passives) {
      var changeParams = new ChangeParams();
      calcChangeParams(changeParams, Statuses.Where(status => status.Category != StatusData.Types.Category.Passive).Concat(passives).ToList());
      return changeParams;
    }

    /// <summary>
    /// Reset, then active statuses, then item params from every party member, this figure included;
    /// without a party only this figure's items.
    /// </summary>
    private void calcChangeParams(ChangeParams changeParams, List<StatusData> statuses) {
      changeParams.Reset();
      reflectStatusChangeParams(changeParams, statuses);
      // Party items can target Self, Player or Party, so all members' items are read.
      if (Party.IsValid) {
        reflectFiguresChangeParams(changeParams, Party.Members);
      }
      else {
        reflectFiguresChangeParams(changeParams, this);
      }
    }

    /// <summary>
    /// Statuses without params never force a recalculation.
    /// </summary>
    private void setChangeParamsUpdateRequiredFlag(StatusData status) {
      if (status.Template.Params.Count == 0) {
        return;
      }
      needUpdateChangeParams_ = DirtyFlag.ApplyDirty();
    }

    /// <summary>
    /// Each active status applies its params scaled by its count.
    /// </summary>
    private void reflectStatusChangeParams(ChangeParams changeParams, List<StatusData> statuses) {
      for (var i = 0; i < statuses.Count; i++) {
        if (statuses[i].Active) {
          changeParams.Update(statuses[i].Template.Params, statuses[i].Count);
        }
      }
    }

    /// <summary>
    /// Item params apply by type: Self when this figure owns the item, Player when this figure is
    /// the player, Party when the owner is in this figure's party. Other types apply nothing.
    /// </summary>
    private void reflectItemChangeParams(ChangeParams changeParams, List<Master.ItemChangeParam> itemChangeParams, int figureId, int count) {
      foreach (var itemChangeParam in itemChangeParams) {
        var matched = false;
        switch (itemChangeParam.Type) {
          case Master.ItemChangeParam.Types.Type.Self: {
            matched = IsSameFigureId(figureId);
            break;
          }
          case Master.ItemChangeParam.Types.Type.Player: {
            matched = IsPlayer;
            break;
          }
          case Master.ItemChangeParam.Types.Type.Party: {
            matched = IsSamePartyByFigureId(figureId);
            break;
          }
        }
        if (matched) {
          changeParams.Update(itemChangeParam.Params, count);
        }
      }
    }

    /// <summary>
    /// The owner id defaults to this figure when none is given.
    /// </summary>
    private void reflectItemsChangeParams(ChangeParams changeParams, IEnumerable<IReadOnlyItemData> items, int id = 0) {
      foreach (var item in items) {
        reflectItemChangeParams(changeParams, item.Template.ChangeParams, UniqueId.IsValid(id) ? id : Id, item.Count);
      }
    }

    /// <summary>
    /// Every figure in the list contributes its items.
    /// </summary>
    private void reflectFiguresChangeParams(ChangeParams changeParams, IEnumerable<IReadOnlyFigureModel> figures) {
      foreach (var figure in figures) {
        reflectFiguresChangeParams(changeParams, figure);
      }
    }

    /// <summary>
    /// Passive skill slots add the node's params once each; unique amulets add theirs scaled by
    /// item count.
    /// </summary>
    private void reflectFiguresChangeParams(ChangeParams changeParams, IReadOnlyFigureModel figure) {
      foreach (var slotData in figure.Inventory.SkillSlot.SlotData) {
        if (slotData.Item.Template.SlotType == SkillSlotData.Types.SlotType.Passive) {
          var skillTable = figure.GetCurrentSkillTreeNode(slotData.Item);
          reflectItemChangeParams(changeParams, skillTable.ChangeParams, figure.Id, 1);
        }
      }
      // Unique amulets count here even when sealed; only buildAmuletStatus skips sealed ones.
      reflectItemsChangeParams(changeParams, figure.Inventory.UniqueAmulets, figure.Id);
    }

    /// <summary>
    /// Clears the recalculation flag first, then pushes item max counts, rebuilds extra combat
    /// actions only when they changed, and sets or clears the combat action override.
    /// </summary>
    private void afterUpdateChangeParams() {
      needUpdateChangeParams_ = DirtyFlag.ClearDirty();
      // Each item id gets its max count from the change params.
      foreach (var kv in changeParams_.ItemMaxCount.Value) {
        Inventory.ItemBox.SetItemMaxCount(kv.Key, kv.Value);
      }

      // Skipped when the extra action list is unchanged, avoiding a rebuild every recalculation.
      if (changeParams_.ExtraCombatAction.ChangedFromBefore) {
        setExtraCombatAction();
      }

      // An empty override restores normal combat actions.
      if (string.IsNullOrEmpty(changeParams_.OverrideCombatAction.Value)) {
        CombatActionData.ClearOverwriteCombatAction();
      }
      else {
        CombatActionData.SetOverwriteContext(new CommonCombatActionContext(changeParams_.OverrideCombatAction.Value));
      }
    }
    #endregion
  }
}
