using System.Runtime.CompilerServices;
using System.Windows;

// The default style of ToolWindow lives in Themes/Generic.xaml of this assembly.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

// The framework's internal BBCode types are used by the WPF UI library (once merged into one assembly).
[assembly: InternalsVisibleTo("Elterix.Wpf.UI")]
[assembly: InternalsVisibleTo("MediaHome.Wpf.Tests")]
// The duplicate finder registers its BBCode colour handler (TagHandlers.RegisterDefaultHandler).
[assembly: InternalsVisibleTo("Duplicate")]
// The video editor registers its BBCode handler the same way, and its main window uses the internal ResizeBorder.
[assembly: InternalsVisibleTo("SelleVan")]
