// Namespaces that only using lines of the movie album screens name (no type of the first commit
// lives in them), declared so that those lines compile.
namespace Elnolin.Sdk.Extensions
{
}
