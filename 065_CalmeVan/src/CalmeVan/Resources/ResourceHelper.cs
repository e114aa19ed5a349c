namespace CalmeVan.Resources
{
    /// <summary>
    /// Resource helpers the main window imports.
    /// </summary>
    public static class ResourceHelper
    {
    }
}
