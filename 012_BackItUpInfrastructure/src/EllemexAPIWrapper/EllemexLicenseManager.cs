/*
 * Wraps the licensing library for the backup application as one shared instance. Init picks an
 * application id from the current generation strategy, opens the license, checks that the license
 * reports the same id, caches product data and runs the start-up check; Uninit disposes what Init
 * opened. Most other members read ApplicationLicense without a null check, so they need a
 * successful Init first. Dialog-showing calls set IsLicenseWindowPopup around their work, and both
 * that flag and checkLicenseCount are guarded by lock(this). The Store build returns early from
 * most paths and never creates EllemexApplication.
 */
using Ellemex.Framework.Toolkit;
using BackItUp.NLogger;
using Utilities.Generation;
using Utilities.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Windows;
using Microsoft.Practices.Prism.ViewModel;
using System.Windows.Interop;
using Ellemex.License;
using System.Globalization;
using System.Threading;

namespace BackItUp.Infrastructure.EllemexAPIWrapper
{
    public class EllemexLicenseManager : NotificationObject
    {
        #region singleton
        /// <summary>
        /// The runtime runs this nested type's static initializer once, so every read of Instance
        /// returns the same object, and the private constructor below stops other code from making
        /// a second one.
        /// </summary>
        private class Nested
        {
            internal static readonly EllemexLicenseManager instance = new EllemexLicenseManager();
        }

        public static EllemexLicenseManager Instance
        {
            get { return Nested.instance; }
        }

        private EllemexLicenseManager()
        {
        }
        #endregion

        #region Members
        /// <summary>
        /// Cast to WebLinkId in EllemexKnowhowUrl to select which web link the adapter resolves.
        /// </summary>
        private const int TOPICID = 161998015;
        /// <summary>
        /// The language is fixed to LCID 1033 and is never changed in this class. It is separate
        /// from the UI culture that Init and EllemexKnowhowUrl read from the current thread.
        /// </summary>
        private CultureInfo m_Language = new CultureInfo(1033);//1033 represent English.
        #endregion

        #region Properties
        /// <summary>
        /// Backing field; writes go through SetIsLicenseWindowPopup so they happen under
        /// lock(this).
        /// </summary>
        private bool isLicenseWindowPopup;
        /// <summary>
        /// Chosen again on every read from the strategy's IsVLVersion flag, and virtual so a
        /// subclass can pick a different id.
        /// </summary>
        public virtual EllemexApplicationId EllemexLauncherAppId { get { return GenerationManager.Instance.GenerationStrategy.IsVLVersion ? EllemexApplicationId.ELLEMEX_APPLICATION_ID_ELLEMEXMusicAllStarsBIU : EllemexApplicationId.ELLEMEX_APPLICATION_ID_NEROLAUNCHER; } }

        /// <summary>
        /// Set by Init. It is null before Init, after Uninit and after a failed Init, and most
        /// queries below dereference it directly.
        /// </summary>
        public IApplicationLicense ApplicationLicense { get; private set; }
        /// <summary>
        /// Created by Init only outside the Store build; ShowLicenseWindow and CloseLicenseWindow
        /// call it without a null check.
        /// </summary>
        public IEllemexApplication EllemexApplication { get; private set; }
        /// <summary>
        /// Written only by SetSuitableConfig. It decides the id passed to the license library and
        /// whether IsProductEllemex365 is true.
        /// </summary>
        public EllemexApplicationId ApplicationId { get; private set; }
        public string ApplicationName { get; private set; }

        public EllemexApplicationVariant ApplicationVariant { get; private set; }
        /// <summary>
        /// ApplicationProductType
        /// </summary>
        public EllemexProductId ProductId { get; private set; }
        public EllemexProductGroupId GroupId { get; private set; }
        public int OemID { get; private set; }
        /// <summary>
        /// Starts as an empty string so readers get a non-null value before Init; Init replaces it
        /// with the license's product name.
        /// </summary>
        public string ProductType { get; private set; } = string.Empty;
        public CultureInfo Language
        {
            get
            {
                return this.m_Language;
            }
        }

        /// <summary>
        /// The setter raises PropertyChanged on every write, even when the value does not change,
        /// so bound views see each show and hide.
        /// </summary>
        public bool IsLicenseWindowPopup
        {
            get
            {
                return this.isLicenseWindowPopup;
            }
            set
            {
                this.isLicenseWindowPopup = value;
                this.RaisePropertyChanged("IsLicenseWindowPopup");
            }
        }

        private bool isClosedByLicense;
        /// <summary>
        /// the value of IsClosedByLicense is available after calling API IsApplicationLicenseValid
        /// </summary>
        public bool IsClosedByLicense
        {
            get { return this.isClosedByLicense; }
            private set { this.isClosedByLicense = value; }
        }

        /// <summary>
        /// if the count is over than zero, it means Check License function has been running concurrently
        /// </summary>
        private int checkLicenseCount = 0;
        /// <summary>
        /// Read without taking the lock, so a reader may see a value that another thread is about
        /// to change.
        /// </summary>
        public int CheckLicenseCount
        {
            get { return checkLicenseCount; }
        }

