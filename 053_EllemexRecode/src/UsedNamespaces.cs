// Namespaces that files of this part name in a using line and draw no type from: declared here so
// that the using lines resolve. Types of the same namespaces may come from other assemblies.
namespace CommonContracts { }
