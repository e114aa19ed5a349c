/*
 * Coordinates one live-update check, download and launch through a single shared instance, and
 * keeps the user's update preference and skipped versions in the registry. StartCheck discards any
 * previous native wrapper, creates a new one and runs ThreadProc on a background STA thread.
 * ThreadProc checks the network, initializes, downloads the config and picks the product,
 * reporting each step through LiveUpdateState. Download and Launch use the wrapper and product
 * that a completed check left behind, so they must follow it. When running as a service, registry
 * lookups go through the session user's SID under HKEY_USERS instead of the current user hive.
 */
using BackItUp.NLogger;
using Microsoft.Win32;
using System;
using System.Threading;
using Utilities.Common;

namespace BackItUp.LiveUpdate
{
	public class LiveUpdateManager
	{
		/// <summary>
		/// Holds the single instance. The nested class's static constructor runs only on the first
		/// read of Instance, which makes creation lazy and thread-safe.
		/// </summary>
		private class Nested
		{
			internal static readonly LiveUpdateManager instance;

			static Nested()
			{
				instance = new LiveUpdateManager();
			}
		}

		private static string REGISTRY_ELLEMEX_BACKITUP = StringConstant.REGISTRY_KEY_ELLEMEX_BACKITUP;

		private const string KEYNAME_LIVE_UPDATE_SKIPPED_VERSION = "LiveUpdateSkippedVersion";

		private const string KEYNAME_LIVE_UPDATE_OPTION = "LiveUpdateOption";

		private const string KEYNAM_JOB_MIGIRATION = "JobMigiration";

		/// <summary>
		/// Status callback invoked for every step. It starts as an empty delegate so it can be
		/// called without a null check. It is invoked from the check thread and from the product's
		/// property-change handler, not only from the caller's thread.
		/// </summary>
		public System.Action<LiveUpdateProcess> LiveUpdateState = delegate (LiveUpdateProcess e)
		{
		};

		private Thread taskThread;

		/// <summary>
		/// Set by Cancel. ThreadProc reads it only between steps, so a cancel takes effect at the
		/// next checkpoint, not in the middle of a step.
		/// </summary>
		private bool isCancelled;

		/// <summary>
		/// Captured by StartCheck. It selects service-mode native init and the SID-based lookup in
		/// CheckSkipVersion.
		/// </summary>
		private bool isCallFromNTService;

		private NLiveUpdateWrapper localLiveUpdateWrapper;

		private LiveUpdateProduct liveUpdateProduct;

		public bool IsCancelled
		{
			get
			{
				return isCancelled;
			}
			set
			{
				isCancelled = value;
			}
		}

		public string SID { get; set; }

		public static LiveUpdateManager Instance
		{
			get
			{
				return Nested.instance;
			}
		}

		public LiveUpdateProduct LiveUpdateProduct
		{
			get
			{
				return liveUpdateProduct;
			}
			private set
			{
				liveUpdateProduct = value;
			}
		}

		/// <summary>
		/// Marks the found product's newest version as skipped for the current user. Returns false
		/// only when no product is loaded. If the version is already listed, it returns true
		/// without writing. Otherwise it appends the version to the semicolon-separated list, so
		/// "2.1;2.2" plus "2.3" becomes "2.1;2.2;2.3", and sets IsSkipVersion.
		/// </summary>
		public bool SkipThisVersion()
		{
			if (liveUpdateProduct == null)
			{
				return false;
			}
			if (CheckSkipVersion(liveUpdateProduct))
			{
				return true;
			}
			try
			{
				RegistryKey currentUser = Registry.CurrentUser;
				RegistryKey registryKey = currentUser.OpenSubKey(REGISTRY_ELLEMEX_BACKITUP, writable: true);
				if (registryKey == null)
				{
					registryKey = currentUser.CreateSubKey(REGISTRY_ELLEMEX_BACKITUP);
				}
				if (registryKey != null)
				{
					string skippedVersions = string.Empty;
					// A missing value defaults to the empty string, so the first version is
					// written with no leading separator.
					object value = registryKey.GetValue("LiveUpdateSkippedVersion", "");
					if (value != null)
					{
						skippedVersions = value.ToString();
					}
					if (!string.IsNullOrEmpty(skippedVersions))
					{
						skippedVersions += ";";
					}
					skippedVersions += liveUpdateProduct.NewestVersion;
					registryKey.SetValue("LiveUpdateSkippedVersion", skippedVersions, RegistryValueKind.String);
					liveUpdateProduct.IsSkipVersion = true;
					registryKey.Close();
				}
				currentUser.Close();
			}
			catch (Exception exception)
			{
				LogHelper.UILogger.Debug("SetUserOption Failed", exception);
			}
			return true;
		}

