// Namespaces that 043's files name in a using line and take no type from: declared here so that
// those using lines resolve.
namespace DupProxy.Events { }
namespace Duplicate.Wpf.Himetric { }
namespace Ellemex.CSharpGuide { }
namespace Ellemex.Core { }
namespace Ellemex.Core.Ux { }
namespace Ellemex.Duplicate.Controls.Duplicate { }
namespace Ellemex.Duplicate.Controls.ProgressHub { }
namespace Ellemex.Duplicate.Events { }
namespace Ellemex.Duplicate.Helper.Similar { }
namespace Ellemex.Duplicate.Models.ThumbnailView { }
namespace Ellemex.Duplicate.Services { }
namespace Ellemex.Duplicate.Utility { }
namespace Ellemex.Duplicate.ViewModels { }
namespace Ellemex.DuplicateManager.Duplicate { }
namespace Ellemex.MediaFoundation { }
namespace Ellemex.Widget.Wpf { }
