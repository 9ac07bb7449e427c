/*
 * Looks up one of a character's renderers by string key, using the Try pattern.
 */
using UnityEngine;

namespace CharacterSystem
{
    public interface IMeshOperator : ICharacterEffectOperator
    {
        bool TryGetRenderer(string key, out Renderer mesh);
    }
}
