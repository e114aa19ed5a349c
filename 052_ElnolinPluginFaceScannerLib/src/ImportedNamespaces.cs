// Namespaces that using lines of this part name and that hold no type it uses.
namespace Elnolin.Plugin.FaceScannerLib.FaceEngine
{
    internal static class ImportedNamespace
    {
    }
}
