namespace Ellemex.License
{
    /// <summary>State of the Ellemex 365 subscription. N365StateNone and ShowNothing are other callers' names for "none".</summary>
    public enum EnumEllemex365State
    {
        ELLEMEX365_NOT_INSTALLED = 0,
        N365StateNone = ELLEMEX365_NOT_INSTALLED,
        ShowNothing = ELLEMEX365_NOT_INSTALLED,
        ELLEMEX_365_STATE_ACTIVE = 1,
    }
}
