// The figure's debug menu (resident UI "FigureDebugMenuView"): a right click on a figure lists the figure debug entries of its type.
using System.Collections.Generic;
using System.Linq;
using Game;
using Master;
using Quabetro.Middleware;
using RenriRia.Debug;
using UnityEngine;

/// <summary>
/// Debug menu of the figure under the cursor: the FigureDebug entries of the page whose figure type the figure has, each
/// running its ObjectDebugListener action on the figure.
/// </summary>
public class FigureDebugMenuView : ObjectDebug
{
    protected override GameObject getCurrentSelectedObject()
    {
        var camera = Camera.main;
        if (camera == null) return null;
        return Physics.RaycastAll(camera.ScreenPointToRay(MousePosition())).OrderBy(h => h.distance)
            .Select(h => h.collider.gameObject.TryGetFigureByFigureTag(out var f) ? ((Component)f).gameObject : null).FirstOrDefault(g => g != null);
    }

    protected override string getObjectName(GameObject g) => GameMaster.ReadField.GetFigure(g.GetId()).Template.Name;

    protected override NodeData getNodeData(GameObject g)
        => NodeData.MakeTree(getFigureDebugItems().Where(v => v.PageIndex == pageIndex_).Select(v => new NodeData { Name = v.Name, Action = v.Action, Target = g }));

    public override IEnumerable<FigureDebug> getFigureDebugItems()
        => G.FigureDebugs.Where(v => GameMaster.ReadField.GetFigure(CurrentSelected.GetId()).ContainsFigureType(v.FigureType));
}
