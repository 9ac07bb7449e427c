// Addresses of the button icons for the pad in use: "<controller>/<icon>", controller XBox, Switch or Ps4.
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.DualShock;
using UnityEngine.InputSystem.Switch;

namespace UiAction
{
    public class GamePadIconFactory
    {
        /// <summary>
        /// The buttons the UI shows hints for; the icon name is the member's name.
        /// </summary>
        public enum QuabetroGamePadIconType
        {
            South,
            East,
            DPadLeftRight,
            DPadUpDown,
            DPadAll,
        }

        public string GetIconAddress(QuabetroGamePadIconType iconType) => $"{controller()}/{iconType}";

        /// <summary>
        /// The icon of a key binding (Master KeyBindingIcon) for the pad in use; "" for an unknown id.
        /// </summary>
        public string GetIconAddress(string inputKeyBindingId)
        {
            var icon = Game.G.FindKeyBindingIconById(inputKeyBindingId, false);
            if (icon == null) return "";
            var controller = this.controller();
            var name = controller == "Ps4" ? icon.Ps4 : controller == "Switch" ? icon.Switch : icon.XBox;
            return $"{controller}/{name}";
        }

        private string controller()
        {
            switch (Gamepad.current)
            {
                case DualShockGamepad _: return "Ps4";
                case SwitchProControllerHID _: return "Switch";
                default: return "XBox";
            }
        }
    }
}
