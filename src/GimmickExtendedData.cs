using System;
using NaughtyAttributes;
using UnityEngine;

[Serializable]
public class GimmickExtendedData
{
    /// <summary>
    /// Chooses which of the payload fields below the Inspector shows. ShowIf only hides fields, so
    /// every payload stays serialized whatever Type is.
    /// </summary>
    public enum EventType
    {
        PlaySoundWhileStandby,
        PlaySoundWhenAct,
        WarpPositionWhenAct,
        PlayCharacterAnimeWhenAct,
        PlayObjectAnimeWhenAct,
        WalkWhenAct
    }

    [Serializable]
    public class WalkData
    {
        /// <summary>
        /// AllowNesting lets NaughtyAttributes draw its attributes on fields of nested serializable
        /// classes like this one.
        /// </summary>
        [Label("移動先の座標"), AllowNesting] public Transform Point;

        [Label("指定距離"), AllowNesting] public float MoveDis;

        /// <summary>
        /// Defaults to false.
        /// </summary>
        [Label("到着前に終了か？"), AllowNesting]
        public bool IsEndBeforeArrive = false;
    }
    
    [Serializable]
    public class WarpPositionData
    {
        [Label("移動先の座標"), AllowNesting] public Transform MovingPosition;
        [Label("向く方向の座標"), AllowNesting] public Transform DirPosition;
    }

    [Serializable]
    public class PlayAnimationData
    {
        [Label("アニメステート名"), AllowNesting] public string StateName;
        [Label("アニメ終了を待つ"), AllowNesting] public bool IsWait;
    }

    /// <summary>
    /// Inherits StateName and IsWait and adds only an Animator.
    /// </summary>
    [Serializable]
    public class PlayObjectAnimationData : PlayAnimationData
    {
        /// <summary>
        /// The InfoBox says an empty Animator means RootGameObject's Animator is used; this class
        /// does no such fallback itself.
        /// </summary>
        [Label("アニメーター"),InfoBox("指定が無い場合、RootGameObject の Animator を使用する"),AllowNesting]
        public Animator Animator;
    }

    /// <summary>
    /// Defaults to true; nothing in this class reads it.
    /// </summary>
    [Label("有効"), AllowNesting]
    public bool Enabled = true;

    [Label("機能"), AllowNesting]
    public EventType Type;
    /// <summary>
    /// Both sound types share one SoundName, so switching between them keeps the name.
    /// </summary>
    bool useSoundName => Type == EventType.PlaySoundWhileStandby || Type == EventType.PlaySoundWhenAct;

    [Label("サウンド名"), ShowIf(nameof(useSoundName)), AllowNesting]
    public string SoundName;

    [Label("指定座標データ"), ShowIf(nameof(Type), EventType.WalkWhenAct), AllowNesting]
    public WalkData WalkEventData;

    [Label("アニメーションデータ"), ShowIf(nameof(Type), EventType.PlayCharacterAnimeWhenAct), AllowNesting]
    public PlayAnimationData PlayAnimation;
    /// <summary>
    /// This shares its label with PlayAnimation, but ShowIf shows only the one matching Type.
    /// </summary>
    [Label("アニメーションデータ"), ShowIf(nameof(Type), EventType.PlayObjectAnimeWhenAct), AllowNesting]
    public PlayObjectAnimationData PlayObjectAnimation;

    [Label("瞬間移動データ"), ShowIf(nameof(Type), EventType.WarpPositionWhenAct), AllowNesting]
    public WarpPositionData WarpPosition;
}
