// Namespaces that using lines of this part name and that hold no type it uses: declared here so that
// the using lines resolve.
namespace Elnolin.Plugin.FaceScannerLib.FaceEngine { }
namespace Ellemex.Framework.Debug { }
namespace Elnolin.Plugin.DeviceMediaSource { }
namespace Elnolin.Sdk.Configurations { }
namespace Elnolin.Sdk.LibraryWizard { }
namespace Elnolin.Sdk.Tool { }
namespace Ellemex.MediaHub.Sdk { }
namespace Medialib { }
