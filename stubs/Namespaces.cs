// Stand-ins for SDKs that src only names in a using: SWS (Simple Waypoint System), DarkTonic.MasterAudio
// (Master Audio) and ArabicSupport (Arabic Support for Unity). A namespace is seen from another assembly
// only if it holds a type, hence one internal marker each.
namespace SWS { internal static class NamespaceMarker { } }
namespace DarkTonic.MasterAudio { internal static class NamespaceMarker { } }
namespace ArabicSupport { internal static class NamespaceMarker { } }
