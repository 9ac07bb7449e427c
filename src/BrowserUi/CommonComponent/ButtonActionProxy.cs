/*
 * Bundles one callback per gamepad control so a set of handlers can be passed around as a single
 * value. The two stick-move slots take a Vector2; the rest take no arguments. Any slot left
 * unassigned is null, because that is a struct field's default.
 */
using System;
using UnityEngine;

namespace BrowserUi.CommonComponent
{
    public struct ButtonActionProxy
    {
        public Action OnEastButtonClick;
        public Action OnWestButtonClick;
        public Action OnNorthButtonClick;
        public Action OnSouthButtonClick;
        public Action OnLShoulderButtonClick;
        public Action OnRShoulderButtonClick;
        public Action OnLTriggerButtonClick;
        public Action OnRTriggerButtonClick;
        public Action<Vector2> OnLeftStickMove;
        public Action OnLeftStickPress;
        public Action<Vector2> OnRightStickMove;
        public Action OnRightStickPress;
        public Action OnDpadUpButton;
        public Action OnDpadDownButton;
        public Action OnDpadLeftButton;
        public Action OnDpadRightButton;
    }
}
