/*
 * Drives a big magic-circle animation from one plan task's progress and from the party plan's
 * completion, replaying hint volume objects at each stage. Awake starts the idle state and
 * subscribes to both player streams for the life of this object. Both handlers share
 * magicCircleCompleted, so once the party plan is reported complete, a later progress of 1 no
 * longer restarts the 100 state.
 */
using Game;
using NaughtyAttributes;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public class ChantMagicCircleWithCenter : MonoBehaviour
{
    public int PlanTaskId;
    public Animator Animator;
    [Serializable]
    public struct VolumeChangeInfo
    {
        public float Process;
        public GameObject Volume;
    }
    public List<VolumeChangeInfo> VolumeChangeHint;
    bool magicCircleCompleted = false;

    void Awake()
    {
        Animator.Play("043_BigMagicCircleIdle");

        //魔法陣進捗用
        Quabetro.Middleware.GameMaster.Player.OnUpdateRequiredPlanTask.Subscribe(res =>
        {
            foreach (var task in res)
            {
                //進捗状況更新
                if (task.PlanTaskId == PlanTaskId)
                {
                    // Progress is matched by exact float equality, so only values of exactly 0.5,
                    // 0.75 and 1 change anything; 0.75 replays the hints registered at 0.5, not
                    // its own.
                    switch (task.Progress)
                    {
                        case 0.5f:
                            volumeChange(task.Progress);
                            Animator.Play("043_BigMagicCircle50");
                            break;

                        case 0.75f:
                            volumeChange(0.5f);
                            Animator.Play("043_BigMagicCircle75");
                            break;

                        case 1f:
                            // Skipped while the base layer is already in the 100 state or after
                            // party completion, so repeated updates at 1 do not restart it.
                            if (!Animator.GetCurrentAnimatorStateInfo(0).IsName("043_BigMagicCircle100") && magicCircleCompleted == false)
                            {
                                volumeChange(task.Progress);
                                Animator.Play("043_BigMagicCircle100");
                            }
                            break;
                    }
                }
            }
        }).AddTo(gameObject);

        //パーティプランクリア
        Quabetro.Middleware.GameMaster.Player.OnPartyPlanCompleted.Subscribe(res =>
        {
            magicCircleCompleted = res;
            if(magicCircleCompleted)
            {
                volumeChange(2);
                Animator.Play("043_BigMagicCircleReady");
            }
        }).AddTo(gameObject);
    }

    /// <summary>
    /// Restarts each hint volume whose Process equals the given value exactly by deactivating and
    /// then reactivating it; party completion passes 2.
    /// </summary>
    void volumeChange(float process)
    {
        if (VolumeChangeHint == null)
            return;

        if (VolumeChangeHint.Count > 0)
        {
            foreach (var vol in VolumeChangeHint)
            {
                if(vol.Process == process)
                {
                    vol.Volume.SetActive(false);
                    vol.Volume.SetActive(true);
                }
            }
        }
    }
}
