/*
 * Internal enums listing condition kinds and process kinds; only one condition kind is defined.
 */
namespace FigureEffectMediator
{
    internal enum ConditionType
    {
        CheckMesh,
    }

    internal enum ProcessType
    {
        Material,
        Mesh,
        Weapon,
        Delay,
    }
}
