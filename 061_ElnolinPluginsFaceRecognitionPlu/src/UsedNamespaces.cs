// A namespace that EntryPoint.cs names in a using line and takes no type from.
namespace Elnolin.Sdk.Model
{
}