		/// <summary>
		/// Tries the current user, then the local machine, and falls back to Manually when both
		/// yield None, so the result is never None.
		/// </summary>
		public LiveUpdateOption GetUserOption()
		{
			LiveUpdateOption liveUpdateOption = LiveUpdateOption.None;
			RegistryKey currentUser = Registry.CurrentUser;
			liveUpdateOption = GetUserOptionByRegKey(currentUser);
			if (liveUpdateOption == LiveUpdateOption.None)
			{
				liveUpdateOption = GetUserOptionByRegKey(Registry.LocalMachine);
			}
			if (liveUpdateOption == LiveUpdateOption.None)
			{
				liveUpdateOption = LiveUpdateOption.Manually;
			}
			currentUser.Close();
			return liveUpdateOption;
		}

		/// <summary>
		/// Writes the option as an integer DWord under the current user's key, creating the key if
		/// it is missing. Errors are logged and swallowed.
		/// </summary>
		public void SetUserOption(LiveUpdateOption opt)
		{
			RegistryKey currentUser = Registry.CurrentUser;
			try
			{
				RegistryKey registryKey = currentUser.OpenSubKey(REGISTRY_ELLEMEX_BACKITUP, writable: true);
				if (registryKey == null)
				{
					registryKey = currentUser.CreateSubKey(REGISTRY_ELLEMEX_BACKITUP);
				}
				if (registryKey != null)
				{
					registryKey.SetValue("LiveUpdateOption", (int)opt, RegistryValueKind.DWord);
					registryKey.Close();
				}
			}
			catch (Exception exception)
			{
				LogHelper.UILogger.Debug("SetUserOption Failed", exception);
			}
			currentUser.Close();
		}

		/// <summary>
		/// Reads the option under the given root. A missing value makes GetValue return null, and
		/// calling ToString on it throws; the catch handles that. So a missing key, a missing value
		/// or non-numeric text all yield None. A stored 2 becomes DefineWhenToInstall.
		/// </summary>
		private static LiveUpdateOption GetUserOptionByRegKey(RegistryKey key)
		{
			LiveUpdateOption result = LiveUpdateOption.None;
			try
			{
				RegistryKey registryKey = key.OpenSubKey(REGISTRY_ELLEMEX_BACKITUP);
				if (registryKey != null)
				{
					result = (LiveUpdateOption)Convert.ToInt32(registryKey.GetValue("LiveUpdateOption").ToString());
					registryKey.Close();
				}
			}
			catch (Exception ex)
			{
				LogHelper.UILogger.Debug("GetUserOptionByRegKey Failed, {0}", ex);
			}
			return result;
		}

		/// <summary>
		/// Resets cancellation and the current product, releases the old wrapper's native handle
		/// and starts a new check thread. It returns true immediately, before the check runs, so
		/// results arrive only through LiveUpdateState.
		/// </summary>
		public bool StartCheck(bool isNTService)
		{
			isCallFromNTService = isNTService;
			LogHelper.UILogger.Debug("StartCheck");
			IsCancelled = false;
			if (localLiveUpdateWrapper != null)
			{
				localLiveUpdateWrapper.Destory();
			}
			LiveUpdateProduct = null;
			localLiveUpdateWrapper = new NLiveUpdateWrapper();
			taskThread = new Thread(ThreadProc);
			taskThread.Name = "Ellemex BackItUp Live Update Task Thread";
			taskThread.SetApartmentState(ApartmentState.STA);
			taskThread.Start();
			return true;
		}

		public void Destory()
		{
			if (localLiveUpdateWrapper != null)
			{
				localLiveUpdateWrapper.Destory();
			}
		}

		/// <summary>
		/// Sets the flag read at ThreadProc's checkpoints, and also asks the native library to stop
		/// any operation running on the current handle.
		/// </summary>
		public void Cancel()
		{
			IsCancelled = true;
			if (localLiveUpdateWrapper != null)
			{
				localLiveUpdateWrapper.Cancel();
			}
		}

