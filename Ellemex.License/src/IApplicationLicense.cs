/*
 * Declares the questions an application asks of its opened licence: names and branding, the
 * serials it holds, limits and their state, whether an application or language is allowed, update
 * state and sign-in. Being IDisposable, each opened licence is to be disposed by whoever holds it.
 */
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

        bool GetBranding(out EnumBrandingId brandingId, out EnumSubBrandId subBrandId, out string brandingName, out string application, out string fullName, out EnumBrandColorId colorId);

        IAbstractSerialNumber GetUsedSerial();

        bool IsLanguageAllowed(CultureInfo culture);

        /// <summary>
        /// Of the GetLimitation overloads only this one takes a GetLimitation_Flag;
        /// GetLimitation_MultipleLimitations takes the same flag, with GetLimitation_Flag.Default
        /// when left out.
        /// </summary>
        int GetLimitation(LicenseLimitationId id, GetLimitation_Flag flags);

        int GetLimitation(LicenseLimitationId id);

        EnumLicenseLimitationState GetLimitationState(LicenseLimitationId id);

        /// <summary>
        /// Besides the state, this overload fills the maximum as an int and the current value as a
        /// long.
        /// </summary>
        EnumLicenseLimitationState GetLimitationState(LicenseLimitationId id, ref int maxValue, ref long currentValue);

        void GetApplicationId(ref EllemexApplicationId applicationId, ref EllemexApplicationVariant variant);

        EllemexProductId GetProductId();

        EllemexProductGroupId GetProductGroupId();

        bool GetUpdateState(out string version, out string releaseNote, ref bool forceUpdate);

        bool GetUpdateStateSync(int applicationId, ref string version, ref string releaseNote, ref bool forceUpdate);

        EnumLicenseResult GetState(CultureInfo culture);

        bool IsLimitationVisible(LicenseLimitationId id);

        int GetLimitation_MultipleLimitations(LicenseLimitationId[] ids, MultipleLimitationCombination_Flag combination, GetLimitation_Flag flags = GetLimitation_Flag.Default);

        int GetUsedLimitations(ref LicenseLimitationId[] limitations, bool reset);

        /// <summary>
        /// The serials are reached by index: GetSerialCount gives how many, and
        /// GetAbstractSerialNumber and GetDistributionId each take one index.
        /// </summary>
        int GetSerialCount();

        IAbstractSerialNumber GetAbstractSerialNumber(int index);

        bool GetDistributionId(int serialIndex, ref DistribId distribId, ref int distribSubId);

        void ActualiseLicense(ActualiseLicense_Flag flags = 0);

        /// <summary>
        /// The GetApplicationState overloads add ref outputs step by step: the state, then one long
        /// value, or a maximum int with a current long value.
        /// </summary>
        bool GetApplicationState(EllemexApplicationId applicationId, EllemexApplicationVariant variant);

        bool GetApplicationState(EllemexApplicationId applicationId, EllemexApplicationVariant variant, ref EnumLicenseLimitationState state);

        bool GetApplicationState(EllemexApplicationId applicationId, EllemexApplicationVariant variant, ref EnumLicenseLimitationState state, ref long value);

        bool GetApplicationState(EllemexApplicationId applicationId, EllemexApplicationVariant variant, ref EnumLicenseLimitationState state, ref int maxValue, ref long currentValue);

        EnumEllemex365State GetEllemex365State(IntPtr parentWindow, ref int remainingDays);

        /// <summary>
        /// Asked here of the whole licence, while IAbstractSerialNumber has the same question for
        /// one serial.
        /// </summary>
        bool IsApplicationStartable(EllemexApplicationId applicationId);

        bool IsSignin();

        bool ShowSigninDialog(IntPtr parentWindow);
    }
}
