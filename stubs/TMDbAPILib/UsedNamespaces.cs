// Stand-in for TMDbAPILib: namespaces that its callers import and draw no type from.
namespace TMDbAPILib { internal static class NamespaceDoc { } }
namespace TMDbAPILib.TMDbAPIHelper { internal static class NamespaceDoc { } }
namespace TMDbAPILib.JsonObject.Image { internal static class NamespaceDoc { } }
