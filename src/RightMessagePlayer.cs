/*
 * Keeps a stack of short side messages taken from an object pool. Each new message pushes the
 * visible ones up and is returned to the pool by its own completion callback. The list of live
 * messages answers the UI's query about whether any side message exists, and a hide-all event
 * moves every live message into a separate container.
 */
using System.Collections.Generic;
using System.Linq;
using Command;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;

public class RightMessagePlayer
{
    public RightMessagePlayer(PoolBehaviour messagePool, Transform hideMsgContainer)
    {
        messages_ = new List<RightMessage>();
        //現在表示しているメッセージを隠すためのコンテナ
        hideMsgContainer_ = hideMsgContainer;
        
        messagePool_ = messagePool;

        GameManager.Ui.ViewObservableEnd.RegisterAnyRightMsgGetter(() => isAnyMessageExist_);
        
        // The subscription is disposed together with the pool's GameObject.
        GameManager.Ui.ViewObservable.OnHideAllRightMessage.Subscribe(_ => hideCurrentMessages()).AddTo(messagePool_.gameObject);
    }
    
    private bool isAnyMessageExist_ => messages_.Any();
    
    private List<RightMessage> messages_;
    private PoolBehaviour messagePool_;
    private Transform hideMsgContainer_;

    private void hideCurrentMessages()
    {
        while (messages_.Count > 0)
        {
            //メッセージ取得
            var first = messages_.First();
            messages_.Remove(first);
            
            // Messages are only reparented and dropped from the list, not released; releasing them
            // stays with the callback set in pushMessage.
            first.transform.SetParent(hideMsgContainer_);
        }
    }

    public async UniTask ShowMessage(RightMessageResponse res)
    {
        var tasks = new List<UniTask>();
        // AddRange runs the Select at once, before pushMessage adds the new message, so only the
        // older messages shift up.
        tasks.AddRange(messages_.Select(msg => msg.ShiftUp()));

        tasks.Add(pushMessage(res));

        await UniTask.WhenAll(tasks);
    }
    
    private UniTask pushMessage(RightMessageResponse res)
    {
        var nextMessageInstance = messagePool_.CreateOrReuse();
        // The instance stays inactive while it is positioned and initialised, and is activated
        // further down.
        nextMessageInstance.SetActive(false);
        
        //ヒエラルキー上に作成すると、メッセージが見切れるので、pushした時点の座標で作成する
        nextMessageInstance.transform.SetPosition(messagePool_.transform.position);
        var msg =nextMessageInstance.GetComponentSafe<RightMessage>();
        messages_.Add(msg);
        msg.Init(res,()=>
        {
            
            messages_.Remove(msg);
            messagePool_.Release(nextMessageInstance);
        }).Forget();
        
        nextMessageInstance.SetActive(true);

        if (!res.Se.IsNullOrEmpty())
        {
            MonoSingleton<AudioSystem>.Instance.PlayGameUI(res.Se);
        }

        return msg.ShowMessageAsync();
    }
}
