
namespace Ellemex.Recode.Helper
{
    public enum RecodeLimitationState
    {
        Allowed,
        Partial,
        LicenseLimited,
        Error,
        Advertisement,
        Limited,
        Enabled,
        Hidden,
        Disabled,
        Disable,
        Enable,
        Unavailable,
        Available
    }
}