		/// <summary>
		/// Requires StartCheck to have run. It hands the found product to the wrapper, subscribes
		/// to its changes and starts an asynchronous native download. If the product cannot be
		/// selected (for example, none was found) or the download cannot start, the method reports
		/// DownloadEnd with IsSuccess false. Otherwise it reports Downloading, and later progress
		/// and completion arrive through liveUpdateProduct_PropertyChanged.
		/// </summary>
		public void Download()
		{
			LogHelper.UILogger.Debug("Download");
			LiveUpdateProcess liveUpdateProcess = new LiveUpdateProcess();
			if (!localLiveUpdateWrapper.SetDownloadProduct(liveUpdateProduct))
			{
				liveUpdateProcess.IsSuccess = false;
				liveUpdateProcess.State = enumLiveUpdateProcessState.StateDownloadEnd;
				LiveUpdateState(liveUpdateProcess);
				return;
			}
			// Subscribed only after the product is accepted, so a failed selection leaves no
			// handler attached.
			liveUpdateProduct.PropertyChanged += liveUpdateProduct_PropertyChanged;
			liveUpdateProcess.IsSuccess = true;
			liveUpdateProcess.State = enumLiveUpdateProcessState.StateDownloading;
			LiveUpdateState(liveUpdateProcess);
			if (!localLiveUpdateWrapper.Download())
			{
				liveUpdateProcess.IsSuccess = false;
				liveUpdateProcess.State = enumLiveUpdateProcessState.StateDownloadEnd;
				LiveUpdateState(liveUpdateProcess);
			}
		}

		/// <summary>
		/// Maps product changes to statuses. Each Progress change becomes a Downloading status, and
		/// IsDownloadSuccess becomes DownloadEnd carrying the download result. Other properties are
		/// ignored. The status carries no percentage, so listeners read Progress from the product
		/// itself.
		/// </summary>
		private void liveUpdateProduct_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Progress")
			{
				LiveUpdateProcess liveUpdateProcess = new LiveUpdateProcess();
				liveUpdateProcess.IsSuccess = true;
				liveUpdateProcess.State = enumLiveUpdateProcessState.StateDownloading;
				LiveUpdateState(liveUpdateProcess);
			}
			else if (e.PropertyName == "IsDownloadSuccess")
			{
				LiveUpdateProcess liveUpdateProcess = new LiveUpdateProcess();
				liveUpdateProcess.IsSuccess = liveUpdateProduct.IsDownloadSuccess;
				liveUpdateProcess.State = enumLiveUpdateProcessState.StateDownloadEnd;
				LiveUpdateState(liveUpdateProcess);
			}
		}

		/// <summary>
		/// Starts the native launch asynchronously and reports LaunchEnd, with IsSuccess set by
		/// whether the start call returned zero. It does not wait for the launched product.
		/// </summary>
		public void Launch()
		{
			LiveUpdateProcess liveUpdateProcess = new LiveUpdateProcess();
			if (!localLiveUpdateWrapper.Launch())
			{
				liveUpdateProcess.IsSuccess = false;
				liveUpdateProcess.State = enumLiveUpdateProcessState.StateLaunchEnd;
				LiveUpdateState(liveUpdateProcess);
				return;
			}
			liveUpdateProcess.IsSuccess = true;
			liveUpdateProcess.State = enumLiveUpdateProcessState.StateLaunchEnd;
			LiveUpdateState(liveUpdateProcess);
		}

