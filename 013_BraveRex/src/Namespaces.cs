// Namespaces that the files name in their using lines and no file fills: declared here so the
// using lines resolve. Nothing in them is called.
namespace BraveRex.NAT { }
namespace BraveRex.Menu { }
namespace BraveRex.Metadata { }
namespace Ellemex.Brand { }
namespace Ellemex.Nfi { }