        private readonly IList<EllemexProductId> generationIndepentIDs = new List<EllemexProductId>()
        {
           EllemexProductId.ELLEMEX_APPLICATION_KNOWHOW_22_INDEPENDENT ,  
        };

        /// <summary>
        /// True only while ProductId is one of the ids in generationIndepentIDs; before Init
        /// ProductId holds its default value.
        /// </summary>
        public bool IsAppVersionNotGenerationDependent { get { return generationIndepentIDs.Contains(ProductId); } }

        public string EllemexKnowhowUrl
        {
            // Starts from a fixed fallback address and only replaces it when the adapter succeeds.
            // Any exception is logged and swallowed, so the getter never throws. It uses the
            // thread's current UI culture, not Language.
            get
            {
                string url = "https://www.vendor.example";
                try
                {
                    url = new CWebLinkAdapter((WebLinkId)TOPICID, Thread.CurrentThread.CurrentUICulture).GetURL();
                }
                catch (Exception e)
                {
                    LogHelper.UILogger.Debug("EllemexKnowhowUrl exception:", e);
                }
                return url;
            }
        }

        /// <summary>
        /// Resource keys read only in the Store build by GetTrademarkDisclaimer. The list order is
        /// the order of the lines in the resulting text.
        /// </summary>
        private List<String> applicationDefinitions = new List<string>()
            {
                "Ellemex.Framework.Wpf.UI.LicenseAboutEllemex",           
                "Ellemex.Framework.Wpf.UI.LicenseAboutMedia",           
                "Ellemex.Framework.Wpf.UI.LicenseAboutGracenote",          
                "Ellemex.Framework.Wpf.UI.LicenseAboutAVCHD",            
                "Ellemex.Framework.Wpf.UI.LicenseAboutFacebook",         
                "Ellemex.Framework.Wpf.UI.LicenseAboutYahoo",             
                "Ellemex.Framework.Wpf.UI.LicenseAboutMySpace",            
                "Ellemex.Framework.Wpf.UI.LicenseAboutGoogle",             
                "Ellemex.Framework.Wpf.UI.LicenseAboutApple",             
                "Ellemex.Framework.Wpf.UI.LicenseAboutBluray",            
                "Ellemex.Framework.Wpf.UI.LicenseAboutDVD",              
                "Ellemex.Framework.Wpf.UI.LicenseAboutBluetooth",        
                "Ellemex.Framework.Wpf.UI.LicenseAboutBlueUSB",           
                "Ellemex.Framework.Wpf.UI.LicenseAboutMicrosoft",          
                "Ellemex.Framework.Wpf.UI.LicenseAboutPegasus",            
                "Ellemex.Framework.Wpf.UI.LicenseAboutFacevacs",          
                "Ellemex.Framework.Wpf.UI.LicenseAboutDivx",              
                "Ellemex.Framework.Wpf.UI.LicenseAboutDVB",               
                "Ellemex.Framework.Wpf.UI.LicenseAboutNVIDIA",            
                "Ellemex.Framework.Wpf.UI.LicenseAboutSony",              
                "Ellemex.Framework.Wpf.UI.LicenseAboutHDV",               
                "Ellemex.Framework.Wpf.UI.LicenseAbout3GPP",              
                "Ellemex.Framework.Wpf.UI.LicenseAboutAdobe",             
                "Ellemex.Framework.Wpf.UI.LicenseAboutAMD",                
                "Ellemex.Framework.Wpf.UI.LicenseAboutLinux",             
                "Ellemex.Framework.Wpf.UI.LicenseAboutCompactFlash",       
                "Ellemex.Framework.Wpf.UI.LicenseAboutUPnP",               
                "Ellemex.Framework.Wpf.UI.LicenseAboutIEEE",              
                "Ellemex.Framework.Wpf.UI.LicenseAboutPhilips",           
                "Ellemex.Framework.Wpf.UI.LicenseAboutInstallShield",     
                "Ellemex.Framework.Wpf.UI.LicenseAboutUnicode",           
                "Ellemex.Framework.Wpf.UI.LicenseAboutCheckPoint",         
                "Ellemex.Framework.Wpf.UI.LicenseAboutLabelflash",        
                "Ellemex.Framework.Wpf.UI.LicenseAboutLightScribe",        
                "Ellemex.Framework.Wpf.UI.LicenseAboutIntel",             
                "Ellemex.Framework.Wpf.UI.LicenseAboutMP3",                
                "Ellemex.Framework.Wpf.UI.LicenseAboutATT",               
                "Ellemex.Framework.Wpf.UI.LicenseAboutOther",             
            };

        #endregion

        #region Public Method

