/*
 * Runs one receive task per message kind and can cancel them as a group. Each ReceiveSingle call
 * is keyed by the message's ToString text; it cancels an unfinished earlier task with the same
 * key, then starts receiveFunc with a token linked to the shared source and to the component's
 * destroy token. CancelReceive cancels that shared source, stopping every task registered so far,
 * and replaces it so later registrations start live.
 */
using System.Collections.Generic;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;

public class AsyncMessageReceiver
{
    /// <summary>
    /// The shared source is created on first use, so this token can be read before any
    /// ReceiveSingle or CancelReceive call.
    /// </summary>
    public CancellationToken ReceiveToken {
        get {
            if (receiveCts_ is null)
            {
                createReceiveCts();
            }
            return receiveCts_.Token;
        }
     }
     
    private UnityEngine.Component component_ = null;

    public AsyncMessageReceiver(UnityEngine.Component component)
    {
        component_ = component;
    }
    
    
    #region TokenPool
    /// <summary>
    ///   <para>受信機能ごとに対応したキャンセルソース</para>
    /// </summary>
    private Dictionary<string,CancellationTokenSource> singleReceiveCts_  = new Dictionary<string,CancellationTokenSource>();
    
    /// <summary>
    ///   <para>受信機能ごとに割り当てた受信タスク</para>
    /// </summary>
    private Dictionary<string,UniTask> singleReceiveTask_ = new Dictionary<string,UniTask>();
    /// <summary>
    ///   <para>そのコメント一斉受信用のキャンセルソース</para>
    /// </summary>
    private CancellationTokenSource receiveCts_ = null;
    /// <summary>
    ///   <para>単一受信を任意の数受け取れるようにします。内部で登録した当該受信を行うタスクを停止して受信した関数を実行するので、登録する受信メソッドはキャンセレーショントークンをみること</para>
    /// </summary>
    public void ReceiveSingle<T>(T message,System.Func<T,CancellationToken,UniTask> receiveFunc) where T:Google.ProtocolBuffers.Message
    {
        if(receiveCts_ is null){
            createReceiveCts();
        }
        string messageDetail = message.ToString();

        // A task that already succeeded is left alone; any other status, including one still
        // running, has its source cancelled before both entries for the key are overwritten.
        if(singleReceiveTask_.TryGetValue(messageDetail,out var task)){
            if(task.Status != UniTaskStatus.Succeeded){
                singleReceiveCts_[messageDetail].Cancel();
            }
        }
        singleReceiveCts_[messageDetail] = CancellationTokenSource.CreateLinkedTokenSource(receiveCts_.Token,this.component_.GetCancellationTokenOnDestroy());
        singleReceiveTask_[messageDetail] = receiveFunc(message,singleReceiveCts_[messageDetail].Token).WithErrorHandling();
    }
    #endregion

    /// <summary>
    ///   <para>受信待機タスクをキャンセルして再セット．</para>
    /// </summary>
    public void CancelReceive()
    {
        // Before any source exists there is nothing to cancel, and none is created here.
        if(receiveCts_ is null){
            return;
        }
        receiveCts_.Cancel();
        createReceiveCts();
    }

    private void createReceiveCts(){
        receiveCts_ = CancellationTokenSource.CreateLinkedTokenSource(
                component_.GetCancellationTokenOnDestroy()
            );
    }
}
