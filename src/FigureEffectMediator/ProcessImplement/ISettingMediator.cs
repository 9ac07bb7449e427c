/*
 * Declares an asynchronous step run against a character operator pack that can be cancelled
 * through its token, plus a WaitProcess flag that implementers expose.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace FigureEffectMediator.ProcessImplement
{
    public interface ISettingMediator
    {
        UniTask Execute(
            CharacterSystem.CharacterOperatorPack operatorPack,
            CancellationToken cancel
        );
        
        bool WaitProcess { get; }
    }
}
