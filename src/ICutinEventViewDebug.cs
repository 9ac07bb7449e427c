/*
 * Debug contract that shows a cut-in from a cut-in event response, fire-and-forget.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

public interface ICutinEventViewDebug
{
    UniTaskVoid ShowCutIn(Command.CutinEventResponse res);
}
