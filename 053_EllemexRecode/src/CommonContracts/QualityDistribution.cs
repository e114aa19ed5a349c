
namespace Ellemex.Recode.CommonContracts
{
    public enum QualityDistribution
    {
        Normal,
        NoQualityFocus,
        MainMovie,
        ExtraTitles
    }
}
