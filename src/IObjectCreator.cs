using Cysharp.Threading.Tasks;
using UnityEngine;

/// <summary>
/// Something a trap can fire: a skill or effect created for a figure, or just at a position.
/// </summary>
public interface IObjectCreator
{
    /// <summary>
    /// False while the creator has nothing to create (for example no prefab or no target set).
    /// </summary>
    bool CanCreate { get; }

    UniTask Invoke(IReadOnlyFigure figure, Vector3 effectPosition);

    /// <summary>
    /// Creating without a figure; by default the same as Invoke with no figure.
    /// </summary>
    UniTask Invoke(Vector3 createPosition) => Invoke(null, createPosition);
}
