/// <summary>
/// Rule that decides whether a given read-only figure can act on a gimmick.
/// </summary>
public interface IActGimmickRule
{
    bool CanActGimmick(IReadOnlyFigure figure);
}
