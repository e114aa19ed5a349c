namespace SelleVan.Common
{
    /// <summary>
    /// The program's licence as the editor sees it (LicenseHelper.Instance).
    /// </summary>
    public sealed class LicenseState
    {
        internal LicenseState()
        {
        }

        /// <summary>
        /// True while no licence is set or the licence is a trial: the free version's limits
        /// (such as the export watermark) apply.
        /// </summary>
        public bool IsFreeOrExpired
        {
            get { return LicenseHelper.GetLicense() == null || LicenseHelper.IsTrialVersion(); }
        }
    }
}
