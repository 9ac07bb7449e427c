/*
 * Runs queued async jobs one at a time in enqueue order, driven by a per-frame UniRx update.
 * AddUnitask enqueues a job and marks it pending in dic_. It then polls each frame until update
 * has run the job and set its flag, and finally removes the entry. update starts at most one job
 * per frame, and none while another is still running. UiTaskScheduler exposes one lazily created
 * shared scheduler.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;

/// <summary>
/// 
/// 登録されたUniTaskを順番に実行するクラス 
/// 
/// </summary>
public class UniTaskScheduler : IDisposable
{
    //-----------------------------
    public struct UniTaskFunc
    {
        /// <summary>
        /// A fresh Guid makes each wrapper a distinct dictionary key, even when two wrap the same
        /// delegate.
        /// </summary>
        private Guid guid_;
        public Func<UniTask> TaskFunc;

        public UniTaskFunc(Func<UniTask> func)
        {
            guid_ = Guid.NewGuid();
            TaskFunc = func;
        }
    }

    //-----------------------------
    private class UniTaskScheduleException : Exception
    {
        public UniTaskScheduleException(string msg) : base(msg)
        {
        }
    }


    //-----------------------------
    private IDisposable instance_;

    // 初期化処理
    public UniTaskScheduler()
    {
        isInUpdate_ = false;
        queue_      = new();
        dic_        = new();
        // EveryUpdate does not await the async subscriber, so update is entered again every frame;
        // isInUpdate_ keeps a second job from starting in the meantime.
        instance_   = Observable.EveryUpdate().Subscribe(async _ => await update());
    } 

    private bool isInUpdate_;

    // UniTaskを順番に実行するキュー
    Queue<UniTaskFunc> queue_;

    // await UniTaskの終了を読み取るためだけ
    Dictionary<UniTaskFunc,bool> dic_;

    // UniTaskを実行するAction
    private async UniTask update()
    {
        if (isInUpdate_)
        {
            return;
        }

        isInUpdate_ = true;
        try
        {
            // UnitaskQueueの実行
            if (0 < queue_.Count)
            {
                var func = queue_.Dequeue();
                try
                {
                    await func.TaskFunc();
                }
                finally
                {
                    // Marks completion, also when the task throws, so the waiting AddUnitask call resumes.
                    dic_[func] = true;
                }
            }
        }
        finally
        {
            isInUpdate_ = false;
        }
    }

    public async UniTask AddUnitask(UniTaskFunc func)
    {
        queue_.Enqueue(func);

        // Adding the same UniTaskFunc value again while it is still pending throws from
        // Dictionary.Add.
        dic_.Add(func, false);

        // Only the completion flag is waited on, so an exception from the job does not reach this
        // caller.
        await UniTask.WaitUntil(() => dic_[func]);

        dic_.Remove(func);
    }

    public async UniTask AddUnitask(Func<UniTask> task)
    {
        UniTaskFunc func = new UniTaskFunc(task);
        await AddUnitask(func);
    }

    /// <summary>
    /// True once every AddUnitask call has resumed and removed its entry.
    /// </summary>
    public bool IsAllTaskFinished() => dic_.Count < 1;

    public void Dispose()
    {
        // Stops the per-frame update; queued jobs are no longer started.
        instance_.Dispose();
    }
}

/// <summary>
/// 実行された順にUniTask返すsingletonクラス
/// </summary>
public class UiTaskScheduler
{
    private static UiTaskScheduler instance_;
    public  static UiTaskScheduler Instance
    {
        get
        {
            if (instance_ == null)
            { 
                instance_ = new UiTaskScheduler();
            }
            return instance_;                
        } 
    }

    public UniTaskScheduler Scheduler { get; private set; }

    private UiTaskScheduler()
    {
        Scheduler = new UniTaskScheduler();
    }
}
