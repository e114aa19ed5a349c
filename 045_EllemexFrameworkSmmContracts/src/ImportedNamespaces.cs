// The namespaces below are imported by first-commit files (named beside each) that use no
// type of them; each holds one internal marker so that the imports compile.

namespace Ellemex.Framework.SmmContracts.Configuration.SmmLibrary
{
    // Imported by 050 Tag.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.Framework.SmmContracts.VideoAnalysis
{
    // Imported by 050 MetadataProvider.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.Framework.SmmContracts.FileDeletion
{
    // Imported by 033 InputTagViewModel.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.Framework.SmmContracts.Internal.MediaLibrary
{
    // Imported by 033 PhotoVideoNormalSmartAlbumViewModel.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.Framework.SmmContracts.Common
{
    // Imported by 033 TVShowMarkedViewModel.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.Framework.SmmContracts.Constants
{
    // Imported by 048 SaveAsViewModel.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.Framework.SmmContracts.Medialib
{
    // Imported by 048 SmartAlbumViewModels.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.Framework.SmmContracts.MainApp
{
    // Imported by 048 ImageAlbumManagerViewModel.cs, VideoAlbumManagerViewModel.cs.
    internal static class NamespaceDoc
    {
    }
}
