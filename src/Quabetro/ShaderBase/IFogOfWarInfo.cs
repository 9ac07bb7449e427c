/*
 * Tracks fog-of-war status through enter and exit calls, each in a plain form and a once form that
 * return bools. It also offers an asynchronous check of the surroundings that can be cancelled.
 */
using System.Threading;
using Cysharp.Threading.Tasks;

namespace Quabetro.ShaderBase {
public interface IFogOfWarInfo {
    bool IsInFogOfWar { get; }

    UniTask<bool> CheckAroundIsFogOfWar(CancellationToken cancellationToken);
    
    bool EnterFogOfWar();
    bool EnterFogOfWarOnce();
    bool ExitFogOfWar(); 
    bool ExitFogOfWarOnce();
}
}
