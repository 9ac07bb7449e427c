/*
 * Turns a show-huge-item response into a displayed dialogue by looking up the item template and
 * passing its name, description and icon to the dialogue.
 */
using Command;
using Cysharp.Threading.Tasks;
using Views.GameResidentUi.ShowMessageView.Message;

namespace Views.GameResidentUi.ShowMessageView.MessagePlayer
{
    public class HugeItemDescMessagePlayer
    {
        public HugeItemDescMessagePlayer(HugeItemDescMessage message)
        {
            message_ = message;
        }
        
        public async UniTask ShowMessage(ShowHugeItemMessageResponse res)
        {
            // If the id has no matching item, nothing is shown and the task simply completes.
            if (Game.G.TryGetItemById(res.ItemTemplateId, out var item))
            {
                await message_.SetMessage(item.Name, item.Desc, item.Icon);
                await message_.ShowMessageAsync(2);
            }
        }

        private HugeItemDescMessage message_ = null;
    }
}
