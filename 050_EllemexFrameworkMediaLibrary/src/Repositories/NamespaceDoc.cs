namespace Ellemex.Framework.MediaLibrary.Repositories
{
    /// <summary>
    /// Marks the namespace that 050's files import. Nothing of it is called, so it holds no
    /// public type.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
