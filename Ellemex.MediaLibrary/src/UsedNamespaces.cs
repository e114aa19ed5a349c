// Namespaces that 043's files compiled here name in a using line and draw no type from (ImageProvider.cs):
// declared here so that the using lines resolve. Types of the same namespaces come from other assemblies.
namespace Ellemex.Duplicate { }
namespace Ellemex.Duplicate.Helper { }
