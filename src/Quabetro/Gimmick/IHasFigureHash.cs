/*
 * Init subscribes to the board's figure-creation stream for the lifetime of the given GameObject;
 * with no board it does nothing. Each response waits until the game has started, is ignored unless
 * its ObjectHash is in hashCodes, and then the board's figure for that id goes to Set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Command;
using Cysharp.Threading.Tasks;
using Quabetro.Middleware;
using UniRx;
using UnityEngine;

namespace Quabetro.Gimmick
{
    /// <summary>
    /// figureを対象とする物
    /// </summary>
    public interface IHasFigureHash
    {
        List<int> hashCodes { get; }
        void Set(IReadOnlyFigure figure);

        void Init(GameObject g)
        {
            var board = GameMaster.GameBoard;
            if(board == null)
            {
                return;
            }
            board.OnCreateFigure.Subscribe(res => OnCreateFigure(res).Forget()).AddTo(g);
        }

        async UniTask OnCreateFigure(CreateFigureResponse res)
        {
            // Responses that arrive before the game starts are held here until GameStarted becomes
            // true.
            await UniTask.WaitUntil(() => GameMaster.Instance.GameStarted);

            if (!hashCodes.Any(v => v == res.ObjectHash))
            {
                return;
            }

            if (GameManager.GameBoard.TryGetFigure(res.FigureId, out var figure))
            {
                Set(figure);
            }
        }
    }
}
