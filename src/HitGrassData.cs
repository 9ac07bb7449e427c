/*
 * Makes one grass piece react to skill hit boxes. Init binds it to a BreakableObjectOld, removes a
 * random share of its part transforms and arms OnTriggerEnter. A breaking hit subscribes OnHit to
 * the owner's GrassHitEvent, breaks the owner and disables the collider, and OnHit then pushes the
 * parts with explosion force. A static per-skill cache shared by every instance keeps breakability
 * results, so one hit box touching many pieces is judged once per time window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// ＜注意＞
// これはBreakableObjectForGrassMaskの専用のスクリプトのため
// マスク自体は普通な構造（GameObject（⇦Transform.position = 回転0）=> MeshSprayer（ここにMSが持っている） => 実際なMeshObjectとMaterials
[RequireComponent(typeof(Collider))]
public class HitGrassData : MonoBehaviour
{
    #region HIT CHECK

    // 短期間内のインタラクションの結果を記録するかどうか (0=記録しない)
    [Header("短期間内のインタラクションの結果を記録するかどうか (0=記録しない)")]
    public const float InterationCacheKeepTime = 0.5f;

    // 最後のInterationCacheを消した時間
    public static float LastInterationCacheRemoveTime = 0f; 
    // 今のインタラクションの記録
    public static Dictionary<Quabetro.RangeSkill.ISkillEntity, bool> InterationCache = new(); 
    #endregion
    
    
    public BreakableObjectOld BreakableObject { get; private set; }
    public Collider HitCollider { get; private set; }
    public GameObject GrassMask { get; private set; }
    public bool IsOnHit { get; private set; } = false;

    // Groupの容器、パーツを刷新するときが必要
    [Header("Groupの容器、パーツを刷新するときが必要")]
    public Transform GroupContainer;
    public Transform[] PartGroup;
    public int RandomReducePartGroup = 0;
    public Action<HitGrassData> RemoveEvent;
    private bool isInit_ = false;
    private Vector3 contactPosition_ = Vector3.zero;

    public void Init(BreakableObjectOld breakableObject)
    {
        BreakableObject = breakableObject;

        // Removes this piece from the owner's HitGrassDatas on destroy; if Init never ran it stays
        // null and OnDestroy does nothing.
        RemoveEvent = (i) =>
        {
            if (breakableObject.HitGrassDatas.Contains(i))
            {
                breakableObject.HitGrassDatas.Remove(i);
            }
        };

        if (HitCollider == null)
        {
            HitCollider = this.transform.GetComponent<Collider>();
        }

        if (PartGroup.Length == 0)
        {
            RefreshPartGroup();
        }
        
        doRandomReduce();
        contactPosition_ = transform.position;
        isInit_ = true;
    }

    private void doRandomReduce()
    {
        bool valid = RandomReducePartGroup > 0;
        valid = valid && PartGroup.Length > 0;
        
        if (valid)
        {
            // Indexes are drawn with repetition, so a value of 3 can pick the same part twice and
            // destroy fewer than three.
            for (int i = 0; i < RandomReducePartGroup; i++)
            {
                int idx = UnityEngine.Random.Range(0, PartGroup.Length);    
                if (PartGroup[idx] != null)
                {
                    PartGroup[idx].gameObject.Destroy();
                }
            }
            
            RefreshPartGroup(); // 消されたオブジェクトから省く
        }
    }
    
    private void RefreshPartGroup()
    {
        if (GroupContainer != null)
        {
            // GetComponentsInChildren includes GroupContainer's own transform, so the container
            // itself is also an entry of PartGroup.
            PartGroup = GroupContainer.GetComponentsInChildren<Transform>();
        }
    }
    
    private void OnTriggerEnter(Collider other)
    {
        // Only the first qualifying hit after Init counts; IsOnHit and the disabled collider both
        // block repeats.
        if (IsOnHit || !isInit_) { return; }

        bool isHitBox = other.gameObject.CompareTag("HitBox");

        if (isHitBox)
        {
            Quabetro.RangeSkill.ISkillEntity skillEntity = other.gameObject.GetComponent<Quabetro.RangeSkill.ISkillEntity>();

            if (GetInterationCache(skillEntity))
            {
                // OnHit is subscribed and the contact point is stored before ObjectBreak is
                // called; OnHit later uses that point as the explosion point.
                setInteration(skillEntity, true);
                
                BreakableObject.GrassHitEvent += OnHit;
                contactPosition_ = other.transform.position;
                BreakableObject.ObjectBreak(); // アンカーを刈る
                HitCollider.enabled = false;
            }
            else
            {
                setInteration(skillEntity, false);
            }
        }
    }

    public void OnHit(BreakableObjectOld breakableObject, ForceReceiver.ExplosionForceData forceData)
    {
        if (!isInit_) { return; }
        
        IsOnHit = true;
        // The force is centred on where the hit box touched this piece, not on the point in the
        // incoming data, and it moves only the PartGroup transforms.
        forceData.ExplosionPoint = contactPosition_;

        if (breakableObject.ForceReceiver == null)
        {
            Debug.LogError($"Breakable object was not setup ForceReceiver => {breakableObject.gameObject.name}");
        }
        
        breakableObject.ForceReceiver.GetExplosionForce(forceData, PartGroup);
        
        if (this.BreakableObject.ForceReceiver.UseAutoDestroy)
        {
            Toybox.Release(gameObject);
        }
    }
    
    private void checkLastInterationTime()
    {
        // For example, if the cache was emptied at time 10.0, lookups at 10.4 reuse its entries,
        // while a lookup at 10.6 starts with an empty cache.
        if (Time.time - LastInterationCacheRemoveTime > InterationCacheKeepTime)
        {
            LastInterationCacheRemoveTime = Time.time;
            InterationCache = new Dictionary<Quabetro.RangeSkill.ISkillEntity, bool>();
        }
    }

    private void setInteration(Quabetro.RangeSkill.ISkillEntity skillEntity, bool result)
    {
        if (!InterationCache.ContainsKey(skillEntity))
        {
            InterationCache.Add(skillEntity, result);
        }
    }
    
    public bool GetInterationCache(Quabetro.RangeSkill.ISkillEntity skillEntity)
    {
        checkLastInterationTime();
        
        if (InterationCache.ContainsKey(skillEntity))
        {
            return InterationCache[skillEntity];
        }

        // Unknown entities fall back to the owner's IsBreakable check, and the caller then stores
        // that result.
        return BreakableObject.IsBreakable(skillEntity, out var _);
    }
    
    private void OnDestroy()
    {
        RemoveEvent?.Invoke(this);
    }
}
