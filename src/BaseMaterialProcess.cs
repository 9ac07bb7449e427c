/*
 * Base for a named material process whose DoProcess does nothing by default. Subclasses set
 * ProcessName and CancelProcessName and override DoProcess.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public abstract class BaseMaterialProcess
{
    public string ProcessName;
    public string[] CancelProcessName;

    public virtual UniTask DoProcess(List<Renderer> rendererList, GameObject model, CancellationToken cancellationToken)
    {
        return UniTask.CompletedTask;
    }
}
