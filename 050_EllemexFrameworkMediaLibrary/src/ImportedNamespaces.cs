// The namespaces below are imported by first-commit files of other parts (named beside each) that use
// no type of them; each holds one internal marker so that the imports compile.

namespace Ellemex.Framework.MediaLibrary.Data
{
    // Imported by 033 ImageVideoBrowsingContextMenu.xaml.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.Framework.MediaLibrary.DataAccess
{
    // Imported by 054 BackupOperator.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.Framework.MediaLibrary.FileManagement
{
    // Imported by 033 TVShowMarkedViewModel.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.Framework.MediaLibrary.FileSystem
{
    // Imported by 052 FaceScanner.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.Framework.MediaLibrary.Filter
{
    // Imported by 033 ImageVideoBrowsingContextMenu.xaml.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.Framework.MediaLibrary.Interfaces
{
    // Imported by 054 MediaLibraryOperator.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.Framework.MediaLibrary.MediaOpenMethods
{
    // Imported by 054 MediaLibraryOperator.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.Framework.MediaLibrary.Vro.New
{
    // Imported by 033 PhotoVideoNormalSmartAlbumViewModel.cs.
    internal static class NamespaceDoc
    {
    }
}
