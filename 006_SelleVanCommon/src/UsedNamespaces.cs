// Namespaces that files of this library name in a using line and draw no type from (NevEdit and NNE are the
// editing engine interop's): declared here so that the using lines resolve. Types of the same namespaces may come
// from other assemblies.
namespace SelleVan.Resource { }
namespace SelleVan.Common.Resources { }
namespace SelleVan.Wizard { }
namespace SelleVan.AMFileExchange.App { }
namespace Ellemex.Disc.Project.Common { }
namespace Ellemex.NXMediaPlayer.Interop { }
namespace Ellemex.Common { }
namespace NevEdit { }
namespace NNE { }
