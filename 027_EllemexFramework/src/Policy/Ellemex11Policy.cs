/*
 * Acts as the application policy for a WPF program. It checks the licence for the host's
 * application id, reads names, branding and flavour from it, and hooks the host's lifecycle events
 * so the licence is consulted at start, at first window show, at last window close and at exit.
 * Initialize must run first, because it subscribes Startup and Exit. The startup handler then
 * publishes licence strings and a flavour geometry as application resources and subscribes the
 * window events. Uninitialize releases the usage collector and both licence objects. One lock
 * object guards the shared licence fields, and several getters call CheckLicenseCreated, which
 * throws until initialization has succeeded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using Microsoft.Win32;
using NOSProductRegistrationLib;
using NOSUsageStatisticsLib;
using Ellemex.Framework.Toolkit;
using Ellemex.Framework.Wpf;
using Ellemex.License;
using SolutionExplorerCLI;
using _RemotableHandle = NOSProductRegistrationLib._RemotableHandle;

namespace Ellemex.Framework.Policy
{
	public partial class Ellemex11Policy : IApplicationPolicy
	{
		/// <summary>
		/// Options read by Initialize and StartupHandler; a default instance is used by the
		/// single-argument constructor.
		/// </summary>
		public class Parameters
		{
			/// <summary>
			/// Passed to Global.EnableOldGenProducts at the very start of Initialize, before the
			/// licence is checked.
			/// </summary>
			public bool EnableOldGenerationProducts;

			/// <summary>
			/// When true, Initialize reads the licence version itself and passes the flag that
			/// skips the allowlist check instead of using the default overload.
			/// </summary>
			public bool DisableEulaCheck;

			public bool UseProductRegistration = true;

			/// <summary>
			/// StartupHandler calls InitUsageStatistics only when this is true.
			/// </summary>
			public bool UseUsageStatistics = true;
		}

		/// <summary>
		/// Translates licence branding ids; ReadLicenseValues logs an error and falls back to
		/// Branding.None for any id missing here.
		/// </summary>
		private static readonly Dictionary<EnumBrandingId, Branding> brandingMap;

		/// <summary>
		/// SUBBRANDING_NONE maps to Full, as does any unknown sub-brand in ReadLicenseValues; an
		/// OEM serial later overrides the mapped value with Free.
		/// </summary>
		private static readonly Dictionary<EnumSubBrandId, ApplicationFlavour> flavourMap;

		/// <summary>
		/// Set by Initialize and cleared by Uninitialize; a null value here is what
		/// CheckLicenseCreated and the finalizer treat as having no licence.
		/// </summary>
		private IApplicationLicense applicationLicense;

		/// <summary>
		/// Created only after a non-null licence; WithLocalEllemexApplication reads it under the
		/// lock and throws when it is null.
		/// </summary>
		private IEllemexApplication ellemexApplication;

		private string productLine;

		private string appName;

		private string appFullName;

		private string productName;

		private string appVersion;

		private Branding branding;

		private ApplicationFlavour flavour;

		private SolutionExplorer sExplorer;

		private ApplicationInstallationInfo appInstInfo;

		private CultureInfoHelper cultureInfoHelper;

		/// <summary>
		/// Non-null only between a successful InitUsageStatistics and DoneUsageStatistics or
		/// Uninitialize; ExitHandler uses null to skip the closing report.
		/// </summary>
		private ComAutoPtr<INOSMarketingCollectApplicationInfo> usageCollector;

		/// <summary>
		/// Created at most once, on startup, when an application name is known; LaunchHelp returns
		/// false while it is null.
		/// </summary>
		private HelpLauncher helpLauncher;

		/// <summary>
		/// Set only at the end of a successful Initialize and never reset here, so a second
		/// Initialize on the same instance throws.
		/// </summary>
		private bool isInitialized;

		/// <summary>
		/// Lock object shared by Initialize, Uninitialize and the getters that read licence state.
		/// </summary>
		private readonly object usage;

		private readonly Parameters parameters;

		private ILicensedApplication licensedApplication;

		/// <summary>
		/// Set by CheckLicenseCreated just before it throws, and never cleared.
		/// </summary>
		private bool initializedFail;

		public bool InitializedFail
		{
			get
			{
				return initializedFail;
			}
		}

		/// <summary>
		/// Starts with an empty handler so ReadLicenseValues can raise it without a null check.
		/// </summary>
		public event EventHandler Changed = delegate
		{
		};

		public Ellemex11Policy(ILicensedApplication licensedApplication)
			: this(licensedApplication, new Parameters())
		{
		}

		/// <summary>
		/// Builds both lookup tables once, before the type is first used.
		/// </summary>
		static Ellemex11Policy()
		{
			brandingMap = new Dictionary<EnumBrandingId, Branding>
			{
				{
					EnumBrandingId.BRANDING_ELLEMEX_EXPRESS,
					Branding.BackItUpAndBurnSuite
				},
				{
					EnumBrandingId.BRANDING_MULTIMEDIA_SUITE,
					Branding.MultimediaSuite
				},
				{
					EnumBrandingId.BRANDING_VISION_XTRA,
					Branding.VisionXtraSuite
				},
				{
					EnumBrandingId.BRANDING_NEUTRAL,
					Branding.NeutralSuite
				},
				{
					EnumBrandingId.BRANDING_NONE,
					Branding.None
				}
			};
			flavourMap = new Dictionary<EnumSubBrandId, ApplicationFlavour>
			{
				{
					EnumSubBrandId.SUBBRANDING_FULL,
					ApplicationFlavour.Full
				},
				{
					EnumSubBrandId.SUBBRANDING_LITE,
					ApplicationFlavour.Lite
				},
				{
					EnumSubBrandId.SUBBRANDING_ESSENTIALS,
					ApplicationFlavour.Essentials
				},
				{
					EnumSubBrandId.SUBBRANDING_TRIAL,
					ApplicationFlavour.Trial
				},
				{
					EnumSubBrandId.SUBBRANDING_NONE,
					ApplicationFlavour.Full
				}
			};
		}

		public Ellemex11Policy(ILicensedApplication licensedApplication, Parameters parameters)
		{
			this.licensedApplication = licensedApplication;
			usage = new object();
			this.parameters = parameters;
		}

		/// <summary>
		/// Throws when the object is collected while still holding a licence after Initialize,
		/// which happens when Uninitialize was never called.
		/// </summary>
		~Ellemex11Policy()
		{
			if (isInitialized && applicationLicense != null)
			{
				throw new FrameworkException("License Uninitialize() not called");
			}
		}

		/// <summary>
		/// Runs under the lock and throws on a second call. The adapter object is created only when
		/// a licence came back. If either step throws, whatever was already created is disposed and
		/// the error is wrapped. A null licence is rejected after the try, so the flag and the
		/// Startup and Exit subscriptions are set only after values have been read.
		/// </summary>
		public bool Initialize()
		{
			lock (usage)
			{
				if (isInitialized)
				{
					throw new FrameworkException("Double license initialization");
				}
				try
				{
					Global.EnableOldGenProducts(parameters.EnableOldGenerationProducts);
					if (parameters.DisableEulaCheck)
					{
						long ellemexLicenseVersion = Global.GetEllemexLicenseVersion();
						applicationLicense = Global.CheckAndInitLicense(licensedApplication.AppId, ellemexLicenseVersion, null, CheckAndInitLicense_Flag.CHECKANDINIT_FLAG_LICENSE_SKIP_ALLOWLIST_CHECK);
					}
					else
					{
						applicationLicense = Global.CheckAndInitLicense(licensedApplication.AppId);
					}
					if (applicationLicense != null)
					{
						ellemexApplication = new CEllemexApplicationAdapter();
					}
				}
				catch (Exception e)
				{
					// Disposing here ensures a half-finished initialization leaves no licence
					// objects behind for the finalizer or later calls to find.
					if (applicationLicense != null)
					{
						((IDisposable)applicationLicense).Dispose();
						applicationLicense = null;
					}
					if (ellemexApplication != null)
					{
						((IDisposable)ellemexApplication).Dispose();
						ellemexApplication = null;
					}
					throw new FrameworkException("License initialization failed", e);
				}
				if (applicationLicense == null)
				{
					throw new FrameworkException("License initialization failed: CheckAndInitLicense returned null");
				}
				// Values are read before isInitialized is set; this works because
				// ReadLicenseValues does not call CheckLicenseCreated.
				ReadLicenseValues();
				isInitialized = true;
				// The handlers are attached only on success, so a failed Initialize leaves the
				// host's events untouched.
				licensedApplication.Startup += StartupHandler;
				licensedApplication.Exit += ExitHandler;
				return true;
			}
		}

		/// <summary>
		/// Copies names, branding and flavour out of the licence and raises Changed once if any of
		/// them differs from the stored value. Initialize calls it, and StartupHandler calls it
		/// again after OnAppStart, so the second call fires Changed only when the licence now
		/// reports something different.
		/// </summary>
		private void ReadLicenseValues()
		{
			bool result = false;
			AssignWithCheck(ref appFullName, applicationLicense.GetApplicationName(), ref result);
			AssignWithCheck(ref appName, applicationLicense.GetApplicationNameEx(GetApplicationNameEx_Flag.GETAPPNAME_FLAG_NONE), ref result);
			AssignWithCheck(ref productName, applicationLicense.GetProductName(), ref result);
			EnumBrandingId brandingId;
			EnumSubBrandId subBrandId;
			applicationLicense.GetBranding(out brandingId, out subBrandId);
			bool flag = brandingMap.ContainsKey(brandingId);
			if (!flag)
			{
				Logger.ErrorFormat("Unknown branding `{0}', using default", brandingId);
			}
			// Example: an unknown branding id is logged and stored as Branding.None, which still
			// counts as a change if the stored value was different.
			AssignValueWithCheck(ref branding, flag ? brandingMap[brandingId] : Branding.None, ref result);
			bool flag2 = flavourMap.ContainsKey(subBrandId);
			if (!flag2)
			{
				Logger.ErrorFormat("Unknown subbranding `{0}', using default application flavour", subBrandId);
			}
			AssignValueWithCheck(ref flavour, flag2 ? flavourMap[subBrandId] : ApplicationFlavour.Full, ref result);
			// An OEM serial turns any flavour into Free. This assignment bypasses the change
			// check, so on its own it does not raise Changed. Any failure while reading the serial
			// is swallowed and leaves the mapped flavour in place.
			try
			{
				IAbstractSerialNumber uSedSerial;
				if ((uSedSerial = applicationLicense.GetUsedSerial()) != null && uSedSerial.GetDistrib() == DistribId.DISTRIB_OEM)
				{
					flavour = ApplicationFlavour.Free;
				}
			}
			catch (Exception)
			{
			}
			if (result)
			{
				this.Changed(this, new EventArgs());
			}
		}

		/// <summary>
		/// Compares with Equals; it sets the target and flags a change only when the values differ,
		/// and it never clears a flag raised earlier.
		/// </summary>
		private void AssignValueWithCheck<T>(ref T AssignTarget, T AssignSource, ref bool result) where T : struct
		{
			if (!AssignSource.Equals(AssignTarget))
			{
				AssignTarget = AssignSource;
				result = true;
			}
		}

		/// <summary>
		/// Two nulls count as equal, so a name that is missing on both reads raises no change.
		/// Otherwise Equals decides; for example, reading "A" when "A" is stored leaves result
		/// false.
		/// </summary>
		private void AssignWithCheck<T>(ref T AssignTarget, T AssignSource, ref bool result) where T : class
		{
			if (!((AssignSource == null) ? (AssignTarget == null) : AssignSource.Equals(AssignTarget)))
			{
				result = true;
				AssignTarget = AssignSource;
			}
		}

		/// <summary>
		/// The usage collector is disposed before the licence objects. ellemexApplication is cast
		/// and disposed without a null check, so this must follow a successful Initialize.
		/// </summary>
		public bool Uninitialize()
		{
			lock (usage)
			{
				try
				{
					if (usageCollector != null)
					{
						usageCollector.Dispose();
						usageCollector = null;
					}
					// The solution explorer and installation info are only dropped here, not
					// disposed.
					appInstInfo = null;
					sExplorer = null;
					((IDisposable)ellemexApplication).Dispose();
					ellemexApplication = null;
					((IDisposable)applicationLicense).Dispose();
					applicationLicense = null;
				}
				catch (Exception ex)
				{
					throw new FrameworkException("License uninitialization failed", ex);
				}
				return true;
			}
		}

		/// <summary>
		/// Takes a snapshot of the adapter under the lock and runs the callback outside it, so a
		/// long licence call does not block the getters. A FrameworkException propagates to the
		/// caller. Any other exception is only traced and swallowed, and the caller continues.
		/// </summary>
		private void WithLocalEllemexApplication(Action<IEllemexApplication> Do)
		{
			IEllemexApplication obj;
			lock (usage)
			{
				obj = ellemexApplication;
			}
			if (obj == null)
			{
				throw new FrameworkException("License destroyed prematurely");
			}
			try
			{
				Do(obj);
			}
			catch (FrameworkException)
			{
				throw;
			}
			catch (Exception data)
			{
				Trace.TraceInformation(data.ToString());
			}
		}

		public CultureInfo GetStartupCulture()
		{
			return GetDefaultEllemexLanguage();
		}

		/// <summary>
		/// Tries the generation key first, then the shared key, then the current UI culture. Any
		/// exception yields null.
		/// </summary>
		private CultureInfo GetDefaultEllemexLanguage()
		{
			try
			{
				CultureInfo cultureInfo = GetLanguageByGeneration(2028);
				if (cultureInfo == null)
				{
					cultureInfo = GetLanguageByGeneration(0);
					if (cultureInfo == null)
					{
						cultureInfo = CultureInfo.CurrentUICulture;
					}
				}
				return cultureInfo;
			}
			catch (Exception data)
			{
				Trace.TraceInformation(data.ToString());
			}
			return null;
		}

		private CultureInfo GetLanguageByGeneration(int generationID)
		{
			string text = "";
			// A generation of zero or less selects the shared key. For example, 2028 gives
			// "Software\Ellemex\Ellemex 2028\Ellemex2028Suite\Shared".
			text = ((generationID <= 0) ? "Software\\Ellemex\\Shared" : ("Software\\Ellemex\\Ellemex " + generationID + "\\Ellemex" + generationID + "Suite\\Shared"));
			try
			{
				CultureInfo result;
				using (RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(text))
				{
					if (registryKey == null)
					{
						return null;
					}
					// Both values must exist; a missing one throws on ToString, and the catch then
					// returns null. A DisableMUI value of "0" picks the current UI culture; any
					// other value uses FamilyLanguage, so "1" with "de-DE" gives German.
					string text2 = registryKey.GetValue("DisableMUI").ToString();
					string name = registryKey.GetValue("FamilyLanguage").ToString();
					result = ((text2 == "0") ? CultureInfo.CurrentUICulture : new CultureInfo(name));
				}
				return result;
			}
			catch (Exception data)
			{
				Trace.TraceInformation(data.ToString());
			}
			return null;
		}

		/// <summary>
		/// Reports the start to the licence with the chosen culture and stops unless the answer is
		/// ONSTART_OK. It then re-reads licence values, publishes resources and hooks the window
		/// events. The window handlers are attached last, so they never run for a start the licence
		/// refused.
		/// </summary>
		private void StartupHandler(object sender, StartupEventArgs args)
		{
			CultureInfo ci = GetDefaultEllemexLanguage();
			WithLocalEllemexApplication(delegate(IEllemexApplication localEllemexApplication)
			{
				OnAppStart_Status onAppStart_Status;
				try
				{
					// A culture the licence rejects surfaces as ArgumentOutOfRangeException, and a
					// broken licence channel as FatalErrorException. Each is logged and rethrown
					// as a framework-level exception.
					onAppStart_Status = localEllemexApplication.OnAppStart(licensedApplication.AppId, EllemexApplicationFlags.NAPP_FLAG_CLOSE_MAIN_WND_DIRECT, LicenseInitFlags.LICENSE_INIT_FLAG_NONE, new IntPtr(0), ci);
				}
				catch (ArgumentOutOfRangeException ex)
				{
					Logger.Error("Application's language is not supported by license", ex);
					throw new FrameworkException("Application's language is not supported", ex);
				}
				catch (FatalErrorException ex2)
				{
					Logger.Error("Unexpected error in license communication", ex2);
					throw new ImmediateExitException("Unexpected error in license communication", ex2);
				}
				// Only ONSTART_OK falls through; a denial, a language-change request and any
				// unlisted status all throw.
				switch (onAppStart_Status)
				{
				case OnAppStart_Status.ONSTART_NOSTART_DENIED:
					throw new ImmediateExitException("License doesn't allow application to start");
				case OnAppStart_Status.ONSTART_CHANGE_LANGUAGE:
					Logger.Warn("License doesn't allow the language", ci);
					Logger.Error("This cannot happen (switched off in the license)");
					throw new FrameworkException("Unsupported license response");
				default:
					throw new FrameworkException("Unknown license response");
				case OnAppStart_Status.ONSTART_OK:
					break;
				}
			});
			ReadLicenseValues();
			if (appName != null && helpLauncher == null)
			{
				helpLauncher = new HelpLauncher(licensedApplication.AppId, appName, cultureInfoHelper, sExplorer);
			}
			StoreLicenseResourcesInApplicationResources(ci);
			StoreUIResourcesInApplicationResources();
			if (parameters.UseUsageStatistics)
			{
				InitUsageStatistics();
			}
			licensedApplication.FirstWindowShow += FirstWindowShowHandler;
			licensedApplication.LastWindowClose += LastWindowCloseHandler;
		}

		/// <summary>
		/// Marked Conditional, so calls to it compile away unless NOS_ENABLED is defined. The
		/// dialog is shown only when the COM object asks for it, with a zeroed handle. The using
		/// block releases the COM wrapper, and COM failures are only logged.
		/// </summary>
		[Conditional("NOS_ENABLED")]
		private static void LoadProductRegistration()
		{
			try
			{
				using (ComAutoPtr<INOSMarketingRegistration> comAutoPtr = new ComAutoPtr<INOSMarketingRegistration>(new NOSMarketingRegistrationClass()))
				{
					if (comAutoPtr.Pointer.ShouldDialogBeShown())
					{
						_RemotableHandle handle = default(_RemotableHandle);
						handle.fContext = 0;
						handle.u.hInproc = 0;
						handle.u.hRemote = 0;
						comAutoPtr.Pointer.ShowDialog(ref handle);
					}
				}
			}
			catch (COMException data)
			{
				Logger.Error("Product registration communication failed", data);
			}
		}

		/// <summary>
		/// Also conditional on NOS_ENABLED. On a COM failure the half-made collector is disposed,
		/// so usageCollector stays null and ExitHandler skips the closing report.
		/// </summary>
		[Conditional("NOS_ENABLED")]
		private void InitUsageStatistics()
		{
			try
			{
				usageCollector = new ComAutoPtr<INOSMarketingCollectApplicationInfo>(new NOSMarketingCollectApplicationInfoClass());
				usageCollector.Pointer.ApplicationWasStarted((uint)licensedApplication.AppId);
			}
			catch (COMException data)
			{
				Logger.Error("Usage collector communication failed", data);
				if (usageCollector != null)
				{
					usageCollector.Dispose();
					usageCollector = null;
				}
			}
		}

		/// <summary>
		/// Reports the close, then releases the collector in finally whether or not the report
		/// succeeded.
		/// </summary>
		[Conditional("NOS_ENABLED")]
		private void DoneUsageStatistics()
		{
			try
			{
				usageCollector.Pointer.ApplicationWasClosed((uint)licensedApplication.AppId);
			}
			catch (COMException data)
			{
				Logger.Error("Usage collector communication failed", data);
			}
			finally
			{
				if (usageCollector != null)
				{
					usageCollector.Dispose();
					usageCollector = null;
				}
			}
		}

		/// <summary>
		/// Hands the first window's native handle to the licence; a false answer ends the program
		/// with ImmediateExitException. If the callback's exception is swallowed, continueLaunch
		/// keeps its true default and the launch goes on.
		/// </summary>
		private void FirstWindowShowHandler(object sender, FirstWindowShowEventArgs e)
		{
			Window firstWindow = e.FirstWindow;
			bool continueLaunch = true;
			WithLocalEllemexApplication(delegate(IEllemexApplication localEllemexApplication)
			{
				WindowInteropHelper windowInteropHelper = new WindowInteropHelper(firstWindow);
				IntPtr hWnd = windowInteropHelper.Handle;
				continueLaunch = NonBlocking.Invoke(() => (bool)localEllemexApplication.OnShowMainWindow(hWnd));
			});
			if (!continueLaunch)
			{
				throw new ImmediateExitException("License doesn't allow application to continue");
			}
		}

		/// <summary>
		/// The licence's answer for the closing window is not used.
		/// </summary>
		private void LastWindowCloseHandler(object sender, LastWindowCloseEventArgs e)
		{
			Window lastWindow = e.LastWindow;
			WithLocalEllemexApplication(delegate(IEllemexApplication localEllemexApplication)
			{
				WindowInteropHelper windowInteropHelper = new WindowInteropHelper(lastWindow);
				IntPtr hWnd = windowInteropHelper.Handle;
				NonBlocking.Invoke(() => (bool)localEllemexApplication.OnCloseMainWindow(hWnd));
			});
		}

		/// <summary>
		/// Closes usage statistics first, then unhooks the window handlers, then tells the licence
		/// that the program exits. Uninitialize is not called here.
		/// </summary>
		private void ExitHandler(object sender, ExitEventArgs args)
		{
			if (usageCollector != null)
			{
				DoneUsageStatistics();
			}
			licensedApplication.LastWindowClose -= LastWindowCloseHandler;
			licensedApplication.FirstWindowShow -= FirstWindowShowHandler;
			WithLocalEllemexApplication(delegate(IEllemexApplication localEllemexApplication)
			{
				localEllemexApplication.OnAppExit();
			});
		}

		/// <summary>
		/// Publishes licence strings under fixed resource keys. GetApplicationId and GetGeneration
		/// call CheckLicenseCreated, so this must run after a successful Initialize.
		/// </summary>
		private void StoreLicenseResourcesInApplicationResources(CultureInfo ci)
		{
			licensedApplication.SetResource("Ellemex.Global.ApplicationId", GetApplicationId());
			licensedApplication.SetResource("Ellemex.Global.ProductLine", GetProductLine());
			licensedApplication.SetResource("Ellemex.Global.Generation", GetGeneration());
			licensedApplication.SetResource("Ellemex.Global.Version", GetApplicationVersion());
			licensedApplication.SetResource("Ellemex.Global.ProductName", GetProductName());
			licensedApplication.SetResource("Ellemex.Global.ApplicationName", GetApplicationName());
			licensedApplication.SetResource("Ellemex.Global.Copyright", GetCopyright(ci));
			licensedApplication.SetResource("Ellemex.Global.CompanyAddress", GetCompanyAddress(ci));
			licensedApplication.SetResource("Ellemex.Global.ApplicationDefinition", GetTrademarkDisclaimer(ci));
		}

		/// <summary>
		/// Two application ids get no flavour mark. For the others, the geometry matching the
		/// flavour is looked up in a shared resource dictionary, and Full sets none.
		/// </summary>
		private void StoreUIResourcesInApplicationResources()
		{
			switch (licensedApplication.AppId)
			{
			case EllemexApplicationId.NAPP_ID_ELLEMEX_BURNING_ROM:
			case EllemexApplicationId.NAPP_ID_TUNEITUP:
				return;
			}
			ResourceDictionary resourceDictionary = new ResourceDictionary
			{
				Source = new Uri("pack://application:,,,/MediaHome.Wpf;Component/Wpf/UI/Flavours.xaml")
			};
			object obj = null;
			switch (GetFlavour())
			{
			case ApplicationFlavour.Essentials:
				obj = resourceDictionary["EllemexEssentialsFlavourGeometry"];
				break;
			case ApplicationFlavour.Trial:
				obj = resourceDictionary["EllemexTrialFlavourGeometry"];
				break;
			case ApplicationFlavour.Lite:
				obj = resourceDictionary["EllemexLiteFlavourGeometry"];
				break;
			case ApplicationFlavour.Free:
				obj = resourceDictionary["EllemexFreeFlavourGeometry"];
				break;
			case ApplicationFlavour.Full:
				break;
			}
			if (obj != null)
			{
				licensedApplication.SetResource("Ellemex.Global.ApplicationFlavourGeometry", obj);
			}
		}

		public string GetApplicationId()
		{
			lock (usage)
			{
				CheckLicenseCreated();
				return ((int)licensedApplication.AppId).ToString(CultureInfo.InvariantCulture);
			}
		}

		public string GetProductLine()
		{
			lock (usage)
			{
				CheckLicenseCreated();
				return productLine;
			}
		}

		public string GetGeneration()
		{
			lock (usage)
			{
				CheckLicenseCreated();
				return 2028.ToString(CultureInfo.InvariantCulture);
			}
		}

		public string GetApplicationVersion()
		{
			lock (usage)
			{
				if (string.IsNullOrEmpty(appVersion))
				{
					FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(Process.GetCurrentProcess().MainModule.FileName);
					appVersion = versionInfo.FileMajorPart.ToString(CultureInfo.InvariantCulture) + "." + versionInfo.FileMinorPart.ToString(CultureInfo.InvariantCulture) + "." + versionInfo.FileBuildPart.ToString(CultureInfo.InvariantCulture) + "." + versionInfo.FilePrivatePart.ToString(CultureInfo.InvariantCulture);
				}
				return appVersion;
			}
		}

		public string GetProductName()
		{
			return productName;
		}

		public string GetApplicationName()
		{
			return appFullName;
		}

		public Branding GetBranding()
		{
			return branding;
		}

		public ApplicationFlavour GetFlavour()
		{
			return flavour;
		}

		public string GetCopyright(CultureInfo ci)
		{
			// Line breaks in the company string become spaces so the text fits on one line.
			return GetCompanyRelatedData(EllemexCompanyStringID.COMPANY_STRING_COPYRIGHT).Replace("\n", " ");
		}

		public string GetCompanyAddress(CultureInfo ci)
		{
			return GetCompanyRelatedData(EllemexCompanyStringID.COMPANY_STRING_COMPANY_ADDRESS).Replace("\n", " ");
		}

		public string GetTrademarkDisclaimer(CultureInfo ci)
		{
			return GetCompanyRelatedData(EllemexCompanyStringID.COMPANY_STRING_APPLICATION_DESCRIPTION);
		}

		private string GetCompanyRelatedData(EllemexCompanyStringID id)
		{
			CCompanyDataAdapter cCompanyDataAdapter = new CCompanyDataAdapter();
			return ((ICompanyData)cCompanyDataAdapter).GetCompanyRelatedString(id);
		}

		/// <summary>
		/// Returns null both when the adapter throws and when its string is not a valid URI; in the
		/// second case the offending string is logged along with the error.
		/// </summary>
		public Uri GetLicenseWeblink(int linkId, CultureInfo ci)
		{
			try
			{
				IWebLink webLink = new CWebLinkAdapter((WebLinkId)linkId, ci);
				string s = null;
				try
				{
					return new Uri(s = webLink.GetURL());
				}
				catch (UriFormatException innerException)
				{
					Logger.Error("String returned by CWebLinkAdapter.GetURL() is not an URI", s, innerException);
				}
			}
			catch (Exception ex)
			{
				Logger.Error("Unexpected exception", ex);
			}
			return null;
		}

		public bool LaunchHelp(CultureInfo startCulture)
		{
			return helpLauncher != null && helpLauncher.LaunchHelp(startCulture);
		}

		public bool IsLanguageAllowed(CultureInfo culture)
		{
			lock (usage)
			{
				CheckLicenseCreated();
				return applicationLicense.IsLanguageAllowed(culture);
			}
		}

		/// <summary>
		/// Returns null without any licence check while no culture helper has been set.
		/// </summary>
		public CultureInfo FindAvailableCulture(CultureInfo culture)
		{
			lock (usage)
			{
				if (cultureInfoHelper == null)
				{
					return null;
				}
				CheckLicenseCreated();
				return cultureInfoHelper.FindAvailableCulture(culture);
			}
		}

		public CultureInfo FindAvailableCulture(string culture)
		{
			lock (usage)
			{
				if (cultureInfoHelper == null)
				{
					return null;
				}
				CheckLicenseCreated();
				return cultureInfoHelper.FindAvailableCulture(culture);
			}
		}

		/// <summary>
		/// Throws when the installation info is missing. Falls back to en-US when the installation
		/// reports a culture name that CultureInfo rejects.
		/// </summary>
		public CultureInfo GetLanguage()
		{
			lock (usage)
			{
				CheckLicenseCreated();
				if (appInstInfo == null)
				{
					throw new FrameworkException("License destroyed prematurely");
				}
				try
				{
					return new CultureInfo(appInstInfo.GetAppCurrentLanguage());
				}
				catch (ArgumentException)
				{
					return new CultureInfo("en-US");
				}
			}
		}

		/// <summary>
		/// Returns the raw licence and installation objects by name; unknown names and a released
		/// collector both yield null.
		/// </summary>
		public object GetUnderlyingObject(string name)
		{
			switch (name)
			{
			case "ApplicationLicense":
				return applicationLicense;
			case "EllemexApplication":
				return ellemexApplication;
			case "SolutionExplorer":
				return sExplorer;
			case "ApplicationInstallationInfo":
				return appInstInfo;
			case "UsageStatisticsCollector":
				return (usageCollector != null) ? usageCollector.Pointer : null;
			default:
				return null;
			}
		}

		/// <summary>
		/// Runs the action directly when on the dispatcher's thread; otherwise it marshals the
		/// action synchronously with Invoke.
		/// </summary>
		private static void EnsureThread(Action act, System.Windows.Threading.Dispatcher d)
		{
			if (d.CheckAccess())
			{
				act();
			}
			else
			{
				d.Invoke(act);
			}
		}

		/// <summary>
		/// Returns a zero handle when there is no WPF application or main window; the window is
		/// read on its dispatcher thread.
		/// </summary>
		private static IntPtr GetMainWindowHandle()
		{
			IntPtr result = new IntPtr(0);
			Application app = Application.Current;
			if (app != null)
			{
				EnsureThread(delegate
				{
					Window mainWindow = app.MainWindow;
					if (mainWindow != null)
					{
						result = new WindowInteropHelper(mainWindow).Handle;
					}
				}, app.Dispatcher);
			}
			return result;
		}

		/// <summary>
		/// Asks the licence whether the target may run and is installed, confirms the install with
		/// the solution explorer and starts the executable through the shell. It returns false for
		/// a refusal, a missing file or a failed start. It throws when the licence is gone, the
		/// explorer fails or no path can be found.
		/// </summary>
		public bool StartEllemexApplication(EllemexApplicationId eAppID, string arguments)
		{
			bool allowedByLicense = true;
			bool installed = true;
			WithLocalEllemexApplication(delegate(IEllemexApplication localEllemexApplication)
			{
				CheckLicenseCreated();
				if (localEllemexApplication == null)
				{
					throw new FrameworkException("License already destroyed");
				}
				IntPtr mainWindowHandle = GetMainWindowHandle();
				// allowedByLicense is passed by reference and updated by the licence. If the
				// callback fails silently, both flags keep their true defaults and the launch
				// continues.
				installed = localEllemexApplication.CheckAndDisplayApplication(eAppID, mainWindowHandle, null, null, WebLinkId.NO_LINK, ref allowedByLicense);
			});
			if (!allowedByLicense || !installed)
			{
				if (!allowedByLicense)
				{
					Logger.DebugFormat("Application with id {0} not allowed to run by license", eAppID);
				}
				if (!installed)
				{
					Logger.DebugFormat("Application with id {0} not installed", eAppID);
				}
				return false;
			}
			string installationPath;
			lock (usage)
			{
				if (sExplorer == null)
				{
					throw new FrameworkException("License destroyed in process");
				}
				try
				{
					if (!sExplorer.IsInstalledApp((int)eAppID))
					{
						Logger.WarnFormat("application with ID {0} is not installed according to solution explorer, although license reports it as installed", eAppID);
						return false;
					}
					ApplicationInstallationInfo applicationInstallationInfo = sExplorer[(int)eAppID];
					if (applicationInstallationInfo == null)
					{
						string text = string.Format("couldn't obtain ApplicationInstallationInfo for app id {0} from solution explorer", eAppID);
						Logger.Error(text);
						throw new FrameworkException(text);
					}
					installationPath = applicationInstallationInfo.InstallationPath;
				}
				catch (SEGenericException ex)
				{
					Logger.Error("Communication to solution explorer failed", ex);
					throw new FrameworkException("cannot obtain install path from solution explorer", ex);
				}
			}
			if (installationPath == null)
			{
				string text2 = $"Cannot determine application's path for ID {eAppID}";
				Logger.Error(text2);
				throw new FrameworkException(text2);
			}
			// The path must name an existing file; a folder fails this check.
			if (!File.Exists(installationPath))
			{
				Logger.ErrorFormat("File not found by path {1} (app ID {0})", eAppID, installationPath);
				return false;
			}
			Process process = new Process
			{
				StartInfo = {
					FileName = installationPath,
					UseShellExecute = true
				}
			};
			// A null argument string leaves StartInfo.Arguments at its default.
			if (arguments != null)
			{
				process.StartInfo.Arguments = arguments;
			}
			try
			{
				process.Start();
			}
			catch (Win32Exception ex2)
			{
				Logger.Warn("Starting external application failed", ex2);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Records the failure in InitializedFail before throwing, with separate messages for a
		/// licence never initialized and one that is no longer held.
		/// </summary>
		private void CheckLicenseCreated()
		{
			if (!isInitialized || applicationLicense == null)
			{
				initializedFail = true;
			}
			if (!isInitialized)
			{
				throw new FrameworkException("License was not initialized");
			}
			if (applicationLicense == null)
			{
				throw new FrameworkException("License was not initialized successfully");
			}
		}
	}
}
