namespace DesktopClientLib.DeviceFinder
{
    /// The namespace to handle device discovery.
    internal class NamespaceDoc
    { }
}
