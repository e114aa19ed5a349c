/*
 * Keeps one process-wide license state in static fields and wraps calls to the license library, so
 * callers get a fallback value when no license has been set. SetLicense, SetEllemexApplication and
 * SetSkipMessage supply that state; Init has to run after SetLicense, because it builds the
 * activable-limitation list only when a license is present. Most getters return 0, false, an empty
 * string or a fixed value when _license is null. The GetLimitation overloads are the core, and the
 * value, verification and cache helpers further down all read through them. Limitation messages go
 * through one shared advertising session that ResetAdvertiseSession creates lazily on the UI
 * dispatcher, or through a temporary session when another parent window is given.
 */
using System;
using SelleVan.Common;
using System.Diagnostics;
using System.Collections.Generic;
using Ellemex.License;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Threading;
using System.Globalization;

namespace SelleVan.Common
{
    /// <summary>
    /// Ellemex License helper class
    /// </summary>
    public static partial class LicenseHelper
    {
        #region Class members
        /// <summary>
        /// Set only by SetLicense. While it is null, most members here skip the library and return
        /// their fallback.
        /// </summary>
        static IApplicationLicense _license;
        /// <summary>
        /// Read only by ShowApplicationMessage and CheckAndShowApplicationMessage, which do nothing
        /// while it is null.
        /// </summary>
        static IEllemexApplication _ellemexApplication;
        /// <summary>
        /// Filled by Init with ids whose global check value is positive. GetLimitation(id, true,
        /// ...) reports 1 for these ids when the plain check gives 0. It stays null until Init runs
        /// with a license.
        /// </summary>
        static Collection<LicenseLimitationId> _activableLimitations;
        /// <summary>
        /// Shared session for the main window. It is created once by InitAdvSession, reused
        /// afterwards and never disposed here. CallDisplayMessagesEx returns false while it is
        /// null.
        /// </summary>
        static IAdvertisingSession _advSession;
        /// <summary>
        /// When true, ResetAdvertiseSession returns at once, so the shared-session path of
        /// ShowLimitationMessage shows no message.
        /// </summary>
        static bool _skipMessage;

        #endregion

        #region Static members

        #region Initialization
        /// <summary>
        /// Init License
        /// </summary>
        public static void Init()
        {
            // Without a license, Init leaves _activableLimitations as it was, so a global lookup
            // keeps only the plain check result.
            if (_license != null)
            {
                var list = new Collection<LicenseLimitationId>();
                // Probes each integer id from 0 to 610 with the Check and GlobalValue flags
                // combined. An id is kept when the result is above 0.
                for (int i = 0; i < 611; ++i)
                {
                    LicenseLimitationId id = (LicenseLimitationId)i;
                    int limitation = _license.GetLimitation(id, GetLimitation_Flag.Check | GetLimitation_Flag.GlobalValue);
                    if (limitation > 0)
                    {
                        list.Add(id);
                    }
                }
                // The field is replaced by the finished list, not appended to, so calling Init
                // again rebuilds it from scratch.
                _activableLimitations = list;
            }
        }

        #endregion

        #region Getters

        /// <summary>
        /// Get the current Product ID
        /// </summary>
        public static EllemexProductId GetProductID()
        {
            if (_license != null)
            {
                return _license.GetProductId();
            }
            else
            {
                return (EllemexProductId)(-1);
            }
        }

        /// <summary>
        /// The outputs are reset to empty strings and false before the query, so they keep those
        /// values when no license is set. The caller's incoming bForceUpdate value is discarded.
        /// The result is true only when a license exists and its own update check returns true.
        /// </summary>
        public static bool GetUpdateState(out string sVersion, out string sReleaseNote, ref bool bForceUpdate)
        {
            IApplicationLicense license = GetLicense();
            sVersion = string.Empty;
            sReleaseNote = string.Empty;
            bForceUpdate = false;

            return license != null
                && license.GetUpdateState(out sVersion, out  sReleaseNote, ref bForceUpdate);
        }

