namespace DLNA.Plugin
{
    using Ellemex.License;

    /// <summary>
    /// The licence limitations the DLNA plug-in checks.
    /// </summary>
    internal static class LimitationDef
    {
        /// <summary>
        /// The DLNA media-server module.
        /// </summary>
        public const LicenseLimitationId DlnaModule = LicenseLimitationId.DlnaModule;
    }
}
