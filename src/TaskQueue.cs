using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;

/// <summary>
/// Tasks queued up to run together: one after another, or all at once when parallel.
/// </summary>
public class TaskQueue
{
    readonly bool parallel_;
    readonly Queue<Func<UniTask>> tasks_ = new Queue<Func<UniTask>>();

    public TaskQueue(bool parallel) => parallel_ = parallel;

    public void Enqueue(Func<UniTask> task) => tasks_.Enqueue(task);

    /// <summary>
    /// Runs and empties the queue; a task is started only when its turn comes.
    /// </summary>
    public async UniTask RunAll()
    {
        if (parallel_)
        {
            var started = tasks_.Select(t => t()).ToArray();
            tasks_.Clear();
            await UniTask.WhenAll(started);
            return;
        }
        while (tasks_.Count > 0) await tasks_.Dequeue()();
    }
}
