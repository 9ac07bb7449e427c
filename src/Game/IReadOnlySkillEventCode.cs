/*
 * Declares the read-only parameters of one skill event command: type and frames, geometry
 * (distance, range, angles, height, direction), hitback, status ids, scope, amounts, gauge and
 * damage element, plus shortcut and item type selectors.
 */
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// スキルイベントのコマンドコードです。 <see cref="SkillEventCode"/>
    /// </summary>
    public interface IReadOnlySkillEventCode
    {
        SkillEventType Type { get; }
        /// <summary>
        /// ActiveF, StartF and ResDelayF are int frame counts, while Pow, Dist, Range, Height and
        /// Size are floats.
        /// </summary>
        int ActiveF { get; }
        int StartF { get; }
        float Pow { get; }
        float Dist { get; }
        float Range { get; }
        List<float> Deg { get; }
        float Height { get; }
        Directions Dir { get; }
        CurveType Curve { get; }
        List<string> Status { get; }
        HitbackLevel Hblv { get; }
        SkillEventCode.Types.HitbackPattern Hbpt { get; }
        string Key { get; }
        int Id { get; }
      
        string SkillId { get; }
        BaseParamType BaseParam { get; }
        IReadOnlyScopeParam Scope { get; }
        int Amount { get; }
        /// <summary>
        /// Force, Active and Show use BoolParam rather than a plain bool.
        /// </summary>
        BoolParam Force { get; }
        Ease Ease { get; }
        PointGaugeType GaugeType { get; }

        BoolParam Active { get; }
        float Size { get; }
        SkillElement DmgElem { get; }
        BoolParam Show { get; }
        List<SkillEventCode.Types.IReadOnlyExtraDamageParam> ExDmg { get; }
        int ResDelayF { get; }

        SkillEventAttribute Attr { get; }
        ItemShortcutData.Types.ShortcutType Shortcut { get; }

        ItemType ItemType { get; } // UseItemIdもあるが、UseItemTypeを追加する時に足した
        
    }
}
