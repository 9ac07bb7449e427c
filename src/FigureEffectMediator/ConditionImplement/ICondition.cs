/*
 * Declares one check that accepts or rejects a character operator pack.
 */
using FigureEffectMediator;
using UnityEngine;

namespace FigureEffectMediator.ConditionImplement
{
    public interface ICondition
    {
        bool IsValid(CharacterSystem.CharacterOperatorPack pack);
    }
}
