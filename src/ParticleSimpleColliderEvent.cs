/*
 * Turns particle collisions with objects of chosen tags into events and, through SpawnEffect, into
 * a limited number of spawned effects. OnParticleCollision raises PerEvent for each intersection
 * and EventOnce once with the first. SpawnEffect gates each spawn on a remaining allowance, a
 * percentage roll and, optionally, distance from recent spawn points. Each spawn uses one unit of
 * allowance, and coolDown, scheduled with Invoke, gives it back and drops the oldest recorded
 * point.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;
public class ParticleSimpleColliderEvent : MonoBehaviour
{
    [HeaderAttribute("コリジョン判定用のパーティクル")]
    public ParticleSystem particleSystem;
    
    public List<ParticleCollisionEvent> collisionEvents;
    
    [HeaderAttribute("生成したいエフェクト")]
    public string SpawnEffectName;
    
    [HeaderAttribute("パーティクル生成の下限と上限")]
    public Vector2Int EffectSpawnRange;
    
    public float EffectSpawnRecoverTime = 0;

    [HeaderAttribute("エフェクト作成の位置を重複しないようにする")] 
    public bool UseAvoidSpawnEffectAtSamePosition = false;

    [HeaderAttribute("ずれる範囲")]
    public float AvoidRange = 5f;
    
    [HeaderAttribute("コリジョン判定が発生する度にパーティクルごとに指定のイベントを呼ぶ（負荷が重い）")]
    public UnityEvent<Vector3> PerEvent;
    
    [HeaderAttribute("コリジョン判定が発生する度に指定のイベントを呼ぶ（負荷が軽い）")]
    public UnityEvent<Vector3> EventOnce;
    
    // イベント呼んで問題ないタグ
    public List<string> InterationTag = new List<string>(){"MapGround","MapWall","MapTransparentWall"};
    
    [HeaderAttribute("パーティクル出すの確率")]
    [RangeAttribute(0,100)]
    public int SpawnEffectProbability = 30;

    private Queue<Vector3> spawnPosition_ = new Queue<Vector3>();
    private int allowSpawnEffectCount = 0;

    private void Awake()
    {
        if (this.particleSystem == null)
        {
            this.particleSystem = GetComponent<ParticleSystem>();
        }
        if (this.particleSystem == null)
        {
            // Destroy is deferred, so the rest of Awake still runs.
            UnityEngine.Object.Destroy(this);
        }
        
        collisionEvents = new List<ParticleCollisionEvent>();
        // Random.Range with ints excludes the maximum: a range of (2,5) gives an allowance of 2, 3
        // or 4.
        allowSpawnEffectCount = Random.Range(EffectSpawnRange.x, EffectSpawnRange.y);
    }

    public void OnParticleCollision(GameObject other)
    {
        if (!InterationTag.Contains(other.tag))
        {
            return;
        }
        //衝突時、パーティクルの各個に対して衝突イベントが生成されるが
        //衝突したパーティクルの数つまり交差点の点がリストで返されるため要素数を求める
        var numCollisionEvents = particleSystem.GetCollisionEvents(other, collisionEvents);
        // Zero doubles as "nothing chosen yet", so an intersection exactly at the origin is passed
        // over, and EventOnce receives zero when there were no events.
        var targetEffectSpawnPos = Vector3.zero; 
        for (int i = 0; i < numCollisionEvents; i++)
        {
            // 交点を取得
            var intersectionPosition = collisionEvents[i].intersection;
            intersectionPosition.y = other.transform.position.y;
            PerEvent?.Invoke(intersectionPosition);
            // すでに選択したら飛ばす
            if (targetEffectSpawnPos != Vector3.zero)
            {
                continue;
            }
            // 最初の交点を選択（Y軸は地表面に合わせ済み）
            
            targetEffectSpawnPos = intersectionPosition;
        }
        
        EventOnce?.Invoke(targetEffectSpawnPos);

    }

    public void SpawnEffect(Vector3 intersectionPosition)
    {
        spawnEffect(intersectionPosition).Forget();
    }


    private async UniTaskVoid spawnEffect(Vector3 intersectionPosition)
    {
        // Both checks always run, so the random roll is used up even when the position test fails.
        var canSpawn = checkCanSpawnEffect();
        canSpawn &= checkAvoidSpawnEffectAtSamePosition(intersectionPosition);
        if (!canSpawn) { return; } 
        
        var effect = await Singleton<Toybox>.Instance.CreateEffect(SpawnEffectName, this.GetCancellationTokenOnDestroy(), null);
        effect.transform.position = intersectionPosition;
        allowSpawnEffectCount--;
        if(this.UseAvoidSpawnEffectAtSamePosition)
            spawnPosition_.Enqueue(intersectionPosition);
        // With a recover time, coolDown returns the allowance later and the point stays queued
        // until then; without one the point is removed at once and the allowance is never given
        // back.
        if (EffectSpawnRecoverTime > 0f)
        {
            base.Invoke("coolDown", EffectSpawnRecoverTime);
        }
        else
        {
            if(this.UseAvoidSpawnEffectAtSamePosition)
                spawnPosition_.Dequeue();
        }
    }

    private bool checkCanSpawnEffect()
    {
        // The roll is 0 to 99 and only values above the probability fail, so 30 passes on 31 of
        // 100 rolls and 100 always passes.
        if (allowSpawnEffectCount <= 0 || Random.Range(0, 100) > SpawnEffectProbability)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// すでにエフェクトが出現した箇所の近くでないかを判定する
    /// </summary>
    /// <param name="intersectionPosition"></param>
    /// <returns>生成してよい場合はtrue</returns>
    private bool checkAvoidSpawnEffectAtSamePosition( Vector3 intersectionPosition)
    {
        if (!UseAvoidSpawnEffectAtSamePosition)
        {
            return true;
        }
        
        foreach (var effectSpawnCenter in spawnPosition_)
        {
            var difference = effectSpawnCenter - intersectionPosition;
            
            // Squared distances avoid a square root: with AvoidRange 5, a point 3 by 4 away gives
            // 25, which is not below 25 and is allowed.
            if (difference.sqrMagnitude < (AvoidRange*AvoidRange))
            {
                return false;
            }
        }

        return true;
    }

    private void coolDown()
    {
        // All delays are equal, so each call matches the oldest queued point.
        allowSpawnEffectCount += 1;
        if(this.UseAvoidSpawnEffectAtSamePosition)
            spawnPosition_.Dequeue();
    }

    private void OnDestroy()
    {
        this.CancelInvoke();
    }
    
}
