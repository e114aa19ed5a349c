namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// Which licence instance a limitation is read on: the program's, or the one of the running
    /// transcoding session.
    /// </summary>
    public enum LicenseInstanceType
    {
        LicenseInstanceApplication,
        LicenseInstanceSessionTranscoding
    }
}
