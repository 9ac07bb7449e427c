// Stand-in for the protobuf namespaces that src/ imports (Collections, Descriptors, FieldAccess, Google.Protobuf) but takes no type from.
namespace Google.ProtocolBuffers.Collections { internal static class NamespaceAnchor { } }
namespace Google.ProtocolBuffers.Descriptors { internal static class NamespaceAnchor { } }
namespace Google.ProtocolBuffers.FieldAccess { internal static class NamespaceAnchor { } }
namespace Google.Protobuf { internal static class NamespaceAnchor { } }
