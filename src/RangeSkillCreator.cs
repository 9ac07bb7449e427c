/*
 * Fires a configured skill hit box from SkillRoot, either on a timer started in Start or when
 * triggered through the object-creator or event interfaces. Each path goes through doFire, which
 * plays the optional sound and stores the created object in skillObject_. That object feeds both
 * the repeat loop's wait-for-destruction and the IsInterval check that blocks new fires while it
 * exists.
 */
using System;
using UnityEngine;
using Cysharp.Threading.Tasks;
using Quabetro.Dungeon;
using Quabetro.Protocol;
using NaughtyAttributes;
using Quabetro.RangeSkill;

// ダンジョンに設置できるスキル発生オブジェクト
// この関数を ActionEffector として使用することで、
// トラップを踏んだ時に好きなスキルを発動できる。
public class RangeSkillCreator : MonoBehaviour, IEventInvokable, ISkill, IObjectCreator, IInterval
{
    [Header("スキルの発動基準位置")]
    [Required]
    public Transform SkillRoot;

    [Header("当たったときの効果となるアクションスキルID")]
    [ValidateInput(nameof(CSharpExtensions.isNotEmpty))]
    public string ActionSkillId;

    [Header("スキルのアセット名"), ValidateInput(nameof(CSharpExtensions.isNotEmpty))]
    public string SkillPrefabName;

    [Header("スキルを SkillRoot の位置に合わせて動かす")]
    public bool SyncRoot;

    [Header("作成時にスキル発動する")]
    public bool FireWhenCreated = true;

    [Header("スキルの有効フレーム")]
    public int ActiveFrame;

    [Header("トラップが作動する対象となる ScopePattern\n※ 指定が無い場合、スキルの ScopePattern を使う")]
    public string ScopePatternId = "ActivateFloorTrap";

    [Header("一定フレームで繰り返す時に指定する")]
    public int RepeatFrame;

    [Header("スキルがなくなるのを待ってから繰り返す")]
    public bool WaitSkillObjectDestory;

    [Header("スキル発動時に再生する SE")]
    public string Se;

    IEventInvokable.SerialInfo IEventInvokable.Serial { get; set; }
    string ISkill.Id { get => ActionSkillId; set => ActionSkillId = value; }
    string ISkill.Prefab { get => SkillPrefabName; set => SkillPrefabName = value; }

    bool IObjectCreator.CanCreate => !SkillPrefabName.IsNullOrEmpty();

    GameObject skillObject_;

    GameSePlayer sePlayer_;

    void Awake()
    {
        // Without a sound name no player is created, and doFire's null-conditional call then fires
        // silently.
        if (!Se.IsNullOrEmpty())
        {
            sePlayer_ = new GameSePlayer(Se, gameObject);
        }
    }

    void Start()
    {
        if (FireWhenCreated)
        {
            firedOverTime(RepeatFrame).Forget();
        }
    }

    /// <summary>
    /// With RepeatFrame 30, this waits 30 frames, fires, optionally waits for the skill object to
    /// disappear, waits for the GameObject to be active, then starts a fresh call, so fires come
    /// about every 30 frames plus any waiting; with RepeatFrame 0 it fires once without delay.
    /// </summary>
    async UniTaskVoid firedOverTime(int frame)
    {
        if (frame > 0)
        {
            await UniTask.DelayFrame(frame, PlayerLoopTiming.Update, this.GetCancellationTokenOnDestroy());
        }
        await doFire();
        if (WaitSkillObjectDestory)
        {
            await UniTask.WaitUntil(() => skillObject_ == null, PlayerLoopTiming.PostLateUpdate, this.GetCancellationTokenOnDestroy());
        }
        if (RepeatFrame > 0)
        {
            await UniTask.WaitUntil(() => gameObject.activeSelf, PlayerLoopTiming.PostLateUpdate, this.GetCancellationTokenOnDestroy());
            firedOverTime(RepeatFrame).Forget();
        }
    }

    async UniTask doFire()
    {
        // Blocks timer and external fires alike while a previous skill object still exists and
        // WaitSkillObjectDestory is set.
        if (((IInterval)this).IsInterval) return;
        sePlayer_?.Play();
        skillObject_ = await FigureHitBox.CreateSkill(ActionSkillId, SkillPrefabName, SkillRoot, this.GetCancellationTokenOnDestroy(), SyncRoot, ActiveFrame);
    }

    async UniTask IObjectCreator.Invoke(IReadOnlyFigure figure, Vector3 effectPosition)
    {
        // The effect position is not used; the skill spawns at SkillRoot, and only figures
        // matching ScopePatternId trigger it.
        if (figure.Data.MatchScopePattern(ScopePatternId))
        {
            await doFire();
        }
    }

    async UniTask IObjectCreator.Invoke(Vector3 createPosition)
    {
        await doFire();
    }

    void IEventInvokable.InvokeEvent(string eventName, IReadOnlyFigure figure, object by)
    {
        (this as IObjectCreator)?.Invoke(figure, default(Vector3)).Forget();
    }

    public void Disable() { }

    public void Enable() { }

    int IInterval.Interval { get; set; }
    int IInterval.StartTime { get; set; }

    bool IInterval.IsInterval => WaitSkillObjectDestory && !skillObject_.IsNull();
}
