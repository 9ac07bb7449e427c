/*
 * Debug menu view whose object name, selection and node data are all null, so it lists only the
 * G.FigureDebugs entries whose FigureType is NoneFigureType.
 */
using Game;
using Master;
using System.Linq;
using System.Collections.Generic;
using RenriRia.Debug;
using UnityEngine;

public class SummonDebugMenuView : ObjectDebug
{
    private GameObject hitPoint_;

    protected override string getObjectName(GameObject g) => null;
    protected override GameObject getCurrentSelectedObject() => null;
    protected override NodeData getNodeData(GameObject g) => null;
    public override IEnumerable<FigureDebug> getFigureDebugItems() => G.FigureDebugs.Where(v => v.FigureType == FigureType.NoneFigureType);
}
