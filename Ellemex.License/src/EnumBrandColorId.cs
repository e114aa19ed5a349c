namespace Ellemex.License
{
    /// <summary>Colour of a licence's branding.</summary>
    public enum EnumBrandColorId
    {
        Ellemex_Red_Default_i11 = 0,
    }
}
