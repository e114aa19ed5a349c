namespace Ellemex.License
{
    /// <summary>Flavour of a licence. The SubBrand_* names are other callers' names for the same values.</summary>
    public enum EnumSubBrandId
    {
        SUBBRANDING_NONE = 0,
        SUBBRANDING_FULL = 1,
        SUBBRANDING_LITE = 2,
        SUBBRANDING_ESSENTIALS = 3,
        SUBBRANDING_TRIAL = 4,
        SubBrand_Undefined = SUBBRANDING_NONE,
        SubBrand_Lite = SUBBRANDING_LITE,
        SubBrand_Essentials = SUBBRANDING_ESSENTIALS,
        SubBrand_Trial = SUBBRANDING_TRIAL,
    }
}
