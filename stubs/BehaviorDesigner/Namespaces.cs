// Stand-in for Behavior Designer namespaces the game imports without using a type from them (Tasks.Unity.Timeline, Tasks.Actions, Editor.ObjectDrawers).
namespace BehaviorDesigner.Runtime.Tasks.Unity.Timeline { internal static class NamespaceAnchor { } }
namespace BehaviorDesigner.Runtime.Tasks.Actions { internal static class NamespaceAnchor { } }
namespace BehaviorDesigner.Editor.ObjectDrawers { internal static class NamespaceAnchor { } }
