using System;
using System.Globalization;
using LicenseWrap;

namespace Ellemex.License
{
    /// <summary>
    /// The licence of one application, over an engine session.
    /// </summary>
    internal sealed class ApplicationLicense : IApplicationLicense
    {
        private readonly EllemexApplicationId applicationId;

        private LicenseSession session;

        internal ApplicationLicense(EllemexApplicationId applicationId, LicenseSession session)
        {
            this.applicationId = applicationId;
            this.session = session;
        }

        private LicenseSession Session
        {
            get
            {
                if (session == null)
                {
                    throw new ObjectDisposedException(nameof(ApplicationLicense));
                }
                return session;
            }
        }

        public string GetApplicationName()
        {
            return Session.GetApplicationName();
        }

        public string GetApplicationNameEx(GetApplicationNameEx_Flag flags)
        {
            return GetApplicationName();
        }

        public string GetProductName()
        {
            return Session.GetProductName();
        }

        public void GetBranding(out EnumBrandingId brandingId, out EnumSubBrandId subBrandId)
        {
            int branding;
            int subBrand;
            Session.GetBranding(out branding, out subBrand);
            brandingId = (EnumBrandingId)branding;
            subBrandId = (EnumSubBrandId)subBrand;
        }

        public IAbstractSerialNumber GetUsedSerial()
        {
            int index = Session.GetUsedSerialIndex();
            return index >= 0 ? new AbstractSerialNumber(Session, index) : null;
        }

        public bool IsLanguageAllowed(CultureInfo culture)
        {
            return Session.IsLanguageAllowed(culture?.Name);
        }

        public int GetLimitation(LicenseLimitationId id, GetLimitation_Flag flags)
        {
            long value;
            int state = Session.GetLimitation((int)id, (uint)flags, out value);
            return state > 0 ? (int)value : 0;
        }

        public EnumLicenseLimitationState GetLimitationState(LicenseLimitationId id)
        {
            long value;
            return (EnumLicenseLimitationState)Session.GetLimitation((int)id, 0, out value);
        }

        internal LicenseSession EngineSession
        {
            get { return Session; }
        }

        public void Dispose()
        {
            if (session != null)
            {
                session.Close();
                session = null;
            }
        }
    }
}
