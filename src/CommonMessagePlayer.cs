/*
 * Shows server-sent dialogue messages in one shared MessageDialogue, sized and placed by per-type
 * tables built in the constructor. TryAddToShowList drops a message whose text matches the newest
 * pending one, records it and queues ShowMessage on the UI task scheduler. ShowMessage displays
 * the message, can hide it after a timed delay, and then removes it from the pending list. Each
 * ShowMessage cancels the previous message's delay, so only the latest message controls when the
 * dialogue hides.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Command;
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using UnityEngine;


public class CommonMessagePlayer
{
    [Serializable]
    public struct SizeInfo
    {
        [Label("サイズタイプ"), AllowNesting]
        public ShowMessageResponse.Types.MessageSize SizeType;
        [Label("サイズデータ"), AllowNesting]
        public Vector2 SizeXyInfo;
    }

    [Serializable]
    public struct LocationInfo
    {
        [Label("位置タイプ"), AllowNesting]
        public ShowMessageResponse.Types.MessageLocation LocationType;
        [Label("位置データ"), AllowNesting]
        public Vector2 LocationXyInfo;
    }

    /// <summary>
    /// Holds the hide delay of the message shown last; it is cancelled and replaced on every
    /// ShowMessage call.
    /// </summary>
    private CancellationTokenSource cancelMessage;
    
    private MessageDialogue messageDialogue_;
    
    public bool IsShowing => messageDialogue_.IsShowing;
    private Dictionary<ShowMessageResponse.Types.MessageSize, SizeInfo> sizeSettingDic_ = new();
    private Dictionary<ShowMessageResponse.Types.MessageLocation, LocationInfo> locationSettingDic_ = new();
    /// <summary>
    /// Messages that were added but have not finished, in arrival order; only the last entry is
    /// compared for duplicates.
    /// </summary>
    private List<ShowMessageResponse> showMessageList_ = new();
    public CommonMessagePlayer(List<SizeInfo> sizeInfo,List<LocationInfo> localInfo,MessageDialogue messageDialogue)
    {
        // Dictionary.Add throws on a repeated key, so each size type, and below each location
        // type, must appear only once in its list.
        foreach (var si in sizeInfo)
        {
            sizeSettingDic_.Add(si.SizeType, si);
        }

        foreach (var location in localInfo)
        {
            locationSettingDic_.Add(location.LocationType, location);
        }

        messageDialogue_ = messageDialogue;
    }
    
    public void TryAddToShowList(ShowMessageResponse res)
    {
        //最後のメッセージ内容が同じなら表示しない
        if (showMessageList_.Count > 0 && showMessageList_.Last().Message == res.Message)
        {
            return;
        }
        // The message is recorded before it is queued, so a repeat of this text that arrives while
        // it is still pending is dropped.
        showMessageList_.Add(res);
        UiTaskScheduler.Instance.Scheduler.AddUnitask(()=> ShowMessage(res)).Forget();
    }

    public async UniTask ShowMessage(ShowMessageResponse res)
    {
        cancelMessage?.Cancel();
        cancelMessage = new CancellationTokenSource();
        
        messageDialogue_.ShowMessage(-1);
        messageDialogue_.SetMessage(res.Message,res.Icon);
        
        setSize(res.MessageSize);
        setLocation(res.MessageLocation);

        if (res.ShowSecond > 0)
        {
            // The wait ignores time scale, so ShowSecond 2.5 waits 2500 ms of real time; a zero or
            // negative value leaves the dialogue open with no timed hide.
            await UniTask.Delay((int)(res.ShowSecond * 1000), true, PlayerLoopTiming.FixedUpdate, cancelMessage.Token);
            messageDialogue_.HideMessage();
        }
        
        showMessageList_.Remove(res);
    }
    
    private void setSize(ShowMessageResponse.Types.MessageSize sizeType)
    {
        // A size type with no entry in the table leaves the dialogue at its current size, and
        // setLocation treats a missing position the same way.
        if (sizeSettingDic_.TryGetValue(sizeType, out var size))
        {
            messageDialogue_.transform.RectTransform().SetSize(size.SizeXyInfo.x,size.SizeXyInfo.y);
        }
    }
    
    private void setLocation(ShowMessageResponse.Types.MessageLocation locationType)
    {
        if (locationSettingDic_.TryGetValue(locationType, out var location))
        {
            messageDialogue_.transform.RectTransform().SetLocalPosition(location.LocationXyInfo.x,location.LocationXyInfo.y);
        }
    }
}
