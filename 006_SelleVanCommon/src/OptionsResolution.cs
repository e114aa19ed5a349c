namespace SelleVan.Common
{
    /// <summary>
    /// Output resolution of a title; each member is named Res_{width}_{height} (TitleOptionConverter parses the names).
    /// </summary>
    public enum OptionsResolution
    {
        Res_Automatic,
        Res_352_288,
        Res_352_576,
        Res_480_576,
        Res_544_576,
        Res_704_576,
        Res_720_576,
        Res_960_1080,
        Res_1280_720,
        Res_1280_1080,
        Res_1440_1080,
        Res_1920_1080
    }
}
