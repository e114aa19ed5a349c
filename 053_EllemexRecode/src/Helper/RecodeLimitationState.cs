
namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// The licence state of a feature. Unavailable is 0: callers test a state against 0 to tell
    /// whether the feature may be used.
    /// </summary>
    public enum RecodeLimitationState
    {
        Unavailable,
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
        Available
    }
}
