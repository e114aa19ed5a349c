using System;
using System.Globalization;

namespace Ellemex.License
{
    /// <summary>
    /// The licence of an application, as Global.CheckAndInitLicense opens it.
    /// </summary>
    public interface IApplicationLicense : IDisposable
    {
        string GetApplicationName();

        string GetApplicationNameEx(GetApplicationNameEx_Flag flags);

        string GetProductName();

        void GetBranding(out EnumBrandingId brandingId, out EnumSubBrandId subBrandId);

        IAbstractSerialNumber GetUsedSerial();

        bool IsLanguageAllowed(CultureInfo culture);

        int GetLimitation(LicenseLimitationId id, GetLimitation_Flag flags);

        EnumLicenseLimitationState GetLimitationState(LicenseLimitationId id);
    }
}
