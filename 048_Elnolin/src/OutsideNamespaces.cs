// Namespaces of outside libraries that only a using line of the hub names: no type of them is used,
// so no stand-in assembly is needed, only the namespace.
namespace IDeviceConnectorComLib { }
namespace IMergedDeviceManagerComLib { }
namespace Preferences.Interop { }
namespace Microsoft.Practices.Unity { }
namespace pl.altador.behaviors { }
namespace FileExtender { }
namespace PBsoft.Wpf.WpfMap { }
namespace ImageProcessLib.Interop { }
namespace EllemexWebEngine.NET.Web { }