        /// <summary>
        /// Works like GetUpdateState but passes appId through. The library takes the strings by ref
        /// here, so they start out empty.
        /// </summary>
        public static bool GetUpdateStateSync(int appId, out string sVersion, out string sReleaseNote, ref bool bForceUpdate)
        {
            IApplicationLicense license = GetLicense();
            sVersion = string.Empty;
            sReleaseNote = string.Empty;
            bForceUpdate = false;

            return license != null
                && license.GetUpdateStateSync(appId, ref sVersion, ref  sReleaseNote, ref bForceUpdate);
        }

        /// <summary>
        /// Only replaces the field. The activable list from an earlier Init is kept until Init runs
        /// again.
        /// </summary>
        public static void SetLicense(IApplicationLicense license)
        {
            _license = license;
        }

        public static IApplicationLicense GetLicense()
        {
            return _license;
        }

        public static void SetSkipMessage(bool skipMessage)
        {
            _skipMessage = skipMessage;
        }

        public static void SetEllemexApplication(IEllemexApplication ellemexApplication)
        {
            _ellemexApplication = ellemexApplication;
        }

        /// <summary>
        /// A zero handle falls back to AppSolution.MainWindowHandle. If that is also zero, no
        /// session is made and null is returned. The caller owns the returned session:
        /// ShowLimitationMessage disposes its temporary one, while InitAdvSession keeps the shared
        /// one.
        /// </summary>
        public static IAdvertisingSession CreateAdvertisingSession(IntPtr hwndParent)
        {
            IntPtr parentHwnd = hwndParent;
            // if parent window invalid set default sometimes no parent window set on activation modul as no UI was shown
            if (parentHwnd == IntPtr.Zero)
                parentHwnd = AppSolution.MainWindowHandle;
            if (parentHwnd == IntPtr.Zero)
                return null;
            IAdvertisingSession advSession = new CAdvertisingSessionAdapter(parentHwnd, "Ellemex Video", EllemexAdverSessionMode.Automatic);

            advSession.SetAutoDisplayDelay(0);

            return advSession;
        }

        /// <summary>
        /// Resolves the link id for the current UI culture and starts a process on the returned
        /// URL. A null or empty URL does nothing.
        /// </summary>
        public static void OpenWebLink(WebLinkId id)
        {
            IWebLink weblink = new CWebLinkAdapter(id, CultureInfo.CurrentCulture);

            if (weblink != null)
            {
                string sUrl = weblink.GetURL();
                if (!string.IsNullOrEmpty(sUrl))
                    System.Diagnostics.Process.Start(string.Format(CultureInfo.InvariantCulture, sUrl));
            }
        }

        /// <summary>
        /// Uses the language from CAdvertisingSessionAdapter only when Global reports that the
        /// license was initialized by the application object. A null result or an ArgumentException
        /// falls back to CultureInfo.CurrentCulture.
        /// </summary>
        public static CultureInfo Language
        {
            get
            {
                // Exception happens EllemexApplication 'Start' method runs independent to EllemexApplication constructor, that's OK for us 
                if (Global.IsEllemexLicenseInitializedByEllemexApplication())
                {
                    try
                    {
                        CultureInfo cultureInfo = CAdvertisingSessionAdapter.GetLanguage();
                        if (cultureInfo != null)
                        {
                            return cultureInfo;
                        }
                    }
                    catch (System.ArgumentException)
                    {
                    }
                }
                return CultureInfo.CurrentCulture;
            }
        }

        /// <summary>
        /// Returns false when no license is set. It also returns false when the name is null or is
        /// not a known culture; both of those cases are traced through NVTrace.ErrorOutput first.
        /// Any other exception propagates.
        /// </summary>
        public static bool IsLanguageAllowed(string strLanguage)
        {
            if (_license != null)
            {
                try
                {
                    CultureInfo cultureInfo = new CultureInfo(strLanguage);
                    if (cultureInfo != null)
                    {
                        return _license.IsLanguageAllowed(cultureInfo);
                    }
                }
                catch (System.ArgumentNullException e)
                {
                    NVTrace.ErrorOutput("System.ArgumentNullException from LicenseHelper.IsLanguageAllowed, exception:{0}", e.Message);
                }
                catch (System.Globalization.CultureNotFoundException e)
                {
                    NVTrace.ErrorOutput("System.Globalization.CultureNotFoundException from LicenseHelper.IsLanguageAllowed, exception:{0}, language:{1}", e.Message, strLanguage);
                }
            }
            return false;
        }
        #endregion