        /// <summary>
        /// Inits this instance.
        /// </summary>
        public bool Init()
        {
            try
            {
                // Must run before CheckAndInitLicense because it sets ApplicationId, which that
                // call and the checks below read.
                this.SetSuitableConfig();

                // Captured before the license calls so that OnAppStart and the language error log
                // both use the same culture.
                CultureInfo uiCultureInfo = Thread.CurrentThread.CurrentUICulture;
                this.ApplicationLicense = Ellemex.License.Global.CheckAndInitLicense(this.ApplicationId);

                EllemexApplicationId application = this.ApplicationId;
                EllemexApplicationVariant Variant = EllemexApplicationVariant.ELLEMEX_APPLICATION_VARIANT_UNKNOWN;
                // The library writes the id and variant it actually holds back through the ref
                // arguments. A different id makes Init return false without throwing, and
                // ApplicationLicense stays assigned in that case.
                this.ApplicationLicense.GetApplicationId(ref application, ref Variant);
                if (application != this.ApplicationId)
                {
                    LogHelper.UILogger.Debug("ApplicationId is not equal to License app id");
                    return false;
                }

                this.ApplicationName = this.ApplicationLicense.GetApplicationName();
                this.ProductId = this.ApplicationLicense.GetProductId();
                this.ProductType = this.ApplicationLicense.GetProductName();
                this.GroupId = this.ApplicationLicense.GetProductGroupId();
                this.ApplicationVariant = Variant;

                // Store builds never create EllemexApplication, so the start-up check below is
                // skipped for them and EllemexApplication stays null.
                if (!GenerationManager.Instance.IsWindowsStoreStrategy)
                {
                    this.EllemexApplication = new CEllemexApplicationAdapter();
                }

                if (this.EllemexApplication != null && ApplicationLicense != null)
                {
                    // Flags value 0 requests no init flags, and IntPtr.Zero passes no parent
                    // window for any dialog the library shows.
                    OnAppStart_Status OnAppStart_Result = this.EllemexApplication.OnAppStart(this.ApplicationId, EllemexApplicationFlags.ELLEMEX_APP_FLAG_FREE_BOUND_SERIALS, (LicenseInitFlags)0, IntPtr.Zero, uiCultureInfo);
                    switch (OnAppStart_Result)
                    {
                        case OnAppStart_Status.ONAPPSTART_OK:
                            break;
                        case OnAppStart_Status.ONAPPSTART_ERROR:
                            // This is thrown inside the try, so the catch below wraps it: callers
                            // receive a FrameworkException whose InnerException is this
                            // ImmediateExitException.
                            throw new Ellemex.Framework.Toolkit.ImmediateExitException("License doesn't allow application to start");
                        case OnAppStart_Status.ONAPPSTART_ERROR_LANGUAGE:
                            LogHelper.UILogger.DebugFormat("License doesn't allow the language, uiCultureInfo: {0}", uiCultureInfo);
                            LogHelper.UILogger.Debug("This cannot happen (switched off in the license)");
                            throw new Ellemex.Framework.Toolkit.FrameworkException("Unsupported license response");
                        default:
                            throw new Ellemex.Framework.Toolkit.FrameworkException("Unknown license response");
                    }
                }
            }
            catch (Exception e)
            {
                // Every failure in the try ends here. Both objects are disposed and set to null so
                // that a later Uninit or a second Init does not work with a partly built state.
                // The cause is then rethrown, wrapped.
                if (this.ApplicationLicense != null)
                {
                    this.ApplicationLicense.Dispose();
                    this.ApplicationLicense = null;
                }
                if (this.EllemexApplication != null)
                {
                    this.EllemexApplication.Dispose();
                    this.EllemexApplication = null;
                }
                throw new Ellemex.Framework.Toolkit.FrameworkException("License initialization failed", e);
            }

            // Init only returns true with ApplicationLicense set and, outside the Store build,
            // with EllemexApplication set; otherwise it throws.
            if (this.ApplicationLicense == null)
            {
                throw new Ellemex.Framework.Toolkit.FrameworkException("ApplicationLicense == NULL, return false");
            }
            // Outside the Store build, a missing EllemexApplication is treated as fatal.
            // ShowLicenseWindow and CloseLicenseWindow call it without a null check.
            if (!GenerationManager.Instance.IsWindowsStoreStrategy && this.EllemexApplication == null)
            {
                throw new Ellemex.Framework.Toolkit.FrameworkException("EllemexApplication == NULL, return false");
            }
            return true;
        }

        /// <summary>
        /// Uninits this instance.
        /// </summary>
        public void Uninit()
        {
            // Each object is nulled after Dispose, so a second Uninit call does nothing.
            if (this.ApplicationLicense != null)
            {
                this.ApplicationLicense.Dispose();
                this.ApplicationLicense = null;
            }
            if (this.EllemexApplication != null)
            {
                this.EllemexApplication.Dispose();
                this.EllemexApplication = null;
            }
        }

