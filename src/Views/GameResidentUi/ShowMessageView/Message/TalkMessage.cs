/*
 * Shows a line of dialogue with the speaker's name for a fixed time, then hides it. Display wraps
 * the name in 【】 brackets, shows the dialogue, waits displaySecond_ and hides it.
 */
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using TMPro;
using UnityEngine;


namespace Views.GameResidentUi.ShowMessageView.Message
{
    /// <summary>
    /// 話し主と表示されるメッセージのクラス
    /// </summary>
    public class TalkMessage : BaseMessageDialogue
    {
        [Label("名前"), SerializeField]
        private TextMeshProUGUI name_ = null;

        [Label("セリフ"), SerializeField]
        private TextMeshProUGUI message_ = null;

        [Label("表示秒数"), SerializeField]
        private float displaySecond_ = 0;

        public async UniTask Display(string name, string msg)
        {
            name_.text = $"【{name}】";
            message_.text = msg;
            
            ShowMessage(-1);

            // For example, 2.5 seconds becomes a 2500 ms wait; destroying the object cancels the
            // wait.
            await UniTask.Delay((int)(displaySecond_ * 1000), false, PlayerLoopTiming.Update, this.GetCancellationTokenOnDestroy());
            
            HideMessage();
        }
    }
}