        #region Get License Information
        /// <summary>
        /// Get SubBrand, Brand, if flag is true, globalvalue
        /// </summary>
        public static bool GetBrands(out EnumBrandingId eBrandId,
                                     out EnumSubBrandId eSubBrandI,
                                     out string sBrandingName,
                                     out string sApplication,
                                     out string sFullName,
                                     out EnumBrandColorId eColorIndex)
        {
            // Without a license, every output gets a default: zero-valued brand and sub-brand ids,
            // empty strings and the default color id, and the result is false.
            if (_license != null)
            {
                return (_license.GetBranding(out eBrandId, out eSubBrandI, out sBrandingName, out sApplication, out sFullName, out eColorIndex));
            }
            else
            {
                eBrandId = (EnumBrandingId)0;
                eSubBrandI = (EnumSubBrandId)0;
                sBrandingName = string.Empty;
                sApplication = string.Empty;
                sFullName = string.Empty;
                eColorIndex = EnumBrandColorId.Ellemex_Red_Default_i11;
                return false;
            }
        }

        /// <summary>
        /// Get Limitation directly through user application
        /// </summary>
        public static int GetLimitation(LicenseLimitationId id, int flag)
        {
            // The int is cast straight to GetLimitation_Flag, so callers can pass combined flag
            // bits. Without a license the result is 0.
            if (_license != null)
            {
                GetLimitation_Flag limitationFlag = (GetLimitation_Flag)flag;
                return _license.GetLimitation(id, limitationFlag);
            }
            else
                return 0;
        }

        /// <summary>
        /// Get limitation, if requireGlobal == true, use Global value
        /// </summary>
        public static int GetLimitation(LicenseLimitationId id, bool requireGlobal, bool bShowAdvertise = false)
        {
            // bShowAdvertise picks Consume instead of Check. A zero result becomes 1 only when
            // requireGlobal is true and Init listed the id. For example, a plain result of 0 for a
            // listed id gives 1 with requireGlobal true, but 0 with it false. A nonzero result is
            // returned unchanged.
            int res = 0;
            if (_license != null)
            {
                res = _license.GetLimitation(id, bShowAdvertise ? GetLimitation_Flag.Consume : GetLimitation_Flag.Check);
                if (res == 0 && requireGlobal && _activableLimitations != null && _activableLimitations.Contains(id))
                {
                    res = 1;
                }
            }
            return res;
        }

        /// <summary>
        /// Forwards to the shared session only. It returns false until InitAdvSession or
        /// ResetAdvertiseSession has created that session.
        /// </summary>
        public static bool CallDisplayMessagesEx(ref DisplayMessagesResult mpResult, string sReplacementForPlaceHolder)
        {
            if (_advSession != null)
            {
                return _advSession.DisplayMessagesEx(ref mpResult, sReplacementForPlaceHolder);
            }
            return false;
        }

