namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Licence limitations that the SDK asks the licence engine about by number (cast to
    /// LicenseLimitationId). The engine's number for the DLNA movie and TV show feature is not known
    /// here; the licence stand-in refuses every limitation whatever its number.
    /// </summary>
    public enum MediaHubSdkLicenseLimitations
    {
        LicLimId_Media_Dlna_TvShowAndMovies
    }
}
