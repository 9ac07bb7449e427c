/*
 * Holds the shared state of a figure: the view model that owns its data and display, the parts
 * taken from its model, the destroy token and the animation frame event subject. Figure data is
 * read through the view model on every access, so nothing here works before it is injected.
 * GetFaceDir probes for ground around the direction-correction centre with short raycasts. The
 * push box structures cache its collision mask and hold reusable overlap buffers.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Cysharp.Threading.Tasks;
using Cysharp.Threading.Tasks.Linq;
using UnityEngine;
using UniRx;
using Command;
using Master;
using UnityEngine.Playables;
using UnityEngine.Animations;
using CharacterSystem;
using Quabetro.Middleware;
using Quabetro.ShaderBase;
using Quabetro.BehaviorDesigner;
using Game;
using Pathfinding;
using Zenject;
using TELSALIA;

public partial class Figure : MonoBehaviour, IReadOnlyFigure, ISyncPosition
{

    #region フィールド

    //-----------------------------------------
    // 表示と同期は表示用のビューモデルに任せる
    //-----------------------------------------
    protected IFigureViewModel figureViewModel_;
    private GameBoard gameBoard_;

    //-----------------------------------------
    // スクリプト外から使用しているもの
    //-----------------------------------------
    int IReadOnlyFigure.FigureId => figureData_.Id;
    private IReadOnlyFigureModel figureData_ => figureViewModel_.Figure;
    IReadOnlyFigureModel IReadOnlyFigure.Data => figureData_;
    public FigureTemplate Template => figureData_.Template;
    GameObject IReadOnlyFigure.GameObject => gameObject;
    public Transform Transform => transform;
    /// <summary>
    ///   <para>このフィギュアが破棄されたときに発火するトークン</para>
    /// </summary>
    public CancellationToken CancellationTokenWhenDestroyed => ctsWhenDestroyed_.Token;
    /// <summary>
    /// Cancelled in OnDestroy, so work awaiting CancellationTokenWhenDestroyed stops when the
    /// figure is destroyed.
    /// </summary>
    private CancellationTokenSource ctsWhenDestroyed_ = new CancellationTokenSource();

    /// <summary>
    /// Centre of the push box's world-space bounds, not of the root transform.
    /// </summary>
    public Vector3 CenterPosition => PushBox.bounds.center;
    /// <summary>
    /// Relies on the empty SkinnedMeshRenderer child made in Awake, so it is only valid after
    /// Awake.
    /// </summary>
    public bool Visible => visibleRenderer_.isVisible;
    private Renderer visibleRenderer_;

    //-----------------------------------------
    // AvatarInfoから取得した情報
    //-----------------------------------------
    public Collider PushBox { get; private set; }
    public Rigidbody Rigidbody { get; private set; }
    public RichAI RichAIAgent { get; private set; }
    public BlackBoard BlackBoard { get; private set; } = new BlackBoard();
    public Seeker Seeker { get; private set; }
    public AIDestinationSetter DestinationSetter { get; private set; }
    public AvatarInfo Avatar { get; private set; }
    public CharacterAnimator CharaAnime { get; private set; }
    public AimingPartsInfo AimingInfo { get; private set; }

    // 方向補正用のオブジェクトに割り当てられたTransform
    public Transform CorrectDirCenter { get; private set; }
    public IObservable<AnimationFrameEvent> OnAnimationFrameEvent => animationFrameEventSubject_;
    /// <summary>
    /// Handed to the animator's state machine behaviours on every enable and subscribed to in
    /// Start.
    /// </summary>
    private Subject<AnimationFrameEvent> animationFrameEventSubject_ = new Subject<AnimationFrameEvent>();
    public EffectSystemCharacterAnimation EffectCharacterAnimation { get; private set; }
    #endregion


    #region メソッド
    public Vector3 SyncPosition => figureData_.Position.ToUnity();
    public enum FaceDir
    {
        Stand,
        Up,
        Down,
        Left,
        Right,
    }
    /// <summary>
    /// The checks run in order and the first ground hit wins. A vertical body reports Up for ground
    /// behind it and Down for ground ahead; any other body reports Down for ground along its up
    /// axis. After that, ground to the right gives Right, ground to the left gives Left, and
    /// otherwise Stand. For example, a vertical body with ground both ahead and to its right gives
    /// Down.
    /// </summary>
    public FaceDir GetFaceDir()
    {
        if (Avatar.BodyDir == AvatarPartsInfo.BodyDirType.Vertical)
        {
            if (isRaycastHitGround(CorrectDirCenter.position, -CorrectDirCenter.forward))
            {
                return FaceDir.Up;
            }
            if (isRaycastHitGround(CorrectDirCenter.position, CorrectDirCenter.forward))
            {
                return FaceDir.Down;
            }
        }
        else
        {
            if (isRaycastHitGround(CorrectDirCenter.position, CorrectDirCenter.up))
            {
                return FaceDir.Down;
            }
        }

        if (isRaycastHitGround(CorrectDirCenter.position, CorrectDirCenter.right))
        {
            return FaceDir.Right;
        }
        else if (isRaycastHitGround(CorrectDirCenter.position, -CorrectDirCenter.right))
        {
            return FaceDir.Left;
        }

        return FaceDir.Stand;
    }
    private bool isRaycastHitGround(Vector3 position, Vector3 direction)
    {
        var ray = new Ray(position, direction);
        // Only hits within 0.5 units on the field layers count, and of those only colliders tagged
        // MapGround are treated as ground.
        if (Physics.Raycast(ray, out var hitInfo, 0.5f, LayerTagPack.FieldLayerMask))
        {
            if (hitInfo.collider.CompareTag("MapGround"))
            {
                return true;
            }
        }

        return false;
    }


    // 押し合い判定の基本情報を保存するデータ
    private struct PushBoxCollisionInfo{
        private bool isInited_;
        private LayerMask maskCache_;
        /// <summary>
        /// Computes the mask from the push box's object on first use and returns the cached value
        /// afterwards; once cached, the pushbox argument no longer affects the result.
        /// </summary>
        public LayerMask GetPushBoxCollisionLayerMask(Collider pushbox)
        {
            if(!isInited_){
                maskCache_ = pushbox.gameObject.GetCollisionalLayerMask();
                isInited_ = true;
            }
            return maskCache_;
        }
        /// <summary>
        /// Clears the flag and recomputes at once, so a changed push box layer is picked up.
        /// </summary>
        public void UpdatePushBoxCollisionLayerMask(Collider pushbox){
            isInited_ = false;
            GetPushBoxCollisionLayerMask(pushbox);
        }
    }
    /// <summary>
    /// A mutable struct held in a field: calls made through the field change it in place, which the
    /// caching depends on.
    /// </summary>
    private PushBoxCollisionInfo pushBoxCollisionInfo_ = new PushBoxCollisionInfo();
    // なんかやらしんだけど，GCが走らない為に，配列メモリを静的に確保しています．
    private Collider[] overlapResultBuffer_ = new Collider[30];
    /// <summary>
    /// Cleared and refilled by every GetPushBoxOverlapCollider call, so a returned list is only
    /// valid until the next query.
    /// </summary>
    private List<Collider> overlapResultList_ = new List<Collider>();
    #endregion
    private IFogOfWarInfo fogOfWarInfo_ = null;    // エネミーのみ使用
    /// <summary>
    /// These handlers call fogOfWarInfo_ without a null check, so they may only be used while it is
    /// set.
    /// </summary>
    private void exitFogOfWarOnBeHit(bool _) => fogOfWarInfo_.ExitFogOfWarOnce();    // 攻撃を受けた
    private void exitFogOfWarOnAlertSignal(AlertSignalResponse _) => fogOfWarInfo_.ExitFogOfWarOnce();   // アラート信号
    private void exitFogOfWarOnBehaviorSignal(BehaviorSignalResponse _) => fogOfWarInfo_.ExitFogOfWarOnce(); // 行動信号
}
