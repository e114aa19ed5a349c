using System.Runtime.CompilerServices;

// The framework's internal BBCode types are used by the WPF UI library (once merged into one assembly).
[assembly: InternalsVisibleTo("Elterix.Wpf.UI")]
[assembly: InternalsVisibleTo("MediaHome.Wpf.Tests")]
// The duplicate finder registers its BBCode colour handler (TagHandlers.RegisterDefaultHandler).
[assembly: InternalsVisibleTo("Duplicate")]
