namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags
{
    /// <summary>
    ///  Create instances of <see cref="ITagHandler" />.
    /// </summary>
    internal interface ITagHandlerFactory
    {
        /// <summary>
        ///  Factory method for <see cref="ITagHandler" />.
        /// </summary>
        /// <returns>
        ///  Returns an instance of <see cref="ITagHandler" />.
        /// </returns>
        ITagHandler Create(BbcodeBuffer inputStream);
    }
}
