// Namespaces that only using lines of ViewModels/MainViewModel.cs name (no type of them is used), declared empty so
// that those lines resolve (as UsedNamespaces.cs does for the other files).
namespace Elnolin.Sdk.Common.WindowsType { }
namespace Windows.System { }
namespace Windows.System.RemoteSystems { }
namespace Windows.Foundation { }
namespace Windows.Foundation.Collections { }
