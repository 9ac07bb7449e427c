namespace CharacterSystem
{
    /// <summary>
    /// Marks the components that carry out effects on a character (material, mesh, weapon effect).
    /// </summary>
    public interface ICharacterEffectOperator { }
}
