namespace Ellemex.License
{
    /// <summary>
    /// Names of the limitation states under which callers compare them.
    /// </summary>
    public static class LimitationStates
    {
        public const EnumLicenseLimitationState LS_LIMITATION_DISABLED = EnumLicenseLimitationState.StateDisabled;
    }
}
