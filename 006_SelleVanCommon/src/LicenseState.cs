namespace SelleVan.Common
{
    /// <summary>
    /// The program's licence as the editor sees it (LicenseHelper.Instance).
    /// </summary>
    public sealed class LicenseState
    {
        private bool? _isFreeOrExpired;
        private bool? _isPro;

        internal LicenseState()
        {
        }

        /// <summary>
        /// True while no licence is set or the licence is a trial: the free version's limits
        /// (such as the export watermark) apply. 040 sets it from ProductType after an account check.
        /// </summary>
        public bool IsFreeOrExpired
        {
            get { return _isFreeOrExpired ?? (LicenseHelper.GetLicense() == null || LicenseHelper.IsTrialVersion()); }
            set { _isFreeOrExpired = value; }
        }

        /// <summary>
        /// The kind of product the licence is: Free without a licence, Trial for a trial licence,
        /// Pro for any other licence.
        /// </summary>
        public ProductType ProductType
        {
            get
            {
                if (LicenseHelper.GetLicense() == null)
                    return ProductType.Free;
                return LicenseHelper.IsTrialVersion() ? ProductType.Trial : ProductType.Pro;
            }
        }

        /// <summary>
        /// True for a bought (Pro) licence. 040 sets it from ProductType after an account check.
        /// </summary>
        public bool IsPro
        {
            get { return _isPro ?? ProductType == ProductType.Pro; }
            set { _isPro = value; }
        }
    }
}
