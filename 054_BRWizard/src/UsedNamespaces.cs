// Namespaces that files of the wizard name in a using line and draw no type from: declared here so that
// the using lines resolve.
namespace Ellemex.Framework.Policy.Extensions { }
namespace Ellemex.Framework.SecurityHelper { }
