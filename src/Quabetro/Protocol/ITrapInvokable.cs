/*
 * A named trap whose destruction runs asynchronously as a UniTask.
 */
using Cysharp.Threading.Tasks;

namespace Quabetro.Protocol
{
    public interface ITrapInvokable : ITrap
    {
        UniTask Destroy();
    }
}
