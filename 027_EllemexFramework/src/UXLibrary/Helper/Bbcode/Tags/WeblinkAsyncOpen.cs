namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags
{
    /// <summary>
    ///  Called when the user clicks a weblink (bbcode [url] [/url] be it asynchronous!).
    /// </summary>
    /// <param name="id">
    ///  Link id which called the callback procedure.
    /// </param>
    internal delegate void WeblinkAsyncOpen(int id);
}
