/*
 * Contract for a gimmick a figure can trigger. Implementers supply Position, ActGimmick and
 * IsMatchingTarget, while the defaults mean no required item, an empty status key, Unused true and
 * already-completed after and failure hooks.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

/// <summary>
/// 隠されている。あるGimmickを実施する。
/// </summary>
public interface IActGimmick
{
    Vector3 Position { get; }

    public int RequireItemTemplateId => 0;
    public string MessageWhenDontHaveRequireItem => "{ItemName}を持っていない";
    public string StatusExtraKey => string.Empty;
    public bool Unused => true;
    UniTask ActGimmick(IReadOnlyFigure figure);

    public UniTask AfterActGimmick(IReadOnlyFigure figure) => UniTask.CompletedTask;

    public UniTask ActGimmickFailed(IReadOnlyFigure figure) => UniTask.CompletedTask;

    bool IsMatchingTarget(string gimmickKey, IReadOnlyFigure figure);
}
