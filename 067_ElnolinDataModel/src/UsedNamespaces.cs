// Namespaces the sources import that hold none of the types they use.
namespace Medialib { }