        /// <summary>
        /// Sets the suitable config.
        /// </summary>
        private void SetSuitableConfig()
        {
            // The order of these checks matters if one strategy type derives from another, since
            // the first match wins. Any unlisted strategy falls back to the base id, which
            // IsProductEllemex365 treats as a subscription product.
            if (GenerationManager.Instance.GenerationStrategy is Ellemex2021Strategy)
                this.ApplicationId = EllemexApplicationId.ELLEMEX_APPLICATION_ID_NEROBACKITUP_2021;
            else if (GenerationManager.Instance.GenerationStrategy is Ellemex2022Strategy)
                this.ApplicationId = EllemexApplicationId.ELLEMEX_APPLICATION_ID_NEROBACKITUP_2022;
            else if (GenerationManager.Instance.GenerationStrategy is Ellemex2022SpecialStrategy)
                this.ApplicationId = EllemexApplicationId.ELLEMEX_APPLICATION_ID_NEROBACKITUP_2022_SPECIAL;
            else if (GenerationManager.Instance.GenerationStrategy is Ellemex2023Strategy)
                this.ApplicationId = EllemexApplicationId.ELLEMEX_APPLICATION_ID_NEROBACKITUP_2023;
            else if (GenerationManager.Instance.GenerationStrategy is Ellemex2028Strategy)
                this.ApplicationId = EllemexApplicationId.ELLEMEX_APPLICATION_ID_NEROBACKITUP_2028;
            else
                this.ApplicationId = EllemexApplicationId.ELLEMEX_APPLICATION_ID_NEROBACKITUP;

           
        }

        /// <summary>
        /// Uses the same lock as the check in ShowLicenseWindow and the counter updates, and
        /// PropertyChanged is raised while that lock is held.
        /// </summary>
        private void SetIsLicenseWindowPopup(bool isPopup)
        {
            lock (this)
            {
                this.IsLicenseWindowPopup = isPopup;
            }
        }

        /// <summary>
        /// Remembers when the subscription state was last queried and how many days were left.
        /// IsNeedPopupDialog uses this to decide whether the next query may show a dialog parented
        /// to the owner window.
        /// </summary>
        private class Ellemex365ExpiredExecuter
        {
            private DateTime lastCheckDate =DateTime.MinValue;
            /// <summary>
            /// -1 means no query has recorded a value yet.
            /// </summary>
            private int remainingDays = -1;

            private bool isDialogPopedUp;

            internal bool IsDialogPopedUp
            {
                get { return isDialogPopedUp; }
                set { isDialogPopedUp = value; }
            }

            internal DateTime LastCheckDate
            {
                get { return lastCheckDate; }
                set { lastCheckDate = value; }
            }

            internal int RemainingDays
            {
                get { return remainingDays; }
                set { remainingDays = value; }
            }

            internal int RemainingSeconds
            {
                // Days times 86400; for example 2 days gives 172800. Values above 24855 days do
                // not fit in an int.
                get { return RemainingDays * 24 * 60 * 60; }
            }

            /// <summary>
            /// determin whether need popup the Ellemex365 expire dialog
            /// </summary>
            /// <returns></returns>
            internal bool IsNeedPopupDialog()
            {
                //if there is no record before 
                if (LastCheckDate == DateTime.MinValue)
                    return true;

                //if dialog is not popped up before.
                if (!IsDialogPopedUp)
                    return true;

                // Asks again once the reported days have passed since the last check. For example,
                // with RemainingDays 3 the result turns true three days after LastCheckDate. With
                // -1 the target time is already past, so the result is true.
                DateTime dateTime = LastCheckDate.AddDays(RemainingDays);
                if (DateTime.Now >= dateTime)
                    return true;

                return false;
            }
        }

        private Ellemex365ExpiredExecuter ellemex365ExpiredExecuter = new Ellemex365ExpiredExecuter();

        /// <summary>
        /// Queries the subscription state inside an advertising session that allows activation; the
        /// session is disposed when the query returns. Any exception is logged and the method
        /// returns ACTIVE, with remainingdays left as the caller passed it.
        /// </summary>
        private EnumEllemex365State GetEllemex365State(Window owner, ref int remainingdays)
        {

            EnumEllemex365State Ellemex365State = EnumEllemex365State.ELLEMEX_365_STATE_ACTIVE;
            try
            {


                using (new AdvertisingSessionWrapper(EllemexAdverSessionMode.ELLEMEX_ADVER_SESSION_MODE_ALLOW_ACTIVATION))
                {
                    nint parentHandle = System.IntPtr.Zero;
                    // A parent handle is passed only when an owner exists and the executer allows
                    // a dialog; otherwise the library gets IntPtr.Zero. The dialog is marked as
                    // shown before the query runs.
                    if (owner != null && ellemex365ExpiredExecuter.IsNeedPopupDialog())
                    {
                        parentHandle = new WindowInteropHelper(owner).Handle;
                        ellemex365ExpiredExecuter.IsDialogPopedUp = true;
                    }

                    Ellemex365State = this.ApplicationLicense.GetEllemex365State(parentHandle, ref remainingdays);
                    // Recorded only after a successful query, so a throwing query does not move
                    // the next dialog time.
                    ellemex365ExpiredExecuter.LastCheckDate = DateTime.Now;
                    ellemex365ExpiredExecuter.RemainingDays = remainingdays;

                    LogHelper.UILogger.DebugFormat("GetEllemex365State, EnumEllemex365State is {0}", Ellemex365State.ToString());
                }

            }
            catch (Exception e)
            {
                LogHelper.UILogger.DebugFormat("GetEllemex365State excetpion:", e);
            }

            return Ellemex365State;
        }

