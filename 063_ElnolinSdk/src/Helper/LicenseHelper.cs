namespace Elnolin.Sdk.Helper
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using Ellemex.Framework.Policy;
    using Ellemex.Library;
    using Ellemex.License;

    /// <summary>
    /// Provides software license related services like validity checks and license info queries.
    /// </summary>
    public static class LicenseHelper
    {
        /// <summary>
        /// EllemexLicense object of this applications instance.
        /// </summary>
        public static IApplicationLicense ApplicationLicense { get; private set; }

        /// <summary>
        /// Ellemex11 policy object of this applications instance.
        /// </summary>
        public static Ellemex11Policy ApplicationPolicy { get; private set; }

        /// <summary>
        /// Cached result value of the "Is web link activated?" query.
        /// </summary>
        private static bool? canOpenWebLink;

        /// <summary>
        /// Ensures that this helper instance is prepared for use. This method
        /// should be called as soon as a valid policy class is available.
        /// </summary>
        /// <param name="policy">The global policy object of this applications instance.</param>
        public static void Initialize(Ellemex11Policy policy)
        {
            if (policy == null)
            {
                throw new ArgumentNullException("policy");
            }

            // If the policy does not expose an IApplicationLicense, the property becomes null and
            // the helper behaves as unlicensed. A later call replaces both values.
            ApplicationLicense = policy.GetUnderlyingObject("ApplicationLicense") as IApplicationLicense;
            ApplicationPolicy = policy;
        }

        /// <summary>
        /// Gets whether or not an updated version of the application is available.
        /// </summary>
        /// <param name="version">The newer version, empty if none is available.</param>
        /// <param name="releaseNote">A release note, empty if none is available.</param>
        /// <param name="forceUpdate">True, if this update is forced.</param>
        /// <returns>True, if a newer version is available.</returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#")]
        [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "2#")]
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "0#")]
        public static bool GetUpdateState(out string version, out string releaseNote, ref bool forceUpdate)
        {
            // The outputs are reset before delegating, so callers see empty or false values when
            // no license is available.
            version = string.Empty;
            releaseNote = string.Empty;
            forceUpdate = false;

            if (ApplicationLicense != null)
            {
                return ApplicationLicense.GetUpdateState(out version, out releaseNote, ref forceUpdate);
            }

            // Return False as long as the IApplicationLicense can not be obtained.
            return false;
        }

        /// <summary>
        /// Gets whether the application is properly licensed or not.
        /// </summary>
        public static bool IsValid
        {
            // This only tells whether a license object was obtained during Initialize; it does not
            // check the license state.
            get { return ApplicationLicense != null; }
        }

        /// <summary>
        /// Gets whether the user has not yet agreed to the EULA.
        /// </summary>
        public static bool NotEulaAccepted
        {
            // Reads ApplicationLicense with no null check, unlike the other members. Call only
            // after Initialize has produced a license.
            get { return ApplicationLicense.GetState(CultureInfo.CurrentUICulture) == EnumLicenseResult.LICENSE_EULA_NOT_ACCEPTED; }
        }

        /// <summary>
        /// Gets whether the user is allowed to open web links.
        /// </summary>
        public static bool CanOpenWebLink
        {
            get
            {
                // The first result is cached for the process lifetime. A license reload or a later
                // Initialize does not refresh it, and a false from an unlicensed start is kept.
                if (!canOpenWebLink.HasValue)
                {
                    canOpenWebLink = GetLimitation(LicenseLimitationId.LT_AppCore_UseWeblinks, GetLimitation_Flag.GLF_SKIPSHOW_CHECK);
                }

                return canOpenWebLink.Value;
            }
        }

        /// <summary>
        /// Gets the EnumLicenseLimitationState value of the license against
        /// the passed <see cref="LicenseLimitationId"/>.
        /// </summary>
        /// <param name="id">The limitation id to get the limitation state for.</param>
        /// <returns>The EnumLicenseLimitationState for the license.</returns>
        public static EnumLicenseLimitationState GetLimitationState(LicenseLimitationId id)
        {
            if (ApplicationLicense == null)
            {
                // Without a license this returns the enum's default value, which
                // IsFeatureAvailable treats as not available.
                return default(EnumLicenseLimitationState);
            }

            return ApplicationLicense.GetLimitationState(id);
        }

        /// <summary>
        /// This check only can be used by trial/free licenses
        /// Check if the passed <see cref="LicenseLimitationId"/> is
        /// trial related. A feature is considered trial related if the
        /// current serial number(s) allow the feature (directly of by hidden trial
        /// limitations) but if both the limitation state and the limitation number
        /// are zero.
        /// </summary>
        /// <param name="id">LicenseLimitationId to check</param>
        /// <returns>TRUE if <see cref="LicenseLimitationId"/> is trial feature, otherwise FALSE</returns>
        public static bool IsLimitationTrialRelated(LicenseLimitationId id)
        {
            // Only these trial-related states count. Any other state, including the default
            // returned without a license, gives false.
            EnumLicenseLimitationState state = GetLimitationState(id);

            switch (state)
            {
                case EnumLicenseLimitationState.ELLS_TRIAL_EXPIRED:
                case EnumLicenseLimitationState.ELLS_PLUGIN_TRIAL_EXPIRED:
                case EnumLicenseLimitationState.ELLS_PART_OF_NON_OPTIONAL_COMBO:
                case EnumLicenseLimitationState.ELLS_TRIAL_AVAILABLE:
                case EnumLicenseLimitationState.ELLS_EXPIRED_TRIAL_EXTENDABLE_BY_UPGRADE:
                case EnumLicenseLimitationState.ELLS_PLUGIN_TRIAL_AVAILABLE:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Checks if the passed <see cref="LicenseLimitationId"/> is
        /// defined as hidden by the hidden trial limitations set.
        /// If the passed value is not defined, it is not a hidden one.
        /// </summary>
        /// <param name="id">LicenseLimitationId to check</param>
        /// <returns>TRUE if <see cref="LicenseLimitationId"/> is hidden, otherwise FALSE</returns>
        public static bool IsLimitationHidden(LicenseLimitationId id)
        {
            // Without a license, IsLimitationVisible returns false, so every limitation reports as
            // hidden.
            return !IsLimitationVisible(id);
        }

        /// <summary>
        /// Checks if the passed <see cref="LicenseLimitationId"/> is
        /// visible to the GUI as a trial feature. If the passed value is
        /// not defined in the hidden trial limitations set, it is considered visible.
        /// </summary>
        /// <param name="id">LicenseLimitationId to check</param>
        /// <returns>TRUE if <see cref="LicenseLimitationId"/> is visible, otherwise FALSE</returns>
        public static bool IsLimitationVisible(LicenseLimitationId id)
        {
            if (ApplicationLicense == null)
            {
                return false;
            }

            return ApplicationLicense.IsLimitationVisible(id);
        }

        /// <summary>
        /// Checks if a feature is available by testing the EnumLicenseLimitationState.
        /// </summary>
        /// <param name="id">LicenseLimitationId to check</param>
        /// <returns>True if feature available, otherwise false.</returns>
        public static bool IsFeatureAvailable(LicenseLimitationId id)
        {
            // Relies on positive states meaning the feature is granted; zero and negative states
            // mean it is not.
            return GetLimitationState(id) > 0;
        }

        /// <summary>
        /// Checks if the license can be activated on this host.
        /// </summary>
        /// <returns>True if activation for this host is possible, otherwise false.</returns>
        public static bool GetActivatableFor(LicenseLimitationId id)
        {
            // The flags ask for the limitation ignoring current activation, so the answer shows
            // whether activation could succeed rather than whether the feature works now.
            return GetLimitation(id, GetLimitation_Flag.GLF_NCLC_FORCE | GetLimitation_Flag.GLF_IGNORE_ACTIVATION);
        }

        /// <summary>
        /// Gets if the license allows the specified <paramref name="id"/>
        /// using the specified params in <paramref name="limitationOptions"/>.
        /// </summary>
        /// <param name="id">The limitation to check for.</param>
        /// <param name="limitationOptions">The limitation options.</param>
        /// <returns>True, if the specified <paramref name="id"/> is allowed.</returns>
        public static bool GetLimitation(LicenseLimitationId id, GetLimitation_Flag limitationOptions = GetLimitation_Flag.Default)
        {
            if (ApplicationLicense == null)
            {
                return false;
            }

            // The license returns a number; any positive value counts as allowed.
            return ApplicationLicense.GetLimitation(id, limitationOptions) > 0;
        }

        /// <summary>
        /// Gets if the license allows the specified combination of <paramref name="limitationIds"/>
        /// using the specified params in <paramref name="limitationOptions"/> and <paramref name="combinationOption"/>.
        /// </summary>
        /// <param name="limitationIds">The limitation id array.</param>
        /// <param name="combinationOption">The combination option.</param>
        /// <param name="limitationOptions">The limitation options.</param>
        /// <returns>True, if the combination result is allowed.</returns>
        public static bool GetMultipleLimitations(LicenseLimitationId[] limitationIds, MultipleLimitationCombination_Flag combinationOption, GetLimitation_Flag limitationOptions)
        {
            if (ApplicationLicense == null)
            {
                return false;
            }

            // How the ids combine is decided by combinationOption; only a positive combined result
            // counts as allowed.
            return ApplicationLicense.GetLimitation_MultipleLimitations(limitationIds, combinationOption, limitationOptions) > 0;
        }

        /// <summary>
        /// Gets whether or not the license allows the specified <paramref name="id"/>
        /// </summary>
        /// <param name="id">The limitation to check for.</param>
        /// <param name="limitationOptions">The limitation options.</param>
        /// <param name="isCheckIds">Set some LicenseLimitationId value as an optional parameter for the API None of the Limitation ID validation occurred before 3.6ppp12, add "isCheckIds" option to prevent unexpected change </param>
        /// <returns>True, if the specified <paramref name="id"/> is allowed.</returns>
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        public static bool GetLimitationWithAdvertisingSession(LicenseLimitationId id, GetLimitation_Flag limitationOptions, bool isCheckIds = false)
        {
            // The check runs inside an advertising session that is disposed right after, even when
            // the check throws.
            using (AdvertisingSessionWrapper advertisingSession = AdvertisingSessionWrapper.Create())
            {
                return advertisingSession.Monitor(() => GetLimitation(id, limitationOptions), isCheckIds);
            }
        }

        /// <summary>
        /// Gets all serial numbers, which are in the licensing scope.
        /// </summary>
        /// <value>The abstract serial numbers.</value>
        public static IEnumerable<IAbstractSerialNumber> AbstractSerialNumbers
        {
            get
            {
                // This is a lazy iterator: the license is read when it is enumerated, not when the
                // property is read. Each enumeration queries the count and the serials again.
                if (ApplicationLicense == null)
                {
                    yield break;
                }

                int count = ApplicationLicense.GetSerialCount();
                for (int i = 0; i < count; i++)
                {
                    yield return ApplicationLicense.GetAbstractSerialNumber(i);
                }
            }
        }

        /// <summary>
        /// Gets the collection of nice formatted serial number strings.
        /// </summary>
        /// <param name="serialNumbers">The serial numbers.</param>
        /// <param name="format">The desired format of the serial number strings.</param>
        /// <returns>The collection of serial number strings.</returns>
        public static IEnumerable<string> GetFormattedSerialString(this IEnumerable<IAbstractSerialNumber> serialNumbers, SerialFormat_Flag format)
        {
            // This is deferred: each enumeration formats the serials again.
            return serialNumbers.Select(serial => serial.GetFormattedSerialString(format));
        }

        /// <summary>
        /// Prints diagnostic info about the abstract serial collection. This method works only in DEBUG mode.
        /// </summary>
        /// <param name="serials">The serial numbers to trace.</param>
        [Conditional("DEBUG")]
        public static void TraceSerials(IEnumerable<IAbstractSerialNumber> serials)
        {
            if (serials == null)
            {
                throw new ArgumentNullException("serials");
            }

            var sb = new StringBuilder();
            foreach (IAbstractSerialNumber serial in serials)
            {
                var sn = serial.GetFormattedSerialString(SerialFormat_Flag.SF_USER_FRIENDLY);
                var category = serial.GetInstallerCategory();
                var internalName = serial.GetInternalProductName();
                var productId = serial.GetProduct();
                // One line per serial, in the form number [category\product\internal name], using
                // invariant formatting for stable trace output.
                sb.AppendFormat(CultureInfo.InvariantCulture, "-> {0} [{1}\\{2}\\{3}]\r\n", sn, category, productId, internalName);
            }

            Trace.TraceInformation("\r\n === Abstract serial numbers === \r\n {0}", sb);
        }

        /// <summary>
        /// Gets the EnumLicenseLimitationState value of the license against the passed LicenseLimitationId.
        /// </summary>
        /// <param name="serial">The serial number.</param>
        /// <param name="id">The limitation id to get the limitation state for.</param>
        /// <returns>The EnumLicenseLimitationState for the license.</returns>
        public static EnumLicenseLimitationState GetLimitationState(this IAbstractSerialNumber serial, LicenseLimitationId id)
        {
            if (serial == null)
            {
                throw new ArgumentNullException("serial");
            }

            // The number output is discarded; only the state is returned. The state stays at
            // default if the call does not set it.
            EnumLicenseLimitationState resultState = default(EnumLicenseLimitationState);
            int resultNumber = 0;
            serial.InternalGetLimitation(id, ref resultNumber, ref resultState);

            return resultState;
        }

        /// <summary>
        /// Queries the license service about changes and updates the current license
        /// if necessary.
        /// </summary>
        public static void ReloadLicense()
        {
            // Reload license status
            ReloadLicenseInternal();

            // Forward to Oops license setup
            OopsLicenseSetup.ReloadLicense();
        }

        /// <summary>
        /// Queries the license service about changes and updates the application
        /// license if necessary.
        /// </summary>
        private static void ReloadLicenseInternal()
        {
            if (ApplicationLicense != null)
            {
                // ForceSync asks for a sync even when the license appears unchanged. Without a
                // license, nothing happens.
                ApplicationLicense.ActualiseLicense(ActualiseLicense_Flag.ForceSync);
            }
        }

        /// <summary>
        /// Determines whether [is trial plugin expired] [the specified id].
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="productId">The product id.</param>
        /// <returns>
        /// 	<c>true</c> if [is trial plugin expired] [the specified id]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsTrialPluginExpired(LicenseLimitationId id, EllemexProductId productId)
        {
            // The overall license state is checked first; serials are scanned only when it does
            // not already report expiry.
            var resultState = GetLimitationState(id);

            // If the user has expired the trial version of a feature, it returns the expired state.
            if (resultState == EnumLicenseLimitationState.ELLS_TRIAL_EXPIRED || resultState == EnumLicenseLimitationState.ELLS_PLUGIN_TRIAL_EXPIRED)
            {
                return true;
            }

            // A product counts as expired if any of its demo serials has expired while it still
            // grants or trial-expires this limitation. Null serials are skipped. The query is
            // enumerated only by Any.
            var trialExpired = from serial in AbstractSerialNumbers
                               where serial != null && serial.IsDemo()
                               let resultStateTemp = GetLimitationState(serial, id)
                               where resultStateTemp > 0 || resultStateTemp == EnumLicenseLimitationState.ELLS_TRIAL_EXPIRED || resultStateTemp == EnumLicenseLimitationState.ELLS_PLUGIN_TRIAL_EXPIRED
                               where serial.IsExpired() && serial.GetProduct() == productId
                               select serial;
            if (trialExpired.Any())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether [is trial expired].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if [is trial expired]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsTrialExpired()
        {
            var retVal = false;
            if (ApplicationLicense != null)
            {
                var retState = EnumLicenseLimitationState.ELLS_UNDEFINED;
                // Only the application state of NATI_Music2Go is checked here, not the current
                // product id. The state stays ELLS_UNDEFINED, so the result is false, if the call
                // leaves it unset.
                ApplicationLicense.GetApplicationState(EllemexApplicationId.NATI_Music2Go, EllemexApplicationVariant.NAV_Application, ref retState);
                if (retState == EnumLicenseLimitationState.ELLS_TRIAL_EXPIRED)
                {
                    retVal = true;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Gets the used serial.
        /// </summary>
        /// <value>The used serial.</value>
        public static IAbstractSerialNumber UsedSerial
        {
            get
            {
                if (ApplicationLicense == null)
                {
                    return null;
                }
                
                return ApplicationLicense.GetUsedSerial();
            }
        }

        /// <summary>
        /// Gets the hidden trial and limitation number for the passed <see cref="LicenseLimitationId"/>.
        /// </summary>
        /// <param name="id">LicenseLimitationId to check</param>
        /// <returns>Remaining trial or limitation number value.</returns>
        public static int GetLimitationNumber(LicenseLimitationId id)
        {
            // Reads ApplicationLicense with no null check, so this throws before Initialize. The
            // raw number is returned, not a yes or no.
            return ApplicationLicense.GetLimitation(id, GetLimitation_Flag.GLF_SKIPSHOW_CHECK);
        }

        /// <summary>
        /// Adds the serial only when no non-demo serial can already start the application. Any
        /// existing serial that qualifies blocks the add, so repeated calls do not store it twice.
        /// </summary>
        public static void AddKwikFreeSerial(EllemexApplicationId appId, string appSerial)
        {
            // Old-generation products are enabled before the setup object is created, so its
            // serial enumeration can include them.
            Global.EnableOldGenProducts(true);

            using (ILicenseSetup licSetup = new CLicenseSetup(false))
            {
                // if there is none or only expired site licenses
                if (!licSetup.GetAbstractSerialNumbers().Any(serial => serial.IsActiveSiteLicense(appId)))
                {
                    // Add serial for target application
                    licSetup.StoreSerialNumber(appSerial, (ILicenseSetup.StoreSerialNumberInputFlags)8);
                }
            }
        }

        private static bool IsActiveSiteLicense(this IAbstractSerialNumber serial, EllemexApplicationId appId)
        {
            // site licenses are not demos
            return serial.IsApplicationStartable(appId) && !serial.IsDemo();
        }

        /// <summary>
        /// Gets the product name.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public static string GetProductName()
        {
            if (ApplicationLicense != null)
            {
                return ApplicationLicense.GetProductName();
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the product id.
        /// </summary>
        public static EllemexProductId GetProductId
        {
            get
            {
                if (ApplicationLicense != null)
                {
                    return ApplicationLicense.GetProductId();
                }

                // Without a license this returns NST_PROD_UNKNOWN rather than throwing.
                return EllemexProductId.NST_PROD_UNKNOWN;
            }
        }

        /// <summary>
        /// Gets the Ellemex 365 state.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "1#")]
        public static EnumEllemex365State GetEllemex365State(IntPtr parent, ref int remainingDays)
        {
            if (ApplicationLicense != null)
            {
                // remainingDays is passed on to the license, and parent is handed to it as a
                // window handle. Without a license, remainingDays is left as it was.
                return ApplicationLicense.GetEllemex365State(parent, ref remainingDays);
            }

            // Without a license this reports not installed.
            return EnumEllemex365State.ELLEMEX365_NOT_INSTALLED;
        }

        /// <summary>
        /// Gets whether the product with the specified <paramref name="id"/> can be started
        /// via the internet shortcut.
        /// </summary>
        /// <param name="id">The product to check.</param>
        /// <returns>True, if the product can be started, otherwise, False.</returns>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Startable")]
        public static bool IsApplicationStartable(EllemexApplicationId id)
        {
            if (ApplicationLicense == null)
            {
                return false;
            }

            return ApplicationLicense.IsApplicationStartable(id);
        }

        /// <summary>
        /// Gets the used stand alone serial number (mirrors IApplicationLicense::IsSignin()).
        /// </summary>
        /// <returns>true if there is a used stand alone serial number otherwise false.</returns>
        public static bool IsSignIn()
        {
            if (ApplicationLicense == null)
            {
                return false;
            }

            return ApplicationLicense.IsSignin();
        }
    }
}
