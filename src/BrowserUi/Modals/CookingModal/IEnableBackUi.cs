/*
 * Contract with a single method, for UI that must respond to modal teardown.
 */
namespace BrowserUi.Modals.CookingModal
{
    public interface IEnableBackUi
    {
        /// <summary>
        /// モーダルが破棄された時に呼ばれる
        /// </summary>
        void Back();
    }
}