        /// <summary>
        /// Treats the license as a trial in two cases. The first is a days limitation, which counts
        /// whatever GetApplicationState returned. The second is a launch limitation, which counts
        /// only when the call returned true and some launches have been used. For example,
        /// INSUFFICIENT_LAUNCHES with curValue 3 gives true, and with curValue 0 gives false.
        /// Requires Init.
        /// </summary>
        public bool IsTrail()
        {
            bool isTrail = false;
            int maxValue = -1;
            long curValue = -1;

            EnumLicenseLimitationState limitationState = EnumLicenseLimitationState.LICENSE_LIMITATION_STATE_UNKNOWN;
            var b = ApplicationLicense.GetApplicationState(ApplicationId, EllemexApplicationVariant.ELLEMEX_APPLICATION_VARIANT_STANDARD, ref limitationState, ref maxValue, ref curValue);

            //Ellemex 2018 Limited trial 
            LogHelper.UILogger.DebugFormat("EnumLicenseLimitationState  state:{0}", limitationState);
            if (limitationState == EnumLicenseLimitationState.LICENSE_LIMITATION_STATE_INSUFFICIENT_DAYS)
            {
                isTrail = true;
            }

            // Ellemex 2019 Trial Period Extension
            if (b && (limitationState == EnumLicenseLimitationState.LICENSE_LIMITATION_STATE_INSUFFICIENT_LAUNCHES && curValue > 0))
            {
                isTrail = true;
            }
            return isTrail;
        }

        /// <summary>
        /// Determines whether [is ellemex365 expired].
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <returns></returns>
        public bool IsEllemex365Expired(Window owner)
        {
            bool isExpried = false;
            try
            {

                //Activation Request
                int milliseconds = System.Environment.TickCount;
                int remainingDays = -1;
                var Ellemex365State = this.GetEllemex365State(owner, ref remainingDays);

                milliseconds = System.Environment.TickCount - milliseconds;
                LogHelper.UILogger.DebugFormat("GetEllemex365State, remainingDays: {0}, it costs {1} milliseconds, return value :{2}", remainingDays, milliseconds, Ellemex365State);

                // The decision rests on remainingDays alone, not on the returned state. Because
                // GetEllemex365State swallows its own errors, a failed query leaves -1 and counts
                // as expired.
                if (remainingDays <= 0)
                {
                    isExpried = true;
                }

            }
            catch (Exception ex)
            {
                // An unexpected failure here is also treated as expired, like the -1 case above.
                LogHelper.UILogger.Error("IsEllemex365Expired exception", ex);
                isExpried = true;
            }

            return isExpried;
        }

