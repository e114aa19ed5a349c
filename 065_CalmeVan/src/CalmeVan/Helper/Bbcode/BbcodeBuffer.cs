namespace CalmeVan.helper.Bbcode
{
    /// <summary>
    /// The input stream of BBCode text from which a tag handler factory builds a handler. Nothing in the
    /// program creates one or reads from it.
    /// </summary>
    public class BbcodeBuffer
    {
    }
}
