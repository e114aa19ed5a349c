
namespace Ellemex.Recode.CommonContracts
{
    public enum SubtitleExtension
    {
        Normal,
        Big,
        Child,
        ClosedNormal,
        ClosedBig,
        ClosedChild,
        Forced,
        DirCommentNormal,
        DirCommentBig,
        DirCommentChild
    }
}
