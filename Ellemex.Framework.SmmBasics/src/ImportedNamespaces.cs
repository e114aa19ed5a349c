// The namespaces below are imported by first-commit files (named beside each) that use no
// type of them; each holds one internal marker so that the imports compile.

namespace Ellemex.SmmBasics.Entity
{
    // Imported by 050 Folder.cs.
    internal static class NamespaceDoc
    {
    }
}
