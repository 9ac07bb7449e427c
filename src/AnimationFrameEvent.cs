/*
 * Holds one animation-timed event: the frame it fires at, its kind, an optional key and id, and
 * extra option parameters. Equals compares Event, Frame, Id, Option.Parts, Key and
 * Option.ActionSkillId, and treats null and empty strings as the same. GetHashCode mixes only
 * Frame, Event and Id, so events that differ only in key or options still share a hash when used
 * as dictionary keys.
 */
using UnityEngine;

[System.Serializable]
public class AnimationFrameEvent
{
    /// <summary>
    /// イベントタイプ。Editorで ArrayのIndexも使うため、並び順ぐちゃぐちゃにするのはダメ。絶対。
    /// </summary>
    [System.Serializable]
    public enum EventType{
        ActiveByHit,                // 00
        InactiveByHit,              // 01
        ActiveByHurt,               // 02
        InactiveByHurt,             // 03
        StartByWeaponTrail,         // 04
        EndByWeaponTrail,           // 05
        ActiveByEffect,             // 06
        InactiveByEffect,           // 07
        PlaySe,                     // 08
        PlayVoice,                  // 09
        LookAtForceOn,              // 10
        SetLookAtDefault,           // 11
        SwitchRig,                  // 12
        ActiveNavmeshCut,           // 13
        InactiveNavmeshCut,         // 14
        LookAtForceOff,             // 15
        SetAsGhostHurtBox,          // 16
        SetAsHurtBox,               // 17
        ShowEmoticon,               // 18
        PlayLeftFootSe,             // 19
        PlayRightFootSe,            // 20
        TrailEffectOn,              // 21   // 武器エフェクトON
        TrailEffectOff,             // 22   // 武器エフェクトOFF
        FragmentPlay,               // 23
        FragmentRecovery,           // 24
        SetRigOn,                   // 25
        SetRigOff,                  // 26
        SetWeaponOn,                // 27
        SetWeaponOff,               // 28
        MeshOn,                     // 29
        MeshOff,                    // 30
        SetEquipmentPrefab,         // 31
        DeleteEquipmentPrefab,      // 32
        DropParts,                  // 33
        PickUpParts,                // 34
    }

    [System.Serializable]
    public class OptionParam
    {
        /// <summary>
        /// Null by default; Equals treats null and empty as the same value.
        /// </summary>
        public string ActionSkillId = null;
        public int StateHashCode = 0;

        // 部位を指定するのに使用する。値が無い場合、イベント側で部位を判定するべきである。
        public CharacterSystem.AvatarPartsInfo.AvatarPartsType Parts = CharacterSystem.AvatarPartsInfo.AvatarPartsType.None;
    }

    /// <summary>
    /// トリガーになるフレーム数(Fps60)
    /// </summary>
    public int Frame;

    /// <summary>
    /// Editor用に表示を分かりやすくする用
    /// </summary>
    public EventType Event;

    /// <summary>
    /// 判定を取る時に使用するキー（使用しないEventTypeも存在する。）
    /// </summary>
    public string Key;

    /// <summary>
    /// ActiveHurtにのみ使用する
    /// </summary>
    public int Id;

    // 拡張パラメータ
    public OptionParam Option = new OptionParam();

    public override bool Equals(object obj)
    {
        // Any other type, or null, falls back to object reference equality, which returns false
        // for null.
        var param = obj as AnimationFrameEvent;

        if (param == null)
        {
            return base.Equals(obj);
        }

        bool result = true;
        result &= param.Event == this.Event;
        result &= param.Frame == this.Frame;
        result &= param.Id == this.Id;
        // Reads Option on both sides, so a null Option throws here.
        result &= param.Option.Parts == this.Option.Parts;

        // nullかつnull、null以外かつ同値
        if (string.IsNullOrEmpty(param.Key)) {
            result &= string.IsNullOrEmpty(param.Key) == string.IsNullOrEmpty(this.Key);
        } else {
            result &= param.Key == this.Key;
        }

        // Uses the same null-or-empty rule as Key above.
        if (string.IsNullOrEmpty(param.Option.ActionSkillId)) {
            result &= string.IsNullOrEmpty(param.Option.ActionSkillId) == string.IsNullOrEmpty(this.Option.ActionSkillId);
        } else {
            result &= param.Option.ActionSkillId == this.Option.ActionSkillId;
        }

        return result;
    }

    public override int GetHashCode()
    {
        unchecked
        {
            // Example: Frame 10, Event PlaySe (8) and Id 0 give ((17*31+10)*31+8)*31 = 516305;
            // unchecked lets larger values wrap instead of throwing.
            int hash = 17;
            hash = hash * 31 + Frame;
            hash = hash * 31 + (int)Event;
            hash = hash * 31 + Id;
            return hash;
        }
    }
}
