/*
 * Starts three jobs in the same frame on a private scheduler, and logs when each is queued and
 * when it finishes. The scheduler runs them in call order A, B, C, so the done lines arrive one
 * after another.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

public class UniTaskSchedulerTest
{
   private UniTaskScheduler scheduler_ = new UniTaskScheduler();

   public void Test()
   {
       Debug.Log("Test");

       TaskA().Forget();
       TaskB().Forget();
       TaskC().Forget();
   }

   private async UniTask TaskA()
   {
       // Random.Range with int arguments excludes the upper bound, so each job waits 40 to 59
       // frames.
       var rand = Random.Range(40,60);
       // The frame number is captured before queuing, so all three ids show the same frame.
       var id   = $"[{Time.frameCount}] {nameof(TaskA)} {rand}";
       var func = new UniTaskScheduler.UniTaskFunc(()=> UniTask.DelayFrame(rand));

       Debug.Log($"await {id}");
       await scheduler_.AddUnitask(func);
       Debug.Log($"{id} done");
   }

   private async UniTask TaskB()
   {
       var rand = Random.Range(40, 60);
       var id   = $"[{Time.frameCount}] {nameof(TaskB)} {rand}";
       var func = new UniTaskScheduler.UniTaskFunc(() => UniTask.DelayFrame(rand));

       Debug.Log($"await {id}");
       await scheduler_.AddUnitask(func);
       Debug.Log($"{id} done");
   }

   private async UniTask TaskC()
   {
       var rand = Random.Range(40, 60);
       var id   = $"[{Time.frameCount}] {nameof(TaskC)} {rand}";
       var func = new UniTaskScheduler.UniTaskFunc(() => UniTask.DelayFrame(rand));

       Debug.Log($"await {id}");
       await scheduler_.AddUnitask(func);
       Debug.Log($"{id} done");
   }
}
