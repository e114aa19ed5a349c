namespace CalmeVan.helper.Bbcode
{
    /// <summary>
    /// Factory interface to create the tag handler
    /// </summary>
    public interface ITagHandlerFactory
    {
        /// <summary>
        /// Create the <see cref="ITagHandler"/> instance
        /// </summary>
        /// <param name="inputStream">Input buffer</param>
        /// <returns><see cref="ITagHandler"/> instance</returns>
        ITagHandler Create(BbcodeBuffer inputStream);
    }
}
