
namespace Ellemex.Recode.CommonContracts
{
    public enum AudioExtension
    {
        None,
        Normal,
        VisualImmpaired,
        DirComments1,
        DirComments2
    }
}
