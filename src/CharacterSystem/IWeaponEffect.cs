/*
 * Character effect operator that receives untyped configuration through SetInfo.
 */
namespace CharacterSystem
{
    public interface IWeaponEffect : ICharacterEffectOperator
    {
        void SetInfo(object info);
    }
}
