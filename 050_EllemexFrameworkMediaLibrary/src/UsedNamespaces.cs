// Namespaces that files of this library name in a using line and draw no type from (Changes.cs, Face2.cs,
// FileTag2.cs): declared here so that the using lines resolve.
namespace Ellemex.Framework.MCube.Model { }
namespace Ellemex.Oops.RepOopsSm { }
namespace MediaHome.Contracts { }