        /// <summary>
        /// Uses the overload with a single limitation value. Only INSUFFICIENT_DAYS counts as
        /// expired; every other state, including INSUFFICIENT_LAUNCHES, returns false. Exceptions
        /// from the library reach the caller.
        /// </summary>
        private bool IsApplicationExpired()
        {
            EnumLicenseLimitationState limitationState = EnumLicenseLimitationState.LICENSE_LIMITATION_STATE_OK;
            long limitationValue = 0;
            this.ApplicationLicense.GetApplicationState(this.ApplicationId, EllemexApplicationVariant.ELLEMEX_APPLICATION_VARIANT_STANDARD, ref limitationState, ref limitationValue);
            LogHelper.UILogger.DebugFormat("IsApplicationExpired, limitationState is {0}", limitationState.ToString());
            if (limitationState != EnumLicenseLimitationState.LICENSE_LIMITATION_STATE_INSUFFICIENT_DAYS)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Determines whether [is application license expired].
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <returns></returns>
        public bool IsApplicationLicenseExpired(Window owner)
        {
            // The Store build is never reported as expired. Subscription ids take the subscription
            // path, which may show a dialog parented to owner. Other ids use the application
            // limitation state.
            if (GenerationManager.Instance.IsWindowsStoreStrategy)
            {
                return false;
            }

            if (IsProductEllemex365)
            {
                return this.IsEllemex365Expired(owner);
            }
            else
            {
                return this.IsApplicationExpired();
            }
        }

        private bool isLicenseExpired;
        public bool IsLicenseExpired
        {
            get
            {
                return isLicenseExpired;
            }
            // The setter takes the lock but the getter does not.
            private set
            {
                lock (this)
                {
                    isLicenseExpired = value;
                }
            }
        }

        /// <summary>
        /// Determines whether [is application license valid]. Only use this function where need to checking license.
        /// If we need IsLicenseExpired info, we can call this function again.
        /// IsLicenseExpired=this.IsApplicationLicenseValid(window);
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <returns></returns>
        public bool CheckingApplicationLicenseValidation(Window owner)
        {
            // Public entry point. It also updates IsLicenseExpired and IsClosedByLicense as side
            // effects.
            bool result = this.IsApplicationLicenseValid(owner);
            return result;
        }

        public bool IsEllemex365StatusDialogExist()
        {
            // True while at least one IsApplicationLicenseValid call is between its increment and
            // decrement.
            return CheckLicenseCount != 0;
        }


        /// <summary>
        /// Marks a license window as showing, counts itself in checkLicenseCount, and then stores
        /// the expiry result. The finally block derives the result from IsLicenseExpired. If the
        /// check throws, the previous IsLicenseExpired value decides the result. Before any
        /// successful check that value is false, so the result is valid.
        /// </summary>
        private bool IsApplicationLicenseValid(Window owner)
        {
            LogHelper.UILogger.DebugFormat("IsApplicationLicenseValid start" + Thread.CurrentThread.ManagedThreadId + "Name: " + Thread.CurrentThread.Name);

            //set flag IsLicenseWindowPopup = true
            this.SetIsLicenseWindowPopup(true);

            //the flag indicates that IsApplicationLicenseValid function is running concurrently
            lock (this)
            {
                this.checkLicenseCount++;
            }

            bool isValid = true;
            try
            {
                this.IsLicenseExpired = this.IsApplicationLicenseExpired(owner);
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.DebugFormat("IsApplicationLicenseValid exception", ex);
            }
            finally
            {
                isValid = !this.IsLicenseExpired;
                this.IsClosedByLicense = this.IsLicenseExpired;
            }

            // The flag is a single bool, while checkLicenseCount is what counts calls that
            // overlap.
            this.SetIsLicenseWindowPopup(false);

            lock (this)
            {
                //the flag indicates that IsApplicationLicenseValid function is running concurrently
                this.checkLicenseCount--;
            }

            LogHelper.UILogger.DebugFormat("IsApplicationLicenseValid end" + Thread.CurrentThread.ManagedThreadId + "Name: " + Thread.CurrentThread.Name);
            return isValid;
        }


        public bool IsProductEllemex365
        {
            get
            {
                // Apart from the Store id, this is the id SetSuitableConfig assigns when no listed
                // strategy matches, so unlisted strategies take the subscription path.
                return this.ApplicationId == EllemexApplicationId.ELLEMEX_APPLICATION_ID_NEROBACKITUP
                    || this.ApplicationId == EllemexApplicationId.ELLEMEX_APPLICATION_ID_NEROBACKITUPSTORE_WINDOWS;
            }
        }

        /// <summary>
        /// Despite the variable name, true means the application may go on. The Store build and a
        /// null owner both return true without asking the library. When a license window is already
        /// flagged, it returns false at once and leaves IsClosedByLicense unchanged.
        /// </summary>
        public bool ShowLicenseWindow(Window owner)
        {
            bool isExpried = true;
            if (GenerationManager.Instance.IsWindowsStoreStrategy)
            {
                return isExpried;
            }

            if (owner != null)
            {
                //now invoke IsApplicationLicenseExpired to judge whether license is expired,don't directly judge this.IsClosedByLicense.
                nint owenrPtr = new WindowInteropHelper(owner).Handle;

                lock (this)
                {
                    if (this.IsLicenseWindowPopup)
                    {
                        LogHelper.UILogger.Debug("Has License window popped up, do nothing");
                        return false;
                    }
                }

                this.IsClosedByLicense = false;

                this.SetIsLicenseWindowPopup(true);
                try
                {
                    // The library result is checked again against expiry. For example,
                    // OnShowMainWindow returning true with an expired license gives false, and
                    // IsClosedByLicense becomes true.
                    isExpried = this.EllemexApplication.OnShowMainWindow(owenrPtr);
                    if (isExpried)
                    {
                        isExpried = !this.IsApplicationLicenseExpired(owner);
                    }
                }
                catch (Exception e)
                {
                    // Any exception from the library or from the expiry check counts as not
                    // allowed.
                    isExpried = false;
                    LogHelper.UILogger.Debug("OnShowMainWindow exception", e);
                }
                this.SetIsLicenseWindowPopup(false);
            }
            this.IsClosedByLicense = !isExpried;
            LogHelper.UILogger.Debug($"ShowLicenseWindow rel: { isExpried.ToString()}");
            return isExpried;
        }

        /// <summary>
        /// The Store build and a null owner return true without calling the library. The popup flag
        /// is cleared in every case except the Store build.
        /// </summary>
        public bool CloseLicenseWindow(Window owner)
        {
            bool result = true;
            if (GenerationManager.Instance.IsWindowsStoreStrategy)
            {
                return result;
            }

            if (owner != null)
            {
                IntPtr ownerPtr = new WindowInteropHelper(owner).Handle;
                result = this.EllemexApplication.OnCloseMainWindow(ownerPtr);
            }
            this.SetIsLicenseWindowPopup(false);
            return result;
        }

        /// <summary>
        /// Gets the limitation state.
        /// </summary>
        /// <returns></returns>
        public EnumLicenseLimitationState GetBurningLimitationState()
        {
            int redMaxValue = -1;
            long redCurValue = -1;

            int blueMaxValue = -1;
            long blueCurValue = -1;
            // Both burning limitations are read, and only their shared state is returned. If the
            // two disagree, an EllemexLicenseUIException of type Burning_Red_NotEqualTo_Blue is
            // thrown.
            var redLimitationState = this.ApplicationLicense.GetLimitationState(LicenseLimitationId.LicenseLim_RedLaser_burning, ref redMaxValue, ref redCurValue);
            var blueLimitationState = this.ApplicationLicense.GetLimitationState(LicenseLimitationId.LicenseLim_BlueLaser_burning, ref blueMaxValue, ref blueCurValue);
            LogHelper.UILogger.DebugFormat("LicenseLim_RedLaser_burning state:{0}, LicenseLim_BlueLaser_burning state:{1}", redLimitationState, blueLimitationState);

            if (redLimitationState != blueLimitationState)
            {
                throw new EllemexLicenseUIException("State of LicenseLim_RedLaser_burning is not equal to LicenseLim_BlueLaser_burning", EllemexLicenseUIExceptionType.Burning_Red_NotEqualTo_Blue);
            }

            return redLimitationState;
        }

        /// <summary>
        /// Gets the limitation state.
        /// </summary>
        /// <returns></returns>
        public EnumLicenseLimitationState GetBackupToODDLimitationState()
        {
            int maxValue = -1;
            long curValue = -1;
            var state = this.ApplicationLicense.GetLimitationState(LicenseLimitationId.LicenseLim_BackItUp_BackupToODD, ref maxValue, ref curValue);
            LogHelper.UILogger.DebugFormat("LicenseLim_BackItUp_BackupToODD state:{0}", state);
            return state;
        }

        public bool GetUpdateState(out string sVersion, out string sReleaseNote, ref bool bForceUpdate)
        {
            // The outputs are reset first so that they hold defined values when ApplicationLicense
            // is null and false is returned. bForceUpdate is reset even though it is passed by
            // ref.
            sVersion = string.Empty;
            sReleaseNote = string.Empty;
            bForceUpdate = false;
            if (this.ApplicationLicense == null)
            {
                return false;
            }
            return this.ApplicationLicense.GetUpdateState(out sVersion, out sReleaseNote, ref bForceUpdate);
        }

        public bool IsVisiableForODDFeature()
        {
            var result = true;
            var limitationState = this.GetBackupToODDLimitationState();
            // Only the invalid customer and invalid product states hide the feature; any other
            // state, including a reached limit, keeps it visible.
            if (limitationState == EnumLicenseLimitationState.LICENSE_LIMITATION_STATE_INVALID_CUSTOMER ||
                limitationState == EnumLicenseLimitationState.LICENSE_LIMITATION_STATE_INVALID_PRODUCT)
            {
                result = false;
            }
            return result;
        }

        public bool IsValidForNKH()
        {
            // The exact inverse of IsVolumeLicense.
            return !this.IsVolumeLicense();
        }

        /// <summary>
        /// Determines whether is volume license
        /// </summary>
        /// <returns>
        ///     true   -- volume license
        ///     false  --  not is volume license
        /// </returns>
        public bool IsVolumeLicense()
        {
            int ret = this.ApplicationLicense.GetLimitation(LicenseLimitationId.LicenseLim_EllemexIAM_Allowed);
            LogHelper.UILogger.DebugFormat("LicenseLim_EllemexIAM_Allowed value:{0}", ret);
            // Only a value of exactly 0 means a volume license; any other value, including a
            // negative one, does not.
            if (ret != 0)
            {
                return false;
            }
            return true;
        }


        public bool IsVisiableForOnlineStorageFeature()
        {
            // Debug mode forces the feature visible; otherwise visibility follows
            // IsEnabledForOnlineStorageFeature.
            if (Utility.IsInDebugModel())
            {
                return true;
            }
            return IsEnabledForOnlineStorageFeature();
        }

        public bool IsEnabledForOnlineStorageFeature()
        {
            if (Utility.IsInDebugModel())
            {
                return true;
            }
            bool result = true;
            int maxValue = -1;
            long curValue = -1;
            var status = this.ApplicationLicense.GetLimitationState(LicenseLimitationId.LicenseLim_BackItUp_3rdPartyCloud, ref maxValue, ref curValue);
            LogHelper.UILogger.DebugFormat("LicenseLim_BackItUp_3rdPartyCloud  state:{0}", status);
            // Any state other than OK disables the feature.
            if (status != EnumLicenseLimitationState.LICENSE_LIMITATION_STATE_OK)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Activates the license limitation.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns></returns>
        public bool SimpleActivateLicenseLimitation(LicenseLimitationId id, GetLimitation_Flag flag = GetLimitation_Flag.GETLIMITATION_FLAG_AUTO_ACTIVATION_NO_PREMIUM_AD)
        {
            try
            {
                this.SetIsLicenseWindowPopup(true);
                if (this.ApplicationLicense.GetLimitation(id, flag) > 0)
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                LogHelper.UILogger.DebugFormat("Timeout in SimpleActivateLicenseLimitation: {0}", e.ToString());
                return false;
            }
            finally
            {
                this.SetIsLicenseWindowPopup(false);
            }

            return false;
        }

        /// <summary>
        /// Same flow as SimpleActivateLicenseLimitation, but it combines several limitations by
        /// eCombinationFlag in one library call.
        /// </summary>
        public bool SimpleActivateLicenseMultipleLimitation(LicenseLimitationId[] haeLimitationId,
            MultipleLimitationCombination_Flag eCombinationFlag,
            GetLimitation_Flag flag = GetLimitation_Flag.GETLIMITATION_FLAG_AUTO_ACTIVATION_NO_PREMIUM_AD)
        {
            try
            {
                this.SetIsLicenseWindowPopup(true);
                if (this.ApplicationLicense.GetLimitation_MultipleLimitations(haeLimitationId, eCombinationFlag, flag) > 0)
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                LogHelper.UILogger.DebugFormat("Timeout in SimpleActivateLicenseMultipleLimitation: {0}", e.ToString());
                return false;
            }
            finally
            {
                this.SetIsLicenseWindowPopup(false);
            }

            return false;
        }

        /// <summary>
        /// Activates the license limitation.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns></returns>
        public bool ActivateLicenseLimitation(LicenseLimitationId id)
        {
            try
            {
                if (Utility.IsInDebugModel())
                {
                    return true;
                }
                if (GenerationManager.Instance.IsWindowsStoreStrategy)
                {
                    if (this.ApplicationLicense.GetLimitation(id) > 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }

                this.SetIsLicenseWindowPopup(true);
                using (AdvertisingSessionWrapper wrapper = new AdvertisingSessionWrapper(EllemexAdverSessionMode.ELLEMEX_ADVER_SESSION_MODE_ALLOW_ACTIVATION))
                {
                    if (this.ApplicationLicense.GetLimitation(id, GetLimitation_Flag.GETLIMITATION_FLAG_AUTO_ACTIVATION) > 0)
                    {
                        return true;
                    }

                    // Runs only after the first auto-activation attempt returned 0 or less. Any
                    // result other than user activation ends with false.
                    DisplayMessagesResult result = wrapper.DisplayMessages("");
                    if (result == DisplayMessagesResult.DISPLAY_MESSAGES_RET_USER_ACTIVATION)
                    {
                        if (this.ApplicationLicense.GetLimitation(id, GetLimitation_Flag.GETLIMITATION_FLAG_AUTO_ACTIVATION) > 0)
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }
            catch (TimeoutException tae)
            {
                LogHelper.UILogger.DebugFormat("Timeout in AdvertisingSessionWrapper: {0}", tae.ToString());
                return false;
            }
            finally
            {
                this.SetIsLicenseWindowPopup(false);
            }
        }

        /// <summary>
        /// Activates the license multiple limitation.
        /// </summary>
        /// <param name="haeLimitationId">The hae limitation id.</param>
        /// <param name="eCombinationFlag">The e combination flag.</param>
        /// <returns></returns>
        public bool ActivateLicenseMultipleLimitation(
            LicenseLimitationId[] haeLimitationId,
            MultipleLimitationCombination_Flag eCombinationFlag)
        {
            try
            {
                if (Utility.IsInDebugModel())
                {
                    return true;
                }
                if (GenerationManager.Instance.IsWindowsStoreStrategy)
                {
                    if (this.ApplicationLicense.GetLimitation_MultipleLimitations(haeLimitationId, eCombinationFlag) > 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }

                this.SetIsLicenseWindowPopup(true);
                using (AdvertisingSessionWrapper wrapper = new AdvertisingSessionWrapper(EllemexAdverSessionMode.ELLEMEX_ADVER_SESSION_MODE_ALLOW_ACTIVATION))
                {
                    if (this.ApplicationLicense.GetLimitation_MultipleLimitations(haeLimitationId, eCombinationFlag, GetLimitation_Flag.GETLIMITATION_FLAG_AUTO_ACTIVATION) > 0)
                    {
                        return true;
                    }
                    DisplayMessagesResult result = wrapper.DisplayMessages("");
                    if (result == DisplayMessagesResult.DISPLAY_MESSAGES_RET_USER_ACTIVATION)
                    {
                        if (this.ApplicationLicense.GetLimitation_MultipleLimitations(haeLimitationId, eCombinationFlag, GetLimitation_Flag.GETLIMITATION_FLAG_AUTO_ACTIVATION) > 0)
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }
            catch (TimeoutException tae)
            {
                LogHelper.UILogger.DebugFormat("Timeout in AdvertisingSessionWrapper: {0}", tae.ToString());
                return false;
            }
            finally
            {
                this.SetIsLicenseWindowPopup(false);
            }
        }

        /// <summary>
        /// The Store build joins the resources from applicationDefinitions, each followed by a line
        /// break, and skips any key whose string is null or empty. Other builds ask the company
        /// data adapter for the trade names string. The ci argument is not read in either branch.
        /// </summary>
        public string GetTrademarkDisclaimer(CultureInfo ci)
        {
            if (GenerationManager.Instance.IsWindowsStoreStrategy)
            {
                StringBuilder sb = new StringBuilder();
                foreach (var item in this.applicationDefinitions)
                {
                    var str = ResourceProvider.LoadString(item);
                    if (!string.IsNullOrEmpty(str))
                    {
                        sb.AppendLine(str);
                    }
                }
                return sb.ToString();
            }
            else
            {
                return this.GetCompanyRelatedData(EllemexCompanyStringID.EllemexCompStr_TradeNames);
            }
        }

        private string GetCompanyRelatedData(EllemexCompanyStringID id)
        {
            // Creates a new adapter for each call.
            return new CCompanyDataAdapter().GetCompanyRelatedString(id);
        }

        #endregion

    }
}
