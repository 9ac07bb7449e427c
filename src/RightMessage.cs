/*
 * Single side notification with text, an optional count and an icon, styled by its decoration
 * type. Init fills it in and waits a set number of frames, pausing whenever game time speed is
 * zero. It then calls the supplied onDestroy so the owner can remove it. ShiftUp moves the message
 * upward over several frames through a scheduler.
 */
using System;
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using UiAction;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

#nullable enable
public class RightMessage : BaseMessageDialogue
{
    [SerializeField]
    [Label("メッセージ")]
    private TextMeshProUGUI msgText_ = null!;

    [Label("アイテム数")]
    [SerializeField]
    private TextMeshProUGUI countText_ = null!;

    [Label("アイコン")]
    [SerializeField]
    private Image icon_ = null!;

    /// <summary>
    /// Together with singleMoveOffsetPerFrame_, this sets the distance of one shift: 5 frames of 8
    /// units move the message 40 units up.
    /// </summary>
    [Label("複数表示する時にメッセージの移動フレーム数")]
    [SerializeField]
    private int singleMoveFrame_;

    [Label("複数表示する時にメッセージ毎フレームの移動量")]
    [SerializeField]
    private int singleMoveOffsetPerFrame_;

    [Label("個数のグループ")]
    [SerializeField]
    private GameObject countGroup_ = null!;

    [Label("背景")]
    [SerializeField]
    private Image background_ = null!;

    [Label("Under Line")]
    [SerializeField]
    private Image underLine_ = null!;

    [Label("通用のアイコンデータ")]
    [SerializeField]
    private IconInfo normalIconInfo_;

    [Label("Under Lineのアイコンデータ")]
    [SerializeField]
    private IconInfo underLineIconInfo_;

    /// <summary>
    /// Lifetime in counted frames; frames while game time speed is zero do not count.
    /// </summary>
    [Label("表示フレーム数")]
    [SerializeField]
    private int displayFrame_;

    private UniTaskScheduler shiftUpScheduler_ = new UniTaskScheduler();

    public async UniTaskVoid Init(Command.RightMessageResponse res, Action onDestroy)
    {
        setMsg(res.Message, res.Count);
        await IconSetting(res.IconAddress, res.Decoration);

        for (var i = 0; i < displayFrame_; i++)
        {
            await UniTask.WaitForEndOfFrame(this.GetCancellationTokenOnDestroy());
            // While game time speed is zero the countdown halts, so a paused message stays up
            // longer in real time.
            await UniTask.WaitWhile(() => Quabetro.Middleware.GameMaster.ReadField.GameTimeSpeed.Value == 0);
        }

        // Removal is left to the owner's callback; Init does not destroy the object itself.
        onDestroy();
    }

    private void setMsg(string msg, int count)
    {
        countSetting(count);
        msgText_.text = msg;
        // The width is read after the text is set, because preferredWidth depends on the current
        // text.
        msgText_.rectTransform.SetSizeX(msgText_.preferredWidth);
    }

    public async UniTask IconSetting(string icon, Command.RightMessageResponse.Types.Decoration decoration)
    {
        // Normal shows the background and uses normalIconInfo_; any other decoration shows the
        // underline and uses underLineIconInfo_.
        var isNormal = decoration == Command.RightMessageResponse.Types.Decoration.Normal;
        background_.enabled = isNormal;
        underLine_.enabled = !isNormal;

        var iconInfo = isNormal ? normalIconInfo_ : underLineIconInfo_;
        icon_.rectTransform.SetAnchoredPosition(iconInfo.Position);
        icon_.rectTransform.SetSize(iconInfo.Size.x, iconInfo.Size.y);

        await UiCommonAction.TrySetIcon(icon_, icon);
    }

    private void countSetting(int count)
    {
        // A count of 0 hides the count group, though the text is still written.
        var active = count != 0;
        countGroup_.SetActiveEx(active);
        countText_.text = count.ToString();
    }

    /// <summary>
    /// 同じMessageがいるため、上に存在するMessageは上に移動します。
    /// </summary>
    public async UniTask ShiftUp()
    {
        await shiftUpScheduler_.AddUnitask(shiftUp);
    }

    private async UniTask shiftUp()
    {
        for (int i = 0; i < singleMoveFrame_; i++)
        {
            // Moves up by singleMoveOffsetPerFrame_ each frame and stops if the object is
            // destroyed.
            transform.SetLocalPositionY(transform.localPosition.y + singleMoveOffsetPerFrame_);
            await UniTask.WaitForEndOfFrame(this.GetCancellationTokenOnDestroy());
        }
    }

    [Serializable]
    private struct IconInfo
    {
        public Vector2 Size;
        public Vector2 Position;
    }
}
