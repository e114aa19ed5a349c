
namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// The licence state of a feature. Unavailable is 0: callers test a state against 0 to tell
    /// whether the feature may be used.
    /// </summary>
    public enum RecodeLimitationState
    {
        Unavailable,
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
        // The same state under the names the checks use: the licence check reports Enabled, a codec
        // that no limitation covers is Available, and the job checks test for Allowed.
        Allowed = Enabled,
        Available = Enabled
    }
}
