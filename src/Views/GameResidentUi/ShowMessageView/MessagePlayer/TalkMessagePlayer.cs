/*
 * Passes a talk response's speaker name and text to the talk dialogue and completes when the
 * dialogue has hidden itself again.
 */
using Command;
using Cysharp.Threading.Tasks;
using Views.GameResidentUi.ShowMessageView.Message;

namespace Views.GameResidentUi.ShowMessageView.MessagePlayer
{
    public class TalkMessagePlayer
    {
        public TalkMessagePlayer(TalkMessage messageObj)
        {
            message_ = messageObj;
        }

        public async UniTask ShowMessage(ShowTalkMessageResponse res)
        {
            await message_.Display(res.Name, res.Message);
        }

        private TalkMessage message_ = null;
    }
}
