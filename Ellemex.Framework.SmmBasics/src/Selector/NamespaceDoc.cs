namespace Ellemex.Framework.SmmBasics.Selector
{
    /// <summary>
    /// Marks the namespace that the metadata store (049) imports. No part calls a type of it, so
    /// it holds none that is public.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
