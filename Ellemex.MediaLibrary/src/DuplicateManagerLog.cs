namespace Ellemex.DuplicateManager
{
    /// <summary>
    /// 043's files compiled here (FileOperations, ImageProvider) log through
    /// Ellemex.DuplicateManager.MHStackTrace: the same log writer as the media library's, which is
    /// built once (010's copy, in Ellemex.Framework.MediaLibrary); this name points at it.
    /// </summary>
    internal class MHStackTrace : Ellemex.Framework.MediaLibrary.Helper.MHStackTrace
    {
    }
}
