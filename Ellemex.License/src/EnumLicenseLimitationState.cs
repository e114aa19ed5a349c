namespace Ellemex.License
{
    /// <summary>
    /// State of a licence limitation. A state above zero grants the feature; zero and below do not.
    /// The other names are other callers' names for the same states.
    /// </summary>
    public enum EnumLicenseLimitationState
    {
        StateDisabled = 0,
        ELLS_UNDEFINED = StateDisabled,
        LICENSE_LIMITATION_STATE_UNKNOWN = StateDisabled,
        EllemexLic_Gll_NotAvailable = StateDisabled,
        LICENSE_LIMITATION_STATE_OK = 1,
        LicenseLimitationState_Granted = LICENSE_LIMITATION_STATE_OK,
        ELLS_TRIAL_AVAILABLE = 2,
        ELLS_PLUGIN_TRIAL_AVAILABLE = 3,
        ELLS_TRIAL_EXPIRED = -1,
        TrialExpired = ELLS_TRIAL_EXPIRED,
        ELLS_PLUGIN_TRIAL_EXPIRED = -2,
        ELLS_EXPIRED_TRIAL_EXTENDABLE_BY_UPGRADE = -3,
        ELLS_PART_OF_NON_OPTIONAL_COMBO = -4,
        TryNotAllowed = -5,
        LICENSE_LIMITATION_STATE_INSUFFICIENT_DAYS = -6,
        LICENSE_LIMITATION_STATE_INSUFFICIENT_LAUNCHES = -7,
        LICENSE_LIMITATION_STATE_INVALID_CUSTOMER = -8,
        LICENSE_LIMITATION_STATE_INVALID_PRODUCT = -9,
    }
}
