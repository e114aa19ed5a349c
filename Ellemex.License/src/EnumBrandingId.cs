namespace Ellemex.License
{
    /// <summary>Brand of the suite a licence belongs to.</summary>
    public enum EnumBrandingId
    {
        BRANDING_NONE = 0,
        BRANDING_ELLEMEX_EXPRESS = 1,
        BRANDING_MULTIMEDIA_SUITE = 2,
        BRANDING_VISION_XTRA = 3,
        BRANDING_NEUTRAL = 4,
    }
}
