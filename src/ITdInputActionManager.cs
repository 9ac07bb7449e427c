/*
 * Input manager that exposes left and right stick directions and sends weapon action commands. A
 * command names an action type string, an input type and a slot index; the index defaults to 0,
 * and logging is on by default.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using CharacterSystem;
using Game;

public interface ITdInputActionManager
{
    Directions LeftDirection { get; }
    Directions RightDirection { get; }
    /// <summary>
    /// 武器アクション命令を送る
    /// </summary>
    /// <param name="actionType"></param>
    /// <param name="index"></param>
    void SendWeaponActionCommand(string actionType, ActionInputType inputType, int index = 0, bool useLog = true);
}
