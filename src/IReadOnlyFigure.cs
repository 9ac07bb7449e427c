/*
 * Gives readers a game figure's state without setters: every member is a getter or a query method.
 * It brings together identity and model data, the generation template, a token tied to
 * destruction, physics parts, transform data, A* Pathfinding Project navigation components, a
 * behaviour blackboard, and animation, avatar and aiming info. Its sync position comes from
 * ISyncPosition. Holders of this interface can still change the Unity objects it returns, such as
 * Rigidbody or Transform, because those are reference types.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Cinemachine;
using Game;
using TELSALIA;
using UnityEngine;
using CharacterSystem;
using Master;
using Pathfinding;
using UniRx;

public interface IReadOnlyFigure : ISyncPosition
{
    int FigureId { get; }
    IReadOnlyFigureModel Data { get; }
    /// <summary>
    /// キャラクターの生成テンプレート
    /// 変更を加えると生成をし直す
    /// </summary>
    /// <value></value>
    FigureTemplate Template { get; }
    CancellationToken CancellationTokenWhenDestroyed { get; }
    /// <summary>
    /// 見た目情報がなければ当たり判定はない(Colliderを無効化する)
    /// </summary>
    /// <value></value>
    bool Visible { get; }
    Collider PushBox { get; }
    Rigidbody Rigidbody { get; }
    /// <summary>
    /// 削除する予定があります。AddTo で使用する場合、CancellationTokenWhenDestroyed を使ってください
    /// </summary>
    /// <value></value>
    [System.Obsolete("削除する予定があります。AddTo で使用する場合、CancellationTokenWhenDestroyed を使ってください")]
    GameObject GameObject { get; }
    Transform Transform { get; }
    Vector3 CenterPosition { get; }
    /// <summary>
    /// アニメーションフレームイベントの受信
    /// </summary>
    IObservable<AnimationFrameEvent> OnAnimationFrameEvent { get; }
    RichAI RichAIAgent { get; }
    Quabetro.BehaviorDesigner.BlackBoard BlackBoard { get; }
    Seeker Seeker { get; }
    AIDestinationSetter DestinationSetter { get; }
    AvatarInfo Avatar { get; }
    CharacterSystem.CharacterAnimator CharaAnime { get; }
    AimingPartsInfo AimingInfo { get; }
    Transform CorrectDirCenter { get; }
    List<Collider> GetPushBoxOverlapCollider(Vector3 position);
    Figure.FaceDir GetFaceDir();
    EffectSystemCharacterAnimation EffectCharacterAnimation { get; }
}
