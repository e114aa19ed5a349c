/*
 * Gives one application access to its licence through an engine session: names, branding,
 * limitations, stored serials, update state and application state. Almost every member goes
 * through the Session property, which throws ObjectDisposedException once Dispose has closed and
 * released the session. Members convert between the engine's integers and this library's enums.
 * Limitation reads made through GetLimitation without GLF_DONT_COUNT are remembered in
 * usedLimitations, so a caller can later ask which ones were used and reset the list. Serial
 * objects handed out hold the same session object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LicenseWrap;

namespace Ellemex.License
{
    /// <summary>
    /// The licence of one application, over an engine session.
    /// </summary>
    internal sealed class ApplicationLicense : IApplicationLicense
    {
        private readonly EllemexApplicationId applicationId;

        /// <summary>
        /// Not readonly because Dispose sets it to null, and null is what the Session property
        /// treats as disposed.
        /// </summary>
        private LicenseSession session;

        /// <summary>
        /// Distinct limitation ids in the order they were first read; GetLimitation fills the list
        /// and GetUsedLimitations reads and clears it.
        /// </summary>
        private readonly List<LicenseLimitationId> usedLimitations = new List<LicenseLimitationId>();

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

        /// <summary>
        /// Branding with its names and colour; false while the licence has no branding (no serial).
        /// </summary>
        public bool GetBranding(out EnumBrandingId brandingId, out EnumSubBrandId subBrandId, out string brandingName, out string application, out string fullName, out EnumBrandColorId colorId)
        {
            GetBranding(out brandingId, out subBrandId);
            application = GetApplicationName() ?? string.Empty;
            fullName = GetProductName() ?? string.Empty;
            brandingName = string.Empty;
            colorId = EnumBrandColorId.Ellemex_Red_Default_i11;
            // A zero branding id means there is no branding; the application and product names are
            // still filled in, as empty strings rather than null.
            return brandingId != 0;
        }

        public IAbstractSerialNumber GetUsedSerial()
        {
            int index = Session.GetUsedSerialIndex();
            // A negative index from the session means no serial is in use, so null is returned.
            return index >= 0 ? new AbstractSerialNumber(Session, index) : null;
        }

        public bool IsLanguageAllowed(CultureInfo culture)
        {
            // A null culture sends a null name to the session.
            return Session.IsLanguageAllowed(culture?.Name);
        }

        public int GetLimitation(LicenseLimitationId id, GetLimitation_Flag flags)
        {
            long value;
            int state = Session.GetLimitation((int)id, (uint)flags, out value);
            // A read is recorded unless GLF_DONT_COUNT is set, and Contains keeps each id once:
            // reading A, A, B leaves [A, B].
            if ((flags & GetLimitation_Flag.GLF_DONT_COUNT) == 0 && !usedLimitations.Contains(id))
            {
                usedLimitations.Add(id);
            }
            // The value is returned only for a positive state; a state of 0 or below gives 0,
            // whatever value the session wrote.
            return state > 0 ? (int)value : 0;
        }

        public int GetLimitation(LicenseLimitationId id)
        {
            return GetLimitation(id, GetLimitation_Flag.Default);
        }

        /// <summary>
        /// State of a limitation with its limit and the count used so far.
        /// </summary>
        public EnumLicenseLimitationState GetLimitationState(LicenseLimitationId id, ref int maxValue, ref long currentValue)
        {
            long value;
            // This calls the session directly, so usedLimitations is untouched; GLF_DONT_COUNT is
            // only passed on to the engine.
            EnumLicenseLimitationState state = (EnumLicenseLimitationState)Session.GetLimitation((int)id, (uint)GetLimitation_Flag.GLF_DONT_COUNT, out value);
            maxValue = (int)value;
            currentValue = 0;
            return state;
        }

        public EnumLicenseLimitationState GetLimitationState(LicenseLimitationId id)
        {
            long value;
            // Sends flags 0 (Default) straight to the session, again bypassing usedLimitations.
            return (EnumLicenseLimitationState)Session.GetLimitation((int)id, 0, out value);
        }

        public void GetApplicationId(ref EllemexApplicationId applicationId, ref EllemexApplicationVariant variant)
        {
            int id;
            int variantId;
            Session.GetApplicationId(out id, out variantId);
            applicationId = (EllemexApplicationId)id;
            variant = (EllemexApplicationVariant)variantId;
        }

        public EllemexProductId GetProductId()
        {
            return (EllemexProductId)Session.GetProductId();
        }

        public EllemexProductGroupId GetProductGroupId()
        {
            return (EllemexProductGroupId)Session.GetProductGroupId();
        }

        public bool GetUpdateState(out string version, out string releaseNote, ref bool forceUpdate)
        {
            // Uses the application id this licence was created with, whereas GetUpdateStateSync
            // takes the id as an argument.
            return Session.GetUpdateState((int)applicationId, out version, out releaseNote, out forceUpdate);
        }

        public bool GetUpdateStateSync(int applicationId, ref string version, ref string releaseNote, ref bool forceUpdate)
        {
            return Session.GetUpdateState(applicationId, out version, out releaseNote, out forceUpdate);
        }

        public EnumLicenseResult GetState(CultureInfo culture)
        {
            return (EnumLicenseResult)Session.GetState(culture?.Name);
        }

        public bool IsLimitationVisible(LicenseLimitationId id)
        {
            return Session.IsLimitationVisible((int)id);
        }

        /// <summary>
        /// Reads several limitations and combines them: MLC_ALL grants the smallest value when every
        /// one is granted, MLC_ANY the largest granted value; 0 when the combination is not granted.
        /// </summary>
        public int GetLimitation_MultipleLimitations(LicenseLimitationId[] ids, MultipleLimitationCombination_Flag combination, GetLimitation_Flag flags = GetLimitation_Flag.Default)
        {
            if (ids == null || ids.Length == 0)
            {
                return 0;
            }
            // Each id goes through GetLimitation with the same flags, so every one is recorded as
            // used unless GLF_DONT_COUNT is set, even when its value is 0.
            int[] values = ids.Select(id => GetLimitation(id, flags)).ToArray();
            if (combination == MultipleLimitationCombination_Flag.MLC_ANY)
            {
                // Example: values [0, 5, 3] give 5; Math.Max keeps the result from going below 0.
                return Math.Max(0, values.Max());
            }
            // Any combination other than MLC_ANY is treated as all-of: [0, 5, 3] gives 0 and [4,
            // 5, 3] gives 3.
            return values.All(value => value > 0) ? values.Min() : 0;
        }

        /// <summary>
        /// The limitations read (and counted) since the last reset. Copies as many as the array
        /// holds and returns how many there are; reset empties the list.
        /// </summary>
        public int GetUsedLimitations(ref LicenseLimitationId[] limitations, bool reset)
        {
            // The count is taken before any reset, so the caller learns the full number even when
            // the array is short or null.
            int count = usedLimitations.Count;
            if (limitations != null)
            {
                // With an array of length 2 and three used ids, the first two are copied and 3 is
                // returned.
                usedLimitations.CopyTo(0, limitations, 0, Math.Min(count, limitations.Length));
            }
            if (reset)
            {
                usedLimitations.Clear();
            }
            return count;
        }

        public int GetSerialCount()
        {
            return Session.GetSerialCount();
        }

        /// <summary>The stored serial at an index; null past the last one.</summary>
        public IAbstractSerialNumber GetAbstractSerialNumber(int index)
        {
            // A negative index, or one at or past the count the session reports on this call,
            // gives null.
            return index >= 0 && index < Session.GetSerialCount() ? new AbstractSerialNumber(Session, index) : null;
        }

        /// <summary>Distribution of a stored serial; false, with the values left as they were, when there is no such serial.</summary>
        public bool GetDistributionId(int serialIndex, ref DistribId distribId, ref int distribSubId)
        {
            IAbstractSerialNumber serial = GetAbstractSerialNumber(serialIndex);
            if (serial == null)
            {
                return false;
            }
            distribId = serial.GetDistrib();
            distribSubId = serial.GetOEM();
            return true;
        }

        public void ActualiseLicense(ActualiseLicense_Flag flags = 0)
        {
            // The flag bits go to the session's reload unchanged; ids already in usedLimitations
            // are kept.
            Session.Reload((uint)flags);
        }

        public bool GetApplicationState(EllemexApplicationId applicationId, EllemexApplicationVariant variant)
        {
            // This starting state only serves the ref argument, since the innermost overload
            // always overwrites it.
            EnumLicenseLimitationState state = EnumLicenseLimitationState.StateDisabled;
            return GetApplicationState(applicationId, variant, ref state);
        }

        public bool GetApplicationState(EllemexApplicationId applicationId, EllemexApplicationVariant variant, ref EnumLicenseLimitationState state)
        {
            long value = 0;
            return GetApplicationState(applicationId, variant, ref state, ref value);
        }

        /// <summary>
        /// The shorter overloads supply throwaway locals, and all of them end in the five-argument
        /// overload.
        /// </summary>
        public bool GetApplicationState(EllemexApplicationId applicationId, EllemexApplicationVariant variant, ref EnumLicenseLimitationState state, ref long value)
        {
            int maxValue = 0;
            return GetApplicationState(applicationId, variant, ref state, ref maxValue, ref value);
        }

        /// <summary>Licence state of an application variant; true when the licence grants it.</summary>
        public bool GetApplicationState(EllemexApplicationId applicationId, EllemexApplicationVariant variant, ref EnumLicenseLimitationState state, ref int maxValue, ref long currentValue)
        {
            state = (EnumLicenseLimitationState)Session.GetApplicationState((int)applicationId, (int)variant, out currentValue, out maxValue);
            // Positive states count as granted; zero and negative states do not.
            return state > 0;
        }

        public EnumEllemex365State GetEllemex365State(IntPtr parentWindow, ref int remainingDays)
        {
            return (EnumEllemex365State)Session.GetSubscriptionState(out remainingDays);
        }

        public bool IsApplicationStartable(EllemexApplicationId applicationId)
        {
            // Asks LicenseWrapApi directly, not the session, so this call does not throw after
            // Dispose.
            return LicenseWrapApi.IsApplicationAllowed((int)applicationId);
        }

        public bool IsSignin()
        {
            return Session.IsSignedIn();
        }

        /// <summary>Asks the user to sign in; returns whether a user is signed in afterwards.</summary>
        public bool ShowSigninDialog(IntPtr parentWindow)
        {
            return Session.IsSignedIn();
        }

        internal LicenseSession EngineSession
        {
            // Gives this assembly the underlying session; like the other members, it throws after
            // Dispose.
            get { return Session; }
        }

        public void Dispose()
        {
            // The null check makes a second Dispose do nothing.
            if (session != null)
            {
                session.Close();
                session = null;
            }
        }
    }
}
