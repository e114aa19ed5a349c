// Namespaces that 012's files import and use no type of (the program's core and theme hold none of
// their types that 012 calls). Declared here so that those imports resolve:
// BIUCore.UI.MyCloud, BIUCore.ShadowCopy, BIUCore.Schedule, BIUCore.Preferences, BIUCore.Interface,
// BIUCore.IO, BIUCore.Helper, BIUCore.Helpers, BIUCore.Converter (Extensions/JobExtension.cs,
// CommonUtility/*.cs, Models/*.cs), Utilities.TransparentWindow and BackItUp.Theme.Controls
// (CommonUtility/ApplicationUtility.cs, ApplicationActionUtility.cs).
namespace BIUCore.UI.MyCloud
{
}

namespace BIUCore.ShadowCopy
{
}

namespace BIUCore.Schedule
{
}

namespace BIUCore.Preferences
{
}

namespace BIUCore.Interface
{
}

namespace BIUCore.IO
{
}

namespace BIUCore.Helper
{
}

namespace BIUCore.Helpers
{
}

namespace BIUCore.Converter
{
}

namespace Utilities.TransparentWindow
{
}

namespace BackItUp.Theme.Controls
{
}