		/// <summary>
		/// Runs the check steps in a fixed order: Pending, CheckNetwork, Initialize, then
		/// CheckLiveUpdate. One status object is reused, and its State is set before each step, so
		/// a failure reports the failing step with IsSuccess false. A successful run ends with
		/// CheckLiveUpdate and IsSuccess true. At that point LiveUpdateProduct is set and, if the
		/// version was skipped, marked so.
		/// </summary>
		private void ThreadProc()
		{
			LiveUpdateProcess liveUpdateProcess = new LiveUpdateProcess();
			liveUpdateProcess.IsSuccess = true;
			liveUpdateProcess.State = enumLiveUpdateProcessState.StatePending;
			LiveUpdateState(liveUpdateProcess);
			liveUpdateProcess.State = enumLiveUpdateProcessState.StateCheckNetwork;
			// The network check needs no handle, so it runs before Init creates one.
			if (!localLiveUpdateWrapper.CheckNetwork())
			{
				liveUpdateProcess.IsSuccess = false;
				LiveUpdateState(liveUpdateProcess);
				return;
			}
			LiveUpdateState(liveUpdateProcess);
			liveUpdateProcess.State = enumLiveUpdateProcessState.StateInitialize;
			if (!localLiveUpdateWrapper.Init(isCallFromNTService))
			{
				liveUpdateProcess.IsSuccess = false;
				LiveUpdateState(liveUpdateProcess);
				return;
			}
			LiveUpdateState(liveUpdateProcess);
			// Cancellation is checked only here and after the config download. A cancel during
			// Init or the download is seen after the step finishes.
			if (isCancelled)
			{
				liveUpdateProcess.State = enumLiveUpdateProcessState.StateUserCancel;
				LiveUpdateState(liveUpdateProcess);
				return;
			}
			LogHelper.UILogger.Debug("DownloadConfigFile");
			liveUpdateProcess.State = enumLiveUpdateProcessState.StateCheckLiveUpdate;
			if (!localLiveUpdateWrapper.DownloadConfigFile())
			{
				liveUpdateProcess.IsSuccess = false;
				LiveUpdateState(liveUpdateProcess);
				return;
			}
			if (isCancelled)
			{
				liveUpdateProcess.State = enumLiveUpdateProcessState.StateUserCancel;
				LiveUpdateState(liveUpdateProcess);
				return;
			}
			// The wrapper returns only the first application-type product. Null means none was
			// found or a native call failed, and this is reported as a failed CheckLiveUpdate.
			liveUpdateProduct = localLiveUpdateWrapper.GetLiveUpdateProduct();
			if (liveUpdateProduct == null)
			{
				liveUpdateProcess.IsSuccess = false;
				LiveUpdateState(liveUpdateProcess);
				return;
			}
			// The result is ignored here. The call matters because it sets IsSkipVersion on the
			// product, which listeners can then read.
			CheckSkipVersion(liveUpdateProduct);
			liveUpdateProcess.State = enumLiveUpdateProcessState.StateCheckLiveUpdate;
			LiveUpdateState(liveUpdateProcess);
		}

		/// <summary>
		/// Compares the product's newest version case-insensitively against the stored list,
		/// splitting on both ';' and ','. For example, "2.1,2.3" matches "2.3". A match sets
		/// IsSkipVersion and returns true. Under a service the list comes from the session user's
		/// hive by SID, otherwise from the current user. An empty SID, a missing key or a registry
		/// error gives false.
		/// </summary>
		private bool CheckSkipVersion(LiveUpdateProduct pro)
		{
			if (pro == null)
			{
				return false;
			}
			bool result = false;
			RegistryKey currentUser = Registry.CurrentUser;
			RegistryKey users = Registry.Users;
			try
			{
				RegistryKey registryKey = null;
				if (isCallFromNTService)
				{
					string userDomain = string.Empty;
					string sid = NTGetUserSID(ref userDomain);
					if (!string.IsNullOrEmpty(sid))
					{
						registryKey = users.OpenSubKey(sid + "\\" + REGISTRY_ELLEMEX_BACKITUP);
					}
				}
				else
				{
					registryKey = currentUser.OpenSubKey(REGISTRY_ELLEMEX_BACKITUP);
				}
				if (registryKey != null)
				{
					object value = registryKey.GetValue("LiveUpdateSkippedVersion", "");
					if (value != null)
					{
						string[] skippedVersions = value.ToString().Split(';', ',');
						foreach (string version in skippedVersions)
						{
							if (string.Compare(pro.NewestVersion, version, ignoreCase: true) == 0)
							{
								pro.IsSkipVersion = true;
								result = true;
								break;
							}
						}
					}
					registryKey.Close();
				}
			}
			catch (Exception exception)
			{
				LogHelper.UILogger.Debug("CheckSkipVersion Failed", exception);
			}
			currentUser.Close();
			users.Close();
			return result;
		}

		/// <summary>
		/// Wraps the native SID lookup. On an exception it logs and returns an empty string; the
		/// wrapper also returns empty when the native call reports nonzero.
		/// </summary>
		public static string NTGetUserSID(ref string userDomain)
		{
			try
			{
				return NLiveUpdateWrapper.NTGetUserSID(ref userDomain);
			}
			catch (Exception exception)
			{
				LogHelper.UILogger.Debug("CheckSkipVersion Failed", exception);
			}
			return string.Empty;
		}

