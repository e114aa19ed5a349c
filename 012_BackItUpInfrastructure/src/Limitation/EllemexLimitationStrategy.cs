/*
 * Implements ILimitationStrategy on top of the Ellemex license manager. Each product limitation ID
 * is first mapped through LimitationHelper, then passed to Ellemex, whose result is returned. IDs
 * with no Ellemex counterpart are handled differently per call: activation reports false, while
 * the state query reports Granted.
 */
using BackItUp.Infrastructure.EllemexAPIWrapper;
using Ellemex.License;

namespace BackItUp.Infrastructure.Limitation
{
    internal class EllemexLimitationStrategy : ILimitationStrategy
    {
        public bool ActivateLicenseLimitation(BIULimitationID id)
        {
            LicenseLimitationId licenseLimitationId = LimitationHelper.ConverterBIULimitationIDToEllemexLicenseLimitationId(id);
            if (licenseLimitationId == LicenseLimitationId.LicenseLimitationID_Invalid)
            {
                return false;
            }

            return EllemexLicenseManager.Instance.ActivateLicenseLimitation(licenseLimitationId);
        }

        public LicenseVersionType GetLicenseVersionType()
        {
            // If GetDistributionId leaves distribId unchanged, this starting value falls through
            // to Standard.
            DistribId distribId = DistribId.BackItUp_incorectDistribId;
            int distPartnerId = 0;

            EllemexLicenseManager.Instance.ApplicationLicense.GetDistributionId(0, ref distribId, ref distPartnerId);
            // Both trial distributions map to Trail, Continue_Lite maps to Free, and every other
            // distribution maps to Standard.
            if ((distribId == DistribId.BackItUp_Continue_Trial) ||(distribId == DistribId.BackItUp_Trial))
            {
                return LicenseVersionType.Trail;
            }
            else if (distribId == DistribId.BackItUp_Continue_Lite)
            {
                return LicenseVersionType.Free;
            }
            return LicenseVersionType.Standard;
        }

        public EnumLicenseLimitationState GetLicenseLimitationState(BIULimitationID id)
        {
            LicenseLimitationId licenseLimitationId =
                LimitationHelper.ConverterBIULimitationIDToEllemexLicenseLimitationId(id);
            if (licenseLimitationId != LicenseLimitationId.LicenseLimitationID_Invalid)
            {
                return EllemexLicenseManager.Instance.ApplicationLicense.GetLimitationState(licenseLimitationId);
            }
            return EnumLicenseLimitationState.LicenseLimitationState_Granted;
        }

        /// <summary>
        /// Nothing is cached in this class and every query goes straight to the license manager, so
        /// Refresh has no work to do.
        /// </summary>
        public void Refresh()
        {
        }
    }
}
