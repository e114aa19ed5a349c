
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
        // The same states under the names the checks use: the licence check reports Enabled or Disabled, a codec
        // that no limitation covers is Available, the job checks test for Allowed and the options for Enable and Disable.
        Allowed = Enabled,
        Available = Enabled,
        Enable = Enabled,
        Disable = Disabled
    }
}
