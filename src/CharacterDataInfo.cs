/*
 * Fills a character status panel with two text groups: one for the player's base values (display
 * param 0) and one for a given status. SetStatus writes the main group, hides base entries that
 * equal the new values, and highlights main entries that differ from the base. It then rebuilds
 * the pooled buff rows and sets the two skill slots. Awake must run before either API call, since
 * it builds the setters that capture each group's normal color.
 */
using Cysharp.Threading.Tasks;
using Quabetro.Middleware;
using Game;
using NaughtyAttributes;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CharacterDataInfo : MonoBehaviour
{
    [Label("元々のデータ文字")]
    [SerializeField]
    [AllowNesting]
    DataTextStruct oriParamTexts_;
    DataTextPanelSetter oriParamTextsSetter_;
    
    [Label("データ文字")]
    [SerializeField]
    [AllowNesting]
    DataTextStruct mainParamTexts_;
    DataTextPanelSetter mainParamTextsSetter_;

    [Label("効果オブジェクトのPool")]
    [SerializeField]
    PoolBehaviour buffInfoPool_;

    [Label("スキルのリスト")]
    [SerializeField]
    [ReorderableList]
    [AllowNesting]
    List<SkillSet> SkillSetList;
    
    #region unity method
    void Awake()
    {
        // Each setter copies its struct, but the copied fields still reference the same text
        // components, so its writes reach the scene.
        mainParamTextsSetter_ = new DataTextPanelSetter(mainParamTexts_);
        oriParamTextsSetter_ = new DataTextPanelSetter(oriParamTexts_);
    }

    #endregion

    #region API
    /// <summary>
    /// プレイヤーのデフォルトをセットする
    /// </summary>
    public void SetDefaultData()
    {
        // Passing the same param to both groups makes every comparison equal, so the base group's
        // numbers are all hidden and the main group keeps its normal color.
        oriParamTextsSetter_.SetFigureParamInfo(GameMaster.Player.Figure.GetDisplayParam(0));
        SetStatus(GameMaster.Player.Figure.GetDisplayParam(0));
    }

    /// <summary>
    /// 今のステイタス設定
    /// </summary>
    public void SetStatus(DisplayFigureParam data)
    {
        mainParamTextsSetter_.SetFigureParamInfo(data);
        showDiff(data);
        setBuff(data);
        setSkillSet();
    }
    #endregion

    #region private method
    void showDiff(DisplayFigureParam data)
    {
        // Example: a base MaxHealth of 100 and a new MaxHealth of 120 leave the base Hp text "100"
        // visible and give the main Hp text "120" the highlight color. Equal values hide the base
        // entry and keep the main one in its normal color.
        oriParamTextsSetter_.HideSameValueParam(data);
        mainParamTextsSetter_.HighlightValueParam(GameMaster.Player.Figure.GetDisplayParam(0));
    }

    void setBuff(DisplayFigureParam data)
    {
        // All pooled rows are released before one row is taken for each DisplayStatusList entry.
        buffInfoPool_.ReleaseAll();

        var world = GameMaster.Player.Figure;
        foreach (var buff in data.DisplayStatusList)
        {
            var target = buffInfoPool_.CreateOrReuse();
            var infoComponent = target.GetComponentSafe<CharacterDataBuffInfo>();
            infoComponent.SetBuff(buff);
        }
    }

    void setSkillSet()
    {
        var world = GameMaster.Player.Figure;

        // Any exception here, such as a missing slot skill or a SkillSetList with fewer than two
        // entries, is logged instead of thrown. Failures inside the icon loads are not caught,
        // because those run unawaited.
        try
        {
            var attackSkill = world.Inventory.SkillSlot.AttackSkill.Template;
            var supportSkill = world.Inventory.SkillSlot.SupportSkill.Template;

            // Index 0 shows the attack skill and index 1 shows the support skill.
            SkillSetList[0].SkillNameText.text = attackSkill.Name;
            SkillSetList[1].SkillNameText.text = supportSkill.Name;

            setIcon(SkillSetList[0].SkillIcon, attackSkill.Icon).Forget();
            setIcon(SkillSetList[1].SkillIcon, supportSkill.Icon).Forget();
        }
        catch(Exception e)
        {
            Debug.LogError($"スキル設定エラー: {e}");
        }
    }

    async UniTask setIcon(Image target, string name)
    {
        // The token from GetCancellationTokenOnDestroy is cancelled when this component is
        // destroyed, and the sprite is assigned only after the load completes.
        var sprite = await Toybox.Instance.LoadItemIcon(name, this.GetCancellationTokenOnDestroy());
        target.sprite = sprite;
    }
    #endregion

    #region structs
    /// <summary>
    /// Serialized set of one group's text fields, plus the color that highlights changed values in
    /// that group.
    /// </summary>
    [Serializable]
    struct DataTextStruct
    {
        [Label("レベル")]
        [SerializeField]
        [AllowNesting]
        public TextMeshProUGUI LevelText;

        [Label("経験値")]
        [SerializeField]
        [AllowNesting]
        public TextMeshProUGUI ExpText;

        [Label("満腹度")]
        [SerializeField]
        [AllowNesting]
        public TextMeshProUGUI HungryValueText;

        [Label("Hp")]
        [SerializeField]
        [AllowNesting]
        public TextMeshProUGUI HpText;

        [Label("Mp")]
        [SerializeField]
        [AllowNesting]
        public TextMeshProUGUI MpText;

        [Label("スタミナ")]
        [SerializeField]
        [AllowNesting]
        public TextMeshProUGUI StaminaText;

        [Label("攻撃力")]
        [SerializeField]
        [AllowNesting]
        public TextMeshProUGUI AttackText;

        [Label("防御力")]
        [SerializeField]
        [AllowNesting]
        public TextMeshProUGUI DefenseText;

        [Label("ハイライト色")]
        [SerializeField]
        [AllowNesting]
        public Color HighlightColor;
    }

    [Serializable]
    struct SkillSet
    {
        [Label("スキルのアイコン")]
        [SerializeField]
        [AllowNesting]
        public Image SkillIcon;

        [Label("スキルの名前")]
        [SerializeField]
        [AllowNesting]
        public TextMeshProUGUI SkillNameText;
    }

    [Serializable]
    struct EffectObject
    {
        [Label("効果文字")]
        [SerializeField]
        [AllowNesting]
        public TextMeshProUGUI EffectDescriptionText;

        [Label("効果値")]
        [SerializeField]
        [AllowNesting]
        public TextMeshProUGUI EffectValueText;

        [Label("効果なしの線")]
        [SerializeField]
        [AllowNesting]
        public Image NotEffectLine;
    }

    class DataTextPanelSetter
    {
        DataTextStruct targetGroup_;

        Color normalColor_;

        #region method
        /// <summary>
        /// HpText's current color becomes the normal color for every field in the group, so the
        /// setter must be built before any highlight is applied, as Awake does.
        /// </summary>
        public DataTextPanelSetter(DataTextStruct target)
        {
            targetGroup_ = target;
            normalColor_ = target.HpText.color;
        }

        public void SetFigureParamInfo(DisplayFigureParam data)
        {
            // Level, experience, hunger and MP are written as fixed strings; only health, stamina,
            // attack and defense come from AfterFigureParam.
            targetGroup_.LevelText.text = "5";
            targetGroup_.ExpText.text = "10";
            targetGroup_.HungryValueText.text = "100";
            targetGroup_.HpText.text = data.AfterFigureParam.MaxHealth.ToString();
            targetGroup_.MpText.text = "100";
            targetGroup_.StaminaText.text = data.AfterFigureParam.MaxStamina.ToString();
            targetGroup_.AttackText.text = data.AfterFigureParam.Attack.ToString();
            targetGroup_.DefenseText.text = data.AfterFigureParam.Defense.ToString();
        }

        public void HideSameValueParam(DisplayFigureParam data)
        {
            // Each entry stays visible only when its text differs from the matching value. The
            // four fixed fields compare against the same strings SetFigureParamInfo writes, so a
            // group filled by it shows none of them.
            targetGroup_.LevelText.gameObject.SetActive(targetGroup_.LevelText.text != "5");
            targetGroup_.ExpText.gameObject.SetActive(targetGroup_.ExpText.text != "10");
            targetGroup_.HungryValueText.gameObject.SetActive(targetGroup_.HungryValueText.text != "100");
            targetGroup_.HpText.gameObject.SetActive(targetGroup_.HpText.text != data.AfterFigureParam.MaxHealth.ToString());
            targetGroup_.MpText.gameObject.SetActive(targetGroup_.MpText.text != "100");
            targetGroup_.StaminaText.gameObject.SetActive(targetGroup_.StaminaText.text != data.AfterFigureParam.MaxStamina.ToString());
            targetGroup_.AttackText.gameObject.SetActive(targetGroup_.AttackText.text != data.AfterFigureParam.Attack.ToString());
            targetGroup_.DefenseText.gameObject.SetActive(targetGroup_.DefenseText.text != data.AfterFigureParam.Defense.ToString());
        }

        public void HighlightValueParam(DisplayFigureParam data)
        {
            // These are the same comparisons as HideSameValueParam, applied to color instead of
            // visibility; here the caller passes the base param rather than the new one.
            targetGroup_.LevelText.SetColor(getTextColor(targetGroup_.LevelText.text != "5"));
            targetGroup_.ExpText.SetColor(getTextColor(targetGroup_.ExpText.text != "10"));
            targetGroup_.HungryValueText.SetColor(getTextColor(targetGroup_.HungryValueText.text != "100"));
            targetGroup_.HpText.SetColor(getTextColor(targetGroup_.HpText.text != data.AfterFigureParam.MaxHealth.ToString()));
            targetGroup_.MpText.SetColor(getTextColor(targetGroup_.MpText.text != "100"));
            targetGroup_.StaminaText.SetColor(getTextColor(targetGroup_.StaminaText.text != data.AfterFigureParam.MaxStamina.ToString()));
            targetGroup_.AttackText.SetColor(getTextColor(targetGroup_.AttackText.text != data.AfterFigureParam.Attack.ToString()));
            targetGroup_.DefenseText.SetColor(getTextColor(targetGroup_.DefenseText.text != data.AfterFigureParam.Defense.ToString()));
        }

        /// <summary>
        /// A differing value gets the group's HighlightColor, and an equal one gets the color
        /// captured at construction.
        /// </summary>
        Color getTextColor(bool isDiff) => isDiff ? targetGroup_.HighlightColor : normalColor_;
        #endregion
    }

    #endregion
}
