// The base of the rows ItemDiffContainer shows (Space, SubTitle, StringDiffInfo, NumberDiffInfo).
namespace BrowserUi.Modals.CookingModal.GrowingInfo
{
    public partial class ItemDiffContainer
    {
        public abstract class DiffContainerInfoBase
        {
        }
    }
}
