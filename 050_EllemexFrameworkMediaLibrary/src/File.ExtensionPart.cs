namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// The extension part of a library file's name, as LibraryPathHelper.GetExtensionPart gives it
    /// for a location (".jpg"); empty when the file has none.
    /// </summary>
    public partial class File
    {
        public string GetExtensionPart()
        {
            return this.Extension ?? string.Empty;
        }
    }
}
