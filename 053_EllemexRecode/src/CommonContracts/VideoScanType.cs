
namespace Ellemex.Recode.CommonContracts
{
    public enum VideoScanType
    {
        Progressive,
        Interlaced,
        NonInterlaced
    }
}
