/*
 * Holds eight methods with empty bodies, so a call to any of them, such as playSe or activeEffect,
 * does nothing.
 */
using UnityEngine;

public class TestMotionCharacterBase : MonoBehaviour
{
    // SE再生
    void playSe(string name)
    {
    }

    void playVoice(string name)
    {
    }

    // スキル用コライダをアクティブに
    void inactiveSkill()
    {
    }

    void activeSkill()
    {
    }

    // 武器のトレイル再生
    private void activeWeaponTrail()
    {
    }

    private void inactiveWeaponTrail()
    {
    }

    // エフェクトの再生
    void activeEffect()
    {
    }

    void inactiveEffect()
    {
    }
}
