// One entry of the per-object debug menu: a callback, a listener action name, or a sub-menu of children.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RenriRia.Debug
{
    public class NodeData
    {
        public string Name;

        public GameObject Target;

        public System.Action Callback;

        /// <summary>
        /// Name of an ObjectDebugListener method (Master.FigureDebug.Action).
        /// </summary>
        public string Action;

        public List<NodeData> Children = new List<NodeData>();

        /// <summary>
        /// A nameless root whose children are the nodes.
        /// </summary>
        public static NodeData MakeTree(IEnumerable<NodeData> nodes) => new NodeData { Children = nodes.ToList() };
    }
}
