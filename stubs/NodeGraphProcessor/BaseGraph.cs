// Stand-in for NodeGraphProcessor's BaseGraph asset (GraphProcessor); the game only derives from it and holds references.
using UnityEngine;

namespace GraphProcessor
{
    public class BaseGraph : ScriptableObject { }
}

namespace NodeGraphProcessor.Examples
{
    // The package's examples namespace: the game imports it without using anything from it.
    static class NamespaceAnchor { }
}
