/*
 * Creates one ITagHandler from a given BbcodeBuffer input.
 */
namespace DorleRex.Helper.Bbcode
{
    public interface ITagHandlerFactory
    {
        ITagHandler Create(BbcodeBuffer inputStream);
    }
}