		/// <summary>
		/// Wraps the native launch in the session user's context. It returns false on an exception
		/// or a nonzero native result.
		/// </summary>
		public static bool NTLaunchAsUser(string workingDir, string exeFullPath, string cmdLine)
		{
			try
			{
				return NLiveUpdateWrapper.NTLaunchAsUser(workingDir, exeFullPath, cmdLine);
			}
			catch (Exception exception)
			{
				LogHelper.UILogger.Debug("CheckSkipVersion Failed", exception);
			}
			return false;
		}

		/// <summary>
		/// Service-side counterpart of GetUserOption. It reads the session user's hive under
		/// HKEY_USERS by SID, then the local machine, and finally falls back to Manually. The
		/// fallbacks sit inside the SID and hive checks, so an empty SID or a missing hive returns
		/// None.
		/// </summary>
		public static LiveUpdateOption NTGetLiveUpdateOpt()
		{
			LiveUpdateOption liveUpdateOption = LiveUpdateOption.None;
			try
			{
				string userDomain = string.Empty;
				string sid = NLiveUpdateWrapper.NTGetUserSID(ref userDomain);
				LogHelper.UILogger.DebugFormat("SID={0}", sid);
				if (!string.IsNullOrEmpty(sid))
				{
					RegistryKey users = Registry.Users;
					RegistryKey registryKey = users.OpenSubKey(sid);
					if (registryKey != null)
					{
						liveUpdateOption = GetUserOptionByRegKey(registryKey);
						if (liveUpdateOption == LiveUpdateOption.None)
						{
							liveUpdateOption = GetUserOptionByRegKey(Registry.LocalMachine);
						}
						if (liveUpdateOption == LiveUpdateOption.None)
						{
							liveUpdateOption = LiveUpdateOption.Manually;
						}
						registryKey.Close();
					}
					users.Close();
				}
			}
			catch (Exception ex)
			{
				LogHelper.UILogger.Error("ex:", ex);
			}
			return liveUpdateOption;
		}

		/// <summary>
		/// Reads the migration flag from the session user's application key. A missing SID, hive,
		/// key or value, or non-numeric text, all give 0, because a null value throws at ToString
		/// and the catch handles it.
		/// </summary>
		public static int GetCurrentUserJobMigrationFlag()
		{
			int result = 0;
			try
			{
				string userDomain = string.Empty;
				string sid = NLiveUpdateWrapper.NTGetUserSID(ref userDomain);
				LogHelper.UILogger.DebugFormat("SID={0}", sid);
				if (!string.IsNullOrEmpty(sid))
				{
					RegistryKey users = Registry.Users;
					RegistryKey registryKey = users.OpenSubKey(sid);
					if (registryKey != null)
					{
						RegistryKey backItUpKey = registryKey.OpenSubKey(REGISTRY_ELLEMEX_BACKITUP);
						if (backItUpKey != null)
						{
							result = Convert.ToInt32(backItUpKey.GetValue("JobMigiration").ToString());
							backItUpKey.Close();
						}
						registryKey.Close();
					}
					users.Close();
				}
			}
			catch (Exception ex)
			{
				LogHelper.UILogger.Error("ex:", ex);
			}
			return result;
		}

		/// <summary>
		/// Same flag read from the local machine key, with the same result of 0 when the key or
		/// value is missing or not numeric.
		/// </summary>
		public static int GetLocalMachineJobMigrationFlag()
		{
			int result = 0;
			try
			{
				RegistryKey localMachine = Registry.LocalMachine;
				if (localMachine != null)
				{
					RegistryKey registryKey = localMachine.OpenSubKey(REGISTRY_ELLEMEX_BACKITUP);
					if (registryKey != null)
					{
						result = Convert.ToInt32(registryKey.GetValue("JobMigiration").ToString());
						registryKey.Close();
					}
					localMachine.Close();
				}
			}
			catch (Exception exception)
			{
				LogHelper.UILogger.Debug("ex", exception);
			}
			return result;
		}

		/// <summary>
		/// Cancels and releases the native handle when the manager is finalized. The singleton
		/// stays referenced by a static field, so this does not run while the process still uses
		/// it.
		/// </summary>
		~LiveUpdateManager()
		{
			if (localLiveUpdateWrapper != null)
			{
				localLiveUpdateWrapper.Cancel();
				localLiveUpdateWrapper.Destory();
			}
		}
	}
}
