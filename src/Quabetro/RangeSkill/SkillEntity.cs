/*
 * Acts as a range skill's hit box. Setup stores a Data record, picks a position source (by default
 * its own transform) and clears hurt-box records. Every Update copies the current forward and
 * position from PositionSynchronizer into Info, so readers of Info follow the moving source.
 * OnTriggerEnter records, per figure ID, the collider touched and the avatar part key. HasHurtHit
 * and IsBlockedByWall answer queries from that recorded state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Quabetro.RangeSkill
{
  using HurtBoxInfo = SkillEntity.HurtBoxInfo;

  /// <summary>
  /// Range skill のコライダー
  /// </summary>
  public class SkillEntity : MonoBehaviourEx, ISkillEntity
  {
    /// <summary>
    /// Plain value record. SkillContext is not stored but looked up through GameMaster.ReadField by
    /// SkillContextId on each access.
    /// </summary>
    [Serializable]
    public struct Data
    {
      public int SkillContextId;
      public Vector3 CurrentForward;
      public Vector3 CurrentPosition;

      /// <summary>
      /// All fields are default: SkillContextId 0 and zero vectors.
      /// </summary>
      public static Data Empty { get { return default(Data); } }

      /// <summary>
      /// スキルコンテキスト
      /// </summary>
      public Game.IReadOnlySkillContext SkillContext
      {
        get { return Middleware.GameMaster.ReadField.GetSkillContext(SkillContextId); }
      }

      public bool IsSameSkillContextId(int skillContextId) => skillContextId == SkillContextId;

      /// <summary>
      /// Both vectors stay zero until the first updateSkillInfo fills them.
      /// </summary>
      public Data(int skillContextId)
      {
        SkillContextId = skillContextId;
        CurrentForward = Vector3.zero;
        CurrentPosition = Vector3.zero;
      }
    }

    public struct HurtBoxInfo
    {
      public string Key;
      public Collider Collider;
    }

    /// <summary>
    /// Position source that updateSkillInfo polls every frame.
    /// </summary>
    public interface IPositionSynchronizer
    {
      Vector3 Forward { get; }
      Vector3 Position { get; }
    }

    public class PositionSynchronizerByTransform : IPositionSynchronizer
    {
      Transform positionTransform_;
      Transform forwardTransform_;

      public PositionSynchronizerByTransform(Transform positionTransform, Transform forwardTransform = null)
      {
        positionTransform_ = positionTransform;
        // With no separate forward transform, the direction comes from the same transform as the
        // position.
        forwardTransform_ = forwardTransform == null ? positionTransform : forwardTransform;
      }

      Vector3 IPositionSynchronizer.Forward
      {
        get { return forwardTransform_.forward; }
      }

      Vector3 IPositionSynchronizer.Position
      {
        get { return positionTransform_.position; }
      }
    }

    public class PositionSynchronizerByCollider : IPositionSynchronizer
    {
      Collider collider_;

      public PositionSynchronizerByCollider(Collider collider)
      {
        collider_ = collider;
      }

      Vector3 IPositionSynchronizer.Forward
      {
        get { return collider_.transform.forward; }
      }

      Vector3 IPositionSynchronizer.Position
      {
        // Uses the center of the world-space bounds, which differs from the transform position
        // when the collider is offset.
        get { return collider_.bounds.center; }
      }
    }

    /// <summary>
    /// May be assigned before Setup; Setup only creates a transform-based one when this is still
    /// null.
    /// </summary>
    public IPositionSynchronizer PositionSynchronizer;

    /// <summary>
    /// Info is a struct property, so updateSkillInfo copies it, edits the copy and writes it back.
    /// </summary>
    [field: SerializeField]
    public Data Info { get; private set; }

    public Game.IReadOnlySkillContext SkillContext
    {
      get { return Info.SkillContext; }
    }

    // key: figure ID
    private Dictionary<int, HurtBoxInfo> hurtBoxData_ = new Dictionary<int, HurtBoxInfo>();

    /// <summary>
    /// FigureId をキーと当たっているパーツ情報を値
    /// </summary>
    public IReadOnlyDictionary<int, HurtBoxInfo> HurtBoxData
    {
      get { return hurtBoxData_; }
    }

    /// <summary>
    /// 指定のキャラクターのキー部位と当たっているかどうかを判定する
    /// </summary>
    public bool HasHurtHit(int figureId)
      => hurtBoxData_.ContainsKey(figureId)
      && !string.IsNullOrEmpty(hurtBoxData_[figureId].Key);

    /// <summary>
    /// Static, so every SkillEntity shares one buffer; a single raycast keeps at most 16 hits.
    /// </summary>
    private static RaycastHit[] hitInfo_ = new RaycastHit[16];
    /// <summary>
    /// 指定した座標からスキルの位置へRayを飛ばして壁に当たったかどうか
    /// </summary>
    public bool IsBlockedByWall(Vector3 targetPosition, Transform self = null)
    {
      // Casts from the target toward the skill point raised by 0.01. The ray length is that
      // distance, so only obstacles in between count: target (0,0,0) and skill (3,0,4) give a ray
      // of length just over 5.
      var currentPos = Info.CurrentPosition;
      currentPos.y += 0.01f;
      var dir = currentPos - targetPosition;

      // Clears entries left by earlier calls, because the buffer is shared.
      AppUtil.ClearArray(hitInfo_);
      int hitCount = Physics.RaycastNonAlloc(targetPosition, dir, hitInfo_, dir.magnitude, LayerTagPack.FieldLayerMask);
      var isBlocked = hitCount > 0;

      if (self != null)
      {
        // Only buffer entry 0 is compared with self. When hitCount is 0, isBlocked is already
        // false and stays false.
        isBlocked &= self != hitInfo_[0].transform;
      }

      // Editor-only visual of the cast ray.
      Debug.DrawRay(targetPosition, dir, Color.magenta);

      return isBlocked;
    }

    /// <summary>
    /// Overwrites any earlier entry for the same figure, so the last collider entered wins. A
    /// figure not found on the board gets the key "None", which HasHurtHit treats as a non-empty
    /// key.
    /// </summary>
    public void UpdateHurtBoxInfo(Collider collider)
    {
      var figureId = AppUtil.GetFigureId(collider.gameObject);
      var key = "None";

      IReadOnlyFigure figure;
      if (GameManager.GameBoard.TryGetFigure(figureId, out figure))
        key = figure.Avatar.GetPartsKey(collider.transform);

      hurtBoxData_[figureId] = new HurtBoxInfo() { Key = key, Collider = collider };
    }

    //--- MonoBehaviour methods

    protected void Awake()
    {
      // Tag and layer are forced here, whatever the prefab set.
      tag = "HitBox";
      gameObject.SetLayer("HitBox", false);

      // The check only logs: OnTriggerEnter fires only for trigger colliders, so a non-trigger hit
      // box records nothing.
      if (GameSetting.Validate)
      {
        var col = GetComponent<Collider>();
        if (!col.isTrigger)
        {
          Logger.LogError($"{transform.root.name} に設定された HitBox の IsTrigger が false です");
        }
      }
    }

    /// <summary>
    /// Info is set first; updateSkillInfo then overwrites its vectors from the synchronizer, and
    /// the hurt-box records are cleared so entries from an earlier setup do not carry over.
    /// </summary>
    public void Setup(Data skillInfo)
    {
      Info = skillInfo;

      if (PositionSynchronizer == null)
      {
        PositionSynchronizer = new PositionSynchronizerByTransform(transform);
      }

      updateSkillInfo();
      hurtBoxData_.Clear();
    }

    private void Update()
    {
      updateSkillInfo();
    }

    private void updateSkillInfo()
    {
      // Before Setup there may be no synchronizer, so Update does nothing until then.
      if (PositionSynchronizer == null) { return; }
      var info = Info;
      info.CurrentForward = PositionSynchronizer.Forward;
      info.CurrentPosition = PositionSynchronizer.Position;
      Info = info;
    }

    private void OnTriggerEnter(Collider other)
    {
      // Only colliders that carry a hurt box and belong to a figure are recorded.
      if (other.HasHurtBox() && other.gameObject.IsFigure())
      {
        UpdateHurtBoxInfo(other);
      }
    }
  }
}
