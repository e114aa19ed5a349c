namespace Ellemex.License.SdkPrivileges
{
    /// <summary>Named by callers' using aliases only; no caller uses a member.</summary>
    public static class NLicensePrivilege
    {
    }
}
