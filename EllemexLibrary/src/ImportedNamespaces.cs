// The namespaces below are imported by first-commit files (named beside each) that use no
// type of them; each holds one internal marker so that the imports compile.

namespace Ellemex.Library.Batch
{
    // Imported by 024 NewTagUpgradeTask.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.Library.Exceptions
{
    // Imported by 024 NewTagUpgradeTask.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.Library.UI
{
    // Imported by 020 FacesBrowsingViewModel.PersonsAndGroups.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.Library.OtherWPF.Dialog
{
    // Imported by 020 FacesBrowsingViewModel.CollectionUpdates.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.Library.Helpers
{
    // Imported by 020 FacesBrowsingViewModel.ItemCommands.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.Library.RecycleBinAdapter
{
    // Imported by 020 FacesBrowsingViewModel.ItemCommands.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.Library.Services
{
    // Imported by 020 FacesBrowsingViewModel.ItemCommands.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.Library.Internal
{
    // Imported by 033 PhotoVideoNormalSmartAlbumViewModel.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.Library.Core
{
    // Imported by 033 PhotoVideoSmartAlbumViewModel.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.Library.Setting
{
    // Imported by 033 ImageTagsView.xaml.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.Library.Computer
{
    // Imported by 033 ImageVideoSearchView.xaml.cs, MediaItemMovieDetailView.xaml.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.Library.ImageUtils
{
    // Imported by 033 ImageVideoSearchView.xaml.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.Library.ProcessUtils
{
    // Imported by 033 ImageVideoSearchView.xaml.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.Library.Processor
{
    // Imported by 033 ImageVideoSearchView.xaml.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.Library.Threading.Async
{
    // Imported by 033 ImageVideoSearchView.xaml.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.Library.ThreadPools
{
    // Imported by 033 ImageVideoSearchView.xaml.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.Library.Data
{
    // Imported by 048 BIUShareSlideshowViewModel.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.Library.WPF
{
    // Imported by 048 DeviceSettingsViewModel.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.Library.Error
{
    // Imported by 048 ImageFolderItemsProvider.cs (as the alias Error, unused).
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.Library.DialogService
{
    // Imported by 048 ImageVideoPlacesViewModel.SelectionAndSorting.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.Library.View.Base
{
    // Imported by 048 ImageVideoPlacesViewModel.ItemAndGroupQueries.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.Library.DispatcherExtensions
{
    // Imported by 048 MovieAndTVShowInformationViewModel.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.Library.MessageDispatching
{
    // Imported by 048 SaveAsViewModel.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.Library.Logging
{
    // Imported by 048 DeviceMusicItemDetailView.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.Library.Extensions.Enums
{
    // Imported by 063 CalendarControl.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.Library.Modularity
{
    // Imported by 052 DetectFaceTask.cs.
    internal static class NamespaceDoc
    {
    }
}

namespace Ellemex.Library.WebRes
{
    // Imported by 052 DetectFaceTask.cs.
    internal static class NamespaceDoc
    {
    }
}
