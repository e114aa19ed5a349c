namespace Ellemex.Framework.SmmBasics.Deploy
{
    /// <summary>
    /// Marks the namespace that 028's StreamAdapter imports. No part calls a type of it, so it
    /// holds none that is public.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