        /// <summary>
        /// Show limitation message
        /// </summary>
        public static void ShowLimitationMessage(LicenseLimitationId id, IntPtr hwndParent)
        {
            // A nonzero handle other than the main window gets a temporary session. A zero handle
            // or the main window handle uses the shared session through ResetAdvertiseSession.
            // Both branches publish NotifyCloseModelessDialogEvent, then call GetLimitation with
            // Consume and discard its result, before any message is displayed.
            if (hwndParent != IntPtr.Zero && hwndParent != AppSolution.MainWindowHandle)
            {
                IAdvertisingSession advSession = CreateAdvertisingSession(hwndParent);

                // If no temporary session could be made or no license is set, nothing is published
                // or consumed.
                if (advSession != null && _license != null)
                {
                    AppSolution.GetEvent<NotifyCloseModelessDialogEvent>().Publish(EventArgs.Empty);
                    _license.GetLimitation(id, GetLimitation_Flag.Consume);
                    advSession.DisplayMessages();

                    // The temporary session belongs to this call, so it is reset and disposed
                    // here.
                    advSession.ResetSession();
                    ((IDisposable)advSession).Dispose();
                }
            }
            else
            {
                // This path needs an existing shared session. While it is null, nothing happens
                // here, even though ResetAdvertiseSession could create one.
                if (_license != null && _advSession != null)
                {
                    AppSolution.GetEvent<NotifyCloseModelessDialogEvent>().Publish(EventArgs.Empty);
                    _license.GetLimitation(id, GetLimitation_Flag.Consume);
                    ResetAdvertiseSession();
                }
            }
        }

        /// <summary>
        /// Get ShowLimitationMessage, if no license return 1.
        /// </summary>
        public static int ShowLimitationMessage2(LicenseLimitationId id, IntPtr parentWindowHandle)
        {
            // Shows the message, then rereads the value with a plain Check and no global fallback.
            // Without a license the result is 1, whereas GetLimitation returns 0 in that case.
            if (_license != null)
            {
                ShowLimitationMessage(id, parentWindowHandle);
                return GetLimitation(id, false, false);
            }
            return 1;
        }

        /// <summary>
        /// Show application message
        /// </summary>
        public static void ShowApplicationMessage(EllemexApplicationId id, IntPtr hwndParent)
        {
            // A zero handle is replaced by the main window handle. Nothing happens unless an
            // application object was set; the call passes empty strings and the smart update link
            // id.
            IntPtr parentHwnd = hwndParent;
            // if parent window invalid set default sometimes no parent window set on activation module as no UI was shown
            if (parentHwnd == IntPtr.Zero)
                parentHwnd = AppSolution.MainWindowHandle;

            if (_ellemexApplication != null)
            {
                _ellemexApplication.CheckAndDisplayApplication(id, parentHwnd, "", "", WebLinkId.Ellemex_Start_Smart_Update_Url);
            }
        }

        /// <summary>
        /// Same flow as ShowApplicationMessage, with isAllowed passed through by ref. isAllowed
        /// stays unchanged when no application object is set.
        /// </summary>
        public static void CheckAndShowApplicationMessage(EllemexApplicationId id, IntPtr hwndParent, ref bool isAllowed)
        {
            IntPtr parentHwnd = hwndParent;
            // if parent window invalid set default sometimes no parent window set on activation module as no UI was shown
            if (parentHwnd == IntPtr.Zero)
                parentHwnd = AppSolution.MainWindowHandle;

            if (_ellemexApplication != null)
            {
                _ellemexApplication.CheckAndDisplayApplication(id, parentHwnd, "", "", WebLinkId.Ellemex_Start_Smart_Update_Url, ref isAllowed);
            }
        }

        /// <summary>
        /// Creates the shared session once for the main window. If the main window handle is still
        /// zero, the field stays null and a later call tries again.
        /// </summary>
        public static void InitAdvSession()
        {
            if (_advSession == null)
            {
                _advSession = CreateAdvertisingSession(AppSolution.MainWindowHandle);
            }
        }

