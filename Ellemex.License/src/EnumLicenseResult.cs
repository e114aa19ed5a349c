namespace Ellemex.License
{
    /// <summary>State of the licence as a whole.</summary>
    public enum EnumLicenseResult
    {
        LICENSE_NO_VALID_SERIAL = 1,
        LICENSE_EULA_NOT_ACCEPTED = 2,
    }
}
