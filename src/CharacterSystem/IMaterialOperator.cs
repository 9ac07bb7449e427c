/*
 * Describes a change to one named shader property on one named material of a renderer. The
 * operator interface can apply that change at once, or fade it over an ICommonTime; the fade can
 * be cancelled through a token.
 */
using System.Threading;
using Common.MultiAttributeValue;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Rendering;

namespace CharacterSystem
{
    public struct MaterialOperation<T>
    {
        public Renderer Mesh;
        public string MaterialName;
        public string PropertyName;
        public T GoalValue;
        public MaterialOperatorBase<T> PropertyOperator;
    }

    public interface IMaterialOperator : ICharacterEffectOperator
    {
        UniTask FadeProperty<T>(MaterialOperation<T> operation, ICommonTime time,
            CancellationToken cancellationToken);
        void SetProperty<T>(MaterialOperation<T> operation);
    }
}