        /// <summary>
        /// The body runs only on the Application.Current dispatcher thread. From any other thread
        /// the method calls itself again through a synchronous Dispatcher.Invoke, so the calling
        /// thread waits for the UI thread. On the UI thread it creates the shared session if
        /// needed; with a license, it then displays pending messages and resets the session.
        /// </summary>
        public static void ResetAdvertiseSession()
        {
            if (_skipMessage) { return; }
            if (Dispatcher.CurrentDispatcher == Application.Current.Dispatcher)
            {
                if (_advSession == null)
                {
                    InitAdvSession();
                }
                if (_license != null && _advSession != null)
                {
                    _advSession.DisplayMessages();
                    _advSession.ResetSession();
                }
            }
            else
            {
                Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    ResetAdvertiseSession();
                }));
            }
        }

        // No affect result, have been called on activation already, but keep isverbose flag
        public static int AdvertizeLimitation(LicenseLimitationId limID)
        {
            // Passes a flag value of 0, with no flag bits set, straight to the library. Without a
            // license the result is 0.
            if (_license != null)
            {
                return _license.GetLimitation(limID, 0);
            }
            return 0;
        }

        /// <summary>
        /// Get Limitation normal value(check)
        /// </summary>
        public static int GetLimitationValue(LicenseLimitationId id)
        {
            // Plain Check through the int overload, with no global fallback and no consumption.
            return GetLimitation((id), (int)GetLimitation_Flag.Check);
        }

        /// <summary>
        /// Get Limitation with advertisement about global value
        /// </summary>
        public static int GetLimitationValue(LicenseLimitationId id, bool showAdvertise)
        {
            // Check or Consume through the bool overload with requireGlobal false, so Init's
            // activable ids are not raised to 1.
            return GetLimitation(id, false, showAdvertise);
        }

        /// <summary>
        /// Get Limitation with advertisement about global value
        /// </summary>
        public static int GetLimitationValue(LicenseLimitationId id, bool consume, bool showAdvertise)
        {
            // Reads with Consume or Check. When that result is 0 and showAdvertise is set, the
            // message is shown on the main-window path and the value is reread with Check. For
            // example, consume true with a first result of 0 returns the second, Check-based
            // value.
            int iLimitation = GetLimitation(id, consume ? (int)GetLimitation_Flag.Consume : (int)GetLimitation_Flag.Check);
            if (iLimitation == 0 && showAdvertise)
            {
                ShowLimitationMessage(id, IntPtr.Zero);
                iLimitation = GetLimitation(id, (int)GetLimitation_Flag.Check);
            }

            return iLimitation;
        }

        /// <summary>
        /// Get latest check state for Limitation
        /// </summary>
        public static int GetLimitationState(LicenseLimitationId limID)
        {
            // Casts the library state to int. Without a license the fixed value -10999 comes back
            // instead.
            if (_license != null)
            {
                return (int)_license.GetLimitationState(limID);
            }
            else
            {
                return -10999;
            }
        }

        /// <summary>
        /// Uses requireGlobal true, so an id listed by Init counts as 1 when its plain value is 0.
        /// showAdvertise switches the read to Consume.
        /// </summary>
        public static int GetLimitationGlobalValue(LicenseLimitationId id, bool showAdvertise = false)
        {
            return GetLimitation(id, true, showAdvertise);
        }
        #endregion

        #region Verification of limitations
        /// <summary>
        /// Resets the list of used limitations from the prior go.
        /// </summary>
        public static void ResetUsedLimitations()
        {
            if (_license != null)
            {
                // Only the call with true as the second argument matters here. The one-element
                // buffer and the returned count are discarded.
                LicenseLimitationId[] overwrittenlimitations = new LicenseLimitationId[1];
                _license.GetUsedLimitations(ref overwrittenlimitations, true);
            }
        }

        /// <summary>
        /// Verifies the given list of limitations against the actual License.
        /// </summary>
        /// <param name="limitations">the list of limitations to check.</param>
        /// <returns>true when the given limitations are allowed at all.</returns>
        public static bool VerifyLimitations(LicenseLimitationId[] limitations)
        {
            // A null array counts as nothing to check and gives true, and so does an empty one.
            // The loop stops at the first id whose plain check, with no global fallback, is 0.
            if (limitations == null) { return true; }
            foreach (var limitation in limitations)
            {
                if (0 == GetLimitation(limitation, false, false)) { return false; }
            }
            return true;
        }

        /// <summary>
        /// Verifies the list of Used limitations against the actual License.
        /// </summary>
        /// <returns>true when the used limitations are allowed at all.</returns>
        public static bool VerifyUsedLimitations()
        {
            // Without a license the result is false, unlike VerifyLimitations with null input,
            // which gives true.
            if (_license == null) { return false; }

            LicenseLimitationId[] limitations = new LicenseLimitationId[1];

            // The first call, with a one-element buffer, is used for the count. If the count is
            // below 1 the result is true. Otherwise an array of exactly that size is filled by a
            // second call; a count of 3, for example, gives a 3-element array.
            int numLimitations = _license.GetUsedLimitations(ref limitations, false);
            if (numLimitations < 1) { return true; }
            limitations = new LicenseLimitationId[numLimitations];
            _license.GetUsedLimitations(ref limitations, false);
            foreach (var limitation in limitations)
            {
                if (0 == GetLimitation(limitation, false, false)) { return false; }
            }
            return true;
        }

        /// <summary>
        /// Returns a list of the used limitations.
        /// </summary>
        /// <returns>list of the used limitations.</returns>
        public static IList<LicenseLimitationId> GetUsedLimitations()
        {
            // Returns null rather than an empty list when there is no license or the count is
            // below 1. It uses the same count-then-fetch pattern as VerifyUsedLimitations and
            // copies the result into a new list.
            if (_license == null) { return null; }
            LicenseLimitationId[] limitations = new LicenseLimitationId[1];
            int numLimitations = _license.GetUsedLimitations(ref limitations, false);
            if (numLimitations < 1) { return null; }
            limitations = new LicenseLimitationId[numLimitations];
            _license.GetUsedLimitations(ref limitations, false);
            return new List<LicenseLimitationId>(limitations);
        }

        /// <summary>
        /// Gets a List of usable limitations for the actual user.
        /// </summary>
        /// <returns>The list of usable limitations for the actual user.</returns>
        public static IList<LicenseLimitationId> GetUsableLimitations()
        {
            // Walks every value defined by the LicenseLimitationId enum, not Init's numeric range,
            // and keeps those whose plain check is above 0. Without a license GetLimitation
            // returns 0, so the list comes back empty.
            var usableLimitations = new List<LicenseLimitationId>();
            // iterate through all limitationids defiend by the library enum:
            foreach (LicenseLimitationId limitationID in Enum.GetValues(typeof(LicenseLimitationId)))
            {
                if (0 < GetLimitation(limitationID, false, false))
                {
                    usableLimitations.Add(limitationID);
                }
            }
            return usableLimitations;
        }

        /// <summary>
        /// Reads the values of the given collection of limitations and stores the values in the returned list of limitationistes.
        /// </summary>
        /// <param name="limitations">The limitations to check.</param>
        /// <returns>Dictionary containing limitation states (that must be given to CheckLicenseChanged() afterwards)</returns>
        public static Dictionary<LicenseLimitationId, int> GetLimitationValues(Collection<LicenseLimitationId> limitations)
        {
            // Reads with Check only and never shows an advertisement.
            return GetLimitationValues(limitations, false);
        }

        /// <summary>
        /// Reads the values of the given collection of limitations and stores the values in the Dictionary
        /// </summary>
        /// <param name="limitations">The limitations to check.</param>
        /// <param name="showAdvertise"></param>
        /// <returns>Dictionary containing limitation states (that must be given to CheckLicenseChanged() afterwards)</returns>
        public static Dictionary<LicenseLimitationId, int> GetLimitationValues(Collection<LicenseLimitationId> limitations, bool showAdvertise)
        {
            // Null or empty input gives null. Without a license the result is an empty dictionary.
            // If an id appears twice, the later read overwrites the earlier one. Each value comes
            // from GetLimitationValue(id, showAdvertise), which has no global fallback.
            if (limitations == null || limitations.Count == 0) { return null; }
            Dictionary<LicenseLimitationId, int> limitationCache = new Dictionary<LicenseLimitationId, int>(limitations.Count);
            if (_license != null)
            {
                foreach (LicenseLimitationId id in limitations)
                {
                    limitationCache[id] = GetLimitationValue(id, showAdvertise);
                }
            }
            return limitationCache;
        }

        /// <summary>
        /// Checks the license against the provided limitation values.
        /// </summary>
        /// <param name="limitations">The limitation values to verify.</param>
        /// <returns>true if an error occured while reverifying</returns>
        public static bool CheckLicenseChanged(Dictionary<LicenseLimitationId, int> limitations)
        {
            // Null or empty input gives false. It returns true at the first stored value that
            // differs from a fresh plain Check; for example, a stored {A: 1} gives true once A now
            // reads 0.
            if (limitations == null || limitations.Count == 0) { return false; }
            foreach (var pair in limitations)
            {
                if (pair.Value != GetLimitation(pair.Key, false, false))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region Check temporarily available applications
        public static bool IsApplicationAllowed(EllemexApplicationId applicationId)
        {
            // Without a license the result is false.
            return _license != null
                && _license.IsApplicationStartable(applicationId);
        }

        public static EllemexApplicationVariant GetApplicationVariant()
        {
            if (_license != null)
            {
                // The id and variant are seeded before the ref call. Only the variant is returned,
                // and the id the library writes back is dropped.
                EllemexApplicationId appId = EllemexApplicationId.Ellemex_A__CoverDesigner;
                EllemexApplicationVariant appVariant = (EllemexApplicationVariant)(-1);
                _license.GetApplicationId(ref appId, ref appVariant);
                return appVariant;
            }
            else
            {
                return (EllemexApplicationVariant)(-1);
            }
        }

        public static bool IsLimitationVisible(LicenseLimitationId id)
        {
            // Without a license the result is true, the opposite of most fallbacks in this class.
            return _license == null || _license.IsLimitationVisible(id);
        }
        #endregion

        #region Product state
        /// <summary>
        /// Created once when the class is initialized and independent of _license. Instance always
        /// returns this same object.
        /// </summary>
        private static readonly LicenseState _state = new LicenseState();

        /// <summary>
        /// The state of the program's licence, for the editor.
        /// </summary>
        public static LicenseState Instance
        {
            get { return _state; }
        }
        #endregion

        #region Check trial version
        /// <summary>
        /// Without a license the result is false.
        /// </summary>
        public static bool IsTrialVersion()
        {
            return _license != null
                && _license.GetProductId() == EllemexProductId.TrialVideo;
        }
        #endregion

        #region Check Show Upgrade
        /// <summary>
        /// Check if need show upgrade icon for given limitation
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool IsShowUpgradeIcon(LicenseLimitationId id)
        {
            // True only when the plain check is 0, the global lookup (which includes Init's
            // activable fallback) is nonzero, and a Check with DontShowTrialLimit is also 0. For
            // example, plain 0, an id listed by Init giving 1, and a trial-limit check of 0 give
            // true. The conditions short-circuit in that order.
            if (_license != null)
            {
                if (GetLimitation(id, (int)GetLimitation_Flag.Check) == 0
                    && GetLimitationGlobalValue(id) != 0
                    && _license.GetLimitation(id, GetLimitation_Flag.Check | GetLimitation_Flag.DontShowTrialLimit) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Used for activation entry to check if AMC need update the license.
        /// </summary>
        /// <returns></returns>
        public static bool RequireUpgrade()
        {
            // Calls the library with only the id, so that overload's own flags apply. A nonzero
            // result means true.
            if (_license == null)
            {
                return false;
            }
            if (_license.GetLimitation(LicenseLimitationId.UGRequire) != 0)
            {
                return true;
            }

            return false;
        }
        #endregion

        #region Get Product name
        public static string GetProductName()
        {
            // Without a license the result is an empty string.
            if (_license != null)
            {
                return _license.GetProductName();
            }
            return string.Empty;
        }

        public static EnumEllemex365State GetEllemex365State(IntPtr hwndParent, ref int remainingdays)
        {
            // Without a license, remainingdays is left untouched and the ShowNothing state is
            // returned.
            if(_license != null)
            {
                return _license.GetEllemex365State(hwndParent, ref remainingdays);
            }

            return EnumEllemex365State.ShowNothing;
        }
        #endregion

        #endregion
    }
}
