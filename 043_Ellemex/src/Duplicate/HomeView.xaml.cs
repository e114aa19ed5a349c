/*
 * Lets the user build a list of folders to search for duplicate images, audio and video, and
 * starts a scan over that list. Folders come from the tree control, drag and drop, command-line
 * arguments and a handover from another app, and they all pass through TryAddFolderInfo, which
 * keeps unreachable, blacklisted, hidden or system and nested entries out of the list.
 * btn_next_Click runs a scan through ESScannerManager and picks a result view. btn_next_Click2
 * instead runs a staged ExactScaner pipeline behind a progress dialog, moving between the engine,
 * folder-detect and UI dispatchers and ending in Dialog_Closed. IsAllScanFinish is the shared busy
 * gate: while a scan runs it is false, which blocks a new scan and any change to the list through
 * TryAddFolderInfo.
 */
using Ellemex.Duplicate.Controls;
using Ellemex.Duplicate.Controls.Duplicate;
using Ellemex.Duplicate.Controls.OptionTabs;
using Ellemex.Duplicate.Controls.ProgressHub;
using Ellemex.Duplicate.Dialogs;
using Ellemex.Duplicate.Events;
using Ellemex.Duplicate.Helper;
using Ellemex.Duplicate.Resources;
using Ellemex.Duplicate.Views;
using Ellemex.DuplicateManager;
using ZennoRo;
using ZennoRo.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.IO;
using DupProxy;
using System.Diagnostics;
using System.Windows.Threading;
using DupProxy.Events;
using Ellemex.Duplicate;
using Ellemex.Widget.Wpf;
using System.Threading;

namespace Ellemex.Duplicate
{
	/// <summary>
	/// HomeView.xaml 的交互逻辑
	/// </summary>
	public partial class HomeView : UserControl, IViewCommon
	{
		// About 64Bit or 32Bit 
		public bool Is64BitOperatingSystem
		{
			get
			{
				// Read by the constructor, ProcessArgs and the handover path. On a 32-bit system
				// the view starts with images only, and scan types passed in from outside are not
				// applied.
				return Environment.Is64BitOperatingSystem;
			}
		}

		/// <summary>
		/// Semicolon-separated directory names. IsPathSubOfBlackList refuses a folder when any
		/// directory on its path, not counting the drive root, has exactly one of these names. The
		/// string is split again at each use, so editing it changes both the add checks and the
		/// list handed to ExactScaner.
		/// </summary>
		private string blackList = "Program Files;Program Files (x86);ProgramData;Windows;Windows.Old;AppData;Temp;$Recycle.Bin;Microsoft;";

		//EnableAddButton
		public static readonly DependencyProperty IsAllScanFinishProperty =
		DependencyProperty.Register("IsAllScanFinish", typeof(bool), typeof(HomeView),
		new UIPropertyMetadata(true));
		/// <summary>
		/// Busy gate for scans, true when idle. Both scan buttons clear it before starting and set
		/// it back on their exits, and TryAddFolderInfo adds nothing while it is false, so the list
		/// can't change under a running scan.
		/// </summary>
		public bool IsAllScanFinish
		{
			get { return (bool)GetValue(IsAllScanFinishProperty); }
			set { SetValue(IsAllScanFinishProperty, value); }
		}

		public static readonly DependencyProperty IsOnlyOfflineFilesProperty =
		DependencyProperty.Register("IsOnlyOfflineFiles", typeof(bool), typeof(HomeView),
		new UIPropertyMetadata(true));
		/// <summary>
		/// Recomputed at each btn_next_Click: it is false unless an added folder under the OneDrive
		/// folder holds an offline file. Both scanners receive it.
		/// </summary>
		public bool IsOnlyOfflineFiles
		{
			get { return (bool)GetValue(IsOnlyOfflineFilesProperty); }
			set { SetValue(IsOnlyOfflineFilesProperty, value); }
		}

		public static readonly DependencyProperty ScanFileTypeProperty =
		DependencyProperty.Register("ScanFileType", typeof(ScanFileType), typeof(HomeView));
		/// <summary>
		/// Bit flags combining Image, Audio and Video. The three checkboxes, the command-line flags
		/// and the handover set it and store it in the settings as an int. The scanners get one
		/// bool per bit.
		/// </summary>
		public ScanFileType ScanFileType
		{
			get { return (ScanFileType)GetValue(ScanFileTypeProperty); }
			set { SetValue(ScanFileTypeProperty, value); }
		}

		/// <summary>
		/// Folders chosen so far. AddFolderInfo keeps this list so that no entry lies inside
		/// another and no path appears twice.
		/// </summary>
		ObservableCollection<FolderInfo> addedFolderInfo = new ObservableCollection<FolderInfo>();
		/// <summary>
		/// Builds a new list of plain paths on every read and replaces the computer node with the
		/// paths of its child nodes, so the scanners never get that node itself. Example: a
		/// computer entry with children C:\ and D:\ reads as {C:\, D:\}. Because the list is
		/// rebuilt each time, every Count read walks the list again.
		/// </summary>
		public ICollection<string> AddedFolder
		{
			get
			{
				IList<string> folders = new List<string>();
				foreach (var folder in addedFolderInfo)
				{
					if (folder.FileExplorerData != null && folder.FileExplorerData.IsComputer)
					{
						foreach (var sub in folder.ChildNodes)
						{
							folders.Add(sub.FullPath);
						}
						continue;
					}
					folders.Add(folder.FullPath);
				}
				return folders; ;
			}
		}
		public ObservableCollection<FolderInfo> AddedFolderInfo
		{
			get
			{
				return addedFolderInfo;
			}
			set
			{
				addedFolderInfo = value;
			}
		}

		/// <summary>
		/// Created fresh on the engine dispatcher in Dialog_Loaded after the previous one is closed
		/// and disposed. Its callbacks drive the stages that follow.
		/// </summary>
		private ExactScaner exactScaner;
		/// <summary>
		/// Result of the exact pipeline, set only in OnFolderDetectFinish. It stays null when the
		/// run was cancelled, and Dialog_Closed then shows nothing.
		/// </summary>
		Duplicate dup;

		/// <summary>
		/// Taken from the exact/similar toggle buttons in btn_next_Click2. Each pipeline stage does
		/// its work only when this is 0.
		/// </summary>
		int testCode;
		/// <summary>
		/// Set on the UI thread by Dialog_Closing and read by stage callbacks on other threads.
		/// Once it is true, the next stage to finish closes the dialog instead of starting more
		/// work.
		/// </summary>
		bool isCancelScan;

		ObservableCollection<string> scannerType;

		/// <summary>
		/// Filled from the scanner in OnDuplicateFolderScanFinish. exactFiles and exactFilesFlags
		/// are later passed to the Duplicate result in OnFolderDetectFinish.
		/// </summary>
		private Dictionary<int, List<List<string>>> exactFolders;
		private List<List<string>> exactFiles;
		private List<List<string>> exactFilesFlags;

		public ObservableCollection<string> ScannerType
		{
			get
			{
				// Built on first read with ten fixed one-letter entries and reused afterwards, so
				// every caller gets the same collection instance.
				if (scannerType == null)
				{
					scannerType = new ObservableCollection<string>();
					scannerType.Add("A");
					scannerType.Add("B");
					scannerType.Add("C");
					scannerType.Add("D");
					scannerType.Add("E");
					scannerType.Add("F");
					scannerType.Add("G");
					scannerType.Add("H");
					scannerType.Add("I");
					scannerType.Add("J");
				}
				return scannerType;
			}
		}

		/// <summary>
		/// Progress dialog of the current btn_next_Click2 run. Each run makes a new one, and
		/// Dialog_Closed detaches its handlers.
		/// </summary>
		private ProgressDialog dialog;

		/// <summary>
		/// Set by Dialog_Closed. The handover in HomeView_NewArgsReceived waits on it so the new
		/// folders replace the list only after the running scan's dialog has closed. Because it
		/// resets automatically, each Set releases one waiter.
		/// </summary>
		private EventWaitHandle waitDialogClosed = new AutoResetEvent(false);

		public bool IsShowMarkButton
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// This and the other fixed false values passed to Locator.SetTitleBar in HomeView_Loaded
		/// hide the main window's title bar, back, refresh, zoom, view-type and similarity controls
		/// for this view.
		/// </summary>
		public bool IsShowMainWindowTitleBar
		{
			get
			{
				return false;
			}
		}

		public bool IsShowMainWindowBackButton
		{
			get
			{
				return false;
			}
		}

		public bool IsShowRefreshButton
		{
			get
			{
				return false;
			}
		}
		public string Title
		{
			get;
			set;
		}

		public bool IsZoomVisible
		{
			get { return false; }
		}

		public bool IsShowViewTypeChangeButton
		{
			get { return false; }
		}

		public bool IsZooming { get; set; }

		public int ThumbnailSize { get; set; }

		public System.Windows.Input.ICommand RefreshCommand { get; }

		public ViewType CurrentViewType
		{
			// HomeView_NewArgsReceived compares the current view's value with this one to tell
			// whether this view is showing.
			get { return ViewType.HomeView; }
		}

		/// <summary>
		/// Set true only by btn_next_Click2 just before its progress dialog opens, and set false in
		/// Dialog_Closed. While it is true, HomeView_NewArgsReceived asks the user before replacing
		/// the folders. A scan started by btn_next_Click leaves it false.
		/// </summary>
		public bool IsInProgressing { get; set; }

		public bool IsShowSimilarSettingCombox
		{
			get { return false; }
		}

		/// <summary>
		/// Shown over the main window while the progress dialog is open, then closed and cleared in
		/// Dialog_Closed.
		/// </summary>
		private Views.ShadowWindow2 shadowWindow;

		private IList<string> blackListFolder = new List<string> { System.IO.Path.GetTempPath() };

		public HomeView()
		{
			InitializeComponent();
			// XAML bindings resolve against this view's own properties.
			this.DataContext = this;

			// Restores the saved scan types on 64-bit systems. A 32-bit system always starts with
			// images only.
			if (Is64BitOperatingSystem)
			{
				ScanFileType = (ScanFileType)Ellemex.Duplicate.Properties.Settings.Default.ScanFileType;
			}
			else
			{
				ScanFileType = ScanFileType.Image;
			}

			string myPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);

			// If the profile folder is missing, only systems with a major version below 6 fall
			// back to the Personal folder. On newer systems the path stays as returned.
			if (string.IsNullOrEmpty(myPath) || !Directory.Exists(myPath))
			{
				if (System.Environment.OSVersion.Version.Major < 6)
					myPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
			}

			this.Loaded += HomeView_Loaded;

			// The tree opens at that path and watches for changes and drive updates. InitTree runs
			// after every option is set, including the saved network settings, so the first build
			// already uses them.
			this.folderSelection.DefaultSelectedPath = myPath;
			this.folderSelection.IsEnableWatch = true;
			this.folderSelection.IsAutoRefreshDrive = true;
			
			this.folderSelection.IsEnableNetworkDrive = Ellemex.Duplicate.Properties.Settings.Default.IsShowNetworkDrives;
			this.folderSelection.IsEnableNetworkNode = Ellemex.Duplicate.Properties.Settings.Default.IsShowNetwork;
			this.folderSelection.InitTree();
			this.folderSelection.Focus();
			Keyboard.Focus(this.folderSelection);

			// Folders added from the tree's own add action get the same checks as the Add button.
			folderSelection.AddToCleanItemClick += FolderSelection_AddToCleanItemClick;

			// These are static events, so a change in the general options reaches this instance
			// directly.
			GeneralOptionViewModel.ShowMapNetworkDriveChanged += GeneralOptionViewModel_ShowMapNetworkDriveChanged;
			GeneralOptionViewModel.ShowNetworkChanged += GeneralOptionViewModel_ShowNetworkChanged;

			// ProcessArgs is async void: it runs until its first await, then the constructor
			// continues. The argument folders are therefore added after the view is built.
			ProcessArgs();

			testPanel.Visibility = Visibility.Collapsed;
		}

		private async void ProcessArgs()
		{
			// process args
			string[] args = System.Environment.GetCommandLineArgs();

			// The first argument is the program path, so processing starts only when a second
			// argument exists. -image, -audio and -video are matched ignoring case and OR-ed into
			// the mask, and every other argument is taken as a folder path. Example: "-IMAGE
			// D:\Pics -video" gives Image|Video and one folder, D:\Pics, if it exists.
			if (args.Length > 1)
			{
				ScanFileType scanFileType = ScanFileType.None;

				List<FolderInfo> folders = new List<FolderInfo>();

				for (int i = 1; i < args.Length; i++)
				{
					if (string.Compare(args[i], "-image", StringComparison.OrdinalIgnoreCase) == 0)
					{
						// Clearing the bit and then setting it leaves it set, so repeating a flag
						// has no further effect.
						scanFileType &= ~ScanFileType.Image;
						scanFileType |= ScanFileType.Image;
					}
					else if (string.Compare(args[i], "-audio", StringComparison.OrdinalIgnoreCase) == 0)
					{
						scanFileType &= ~ScanFileType.Audio;
						scanFileType |= ScanFileType.Audio;
					}
					else if (string.Compare(args[i], "-video", StringComparison.OrdinalIgnoreCase) == 0)
					{
						scanFileType &= ~ScanFileType.Video;
						scanFileType |= ScanFileType.Video;
					}
					else
					{
						// A path that fails the timed existence check yields null and is dropped
						// here without a message. TryAddFolderInfo then checks the remaining
						// folders.
						var folderinfo = await GenerateFolderInfoByPath(args[i]);
						if (folderinfo != null)
						{
							folders.Add(folderinfo);
						}
					}
				}

				// Arguments replace the current list rather than adding to it.
				addedFolderInfo.Clear();
				await TryAddFolderInfo(folders);

				// The mask is applied and saved only on 64-bit systems and only when at least one
				// type flag was given. Otherwise the saved types stay.
				if (Is64BitOperatingSystem && scanFileType != ScanFileType.None)
				{
					ScanFileType = scanFileType;
					Ellemex.Duplicate.Properties.Settings.Default.ScanFileType = (int)ScanFileType;
					UserConfigValidation.SafeSave();
				}

				// Starts a scan only if at least one folder made it into the list.
				StartScanAutomaticly();
			}
		}

		/// <summary>
		/// When it arrives HomeView, need to initilize some element.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void HomeView_Loaded(object sender, RoutedEventArgs e)
		{
			// Applies this view's fixed values to the main window's title bar each time the view
			// is shown.
			Locator.SetTitleBar(this.IsShowMainWindowTitleBar, this.Title, this.IsShowMainWindowBackButton, this.IsShowRefreshButton, this.IsZoomVisible, this.IsZooming, this.ThumbnailSize, true, this.IsShowSimilarSettingCombox, this.IsShowViewTypeChangeButton);

			// Showing this view stops thumbnail work. The flag is set at once, and the build tasks
			// are closed in a later dispatcher turn, after Loaded has returned.
			DuplicateHelper.StopGetThumbnail = true;

			Locator.UIDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate
			{
				DuplicateHelper.CloseBuildThumbnailTask();
				DuplicateHelper.CloseBuildExifThumbnailTask();
			}));

			GAnalyticsHelper.TrackPageView("Select Folder View");
		}

		public async void GoToThisViewAndAddFolder(List<string> folders)
		{
			// Navigates back to the start before adding. Unlike the command-line and handover
			// paths, this keeps the current list and merges the new folders into it.
			Locator.goBackBegining();

			List<FolderInfo> folderAdding = new List<FolderInfo>();
			foreach (var folder in folders)
			{
				var folderinfo = await GenerateFolderInfoByPath(folder);
				if (folderinfo != null)
				{
					folderAdding.Add(folderinfo);
				}
			}

			await TryAddFolderInfo(folderAdding);
		}

		public async void HomeView_NewArgsReceived(string[] Folders, string sourceApp, ScanFileType scanType)
		{
			// Handed-over folders are ignored unless this view is the one showing.
			if ((Locator.GetCurrentView() as IViewCommon).CurrentViewType != ViewType.HomeView)
			{
				return;
			}

			// While a progress-dialog scan runs, the user chooses whether to drop that scan in
			// favour of the handed-over folders.
			if (IsInProgressing)
			{
				MessageBoxResult messageBoxResult = MessageBoxResult.None ;
				string message = String.Format(Strings.IDS_DUP_HANDOVER_FOLDERS_BE_LOST, sourceApp);
				messageBoxResult = UXMessageBox.Show((Controls.NeverShowAgain)null, message, MessageBoxButton.YesNo);

				if (messageBoxResult == MessageBoxResult.Yes)
				{
					// On Yes, a worker resets the event and blocks until Dialog_Closed sets it.
					// The continuation then posts the folder work back to the UI dispatcher,
					// because the list and the controls belong to the UI thread. The worker is
					// started before the dialog is told to close.
					Task.Factory.StartNew(() =>
					{
						waitDialogClosed.Reset();
						waitDialogClosed.WaitOne();
					}).ContinueWith((x) =>
					{
						Locator.UIDispatcher.BeginInvoke((Action)(async () =>
						{
							List<FolderInfo> folders = new List<FolderInfo>();
							foreach (var folder in Folders)
							{
								var folderinfo = await GenerateFolderInfoByPath(folder);
								if (folderinfo != null)
								{
									folders.Add(folderinfo);
								}
							}


							// If it is home view
							if (Locator.GetCurrentView() is HomeView)
							{
								// The list is replaced only if this view is still showing once the
								// dialog has closed. The scan type is applied on 64-bit systems,
								// as in ProcessArgs.
								addedFolderInfo.Clear();
								await TryAddFolderInfo(folders);

								if (Is64BitOperatingSystem && scanType != ScanFileType.None)
								{
									ScanFileType = scanType;
									Ellemex.Duplicate.Properties.Settings.Default.ScanFileType = (int)ScanFileType;
									UserConfigValidation.SafeSave();
								}
								StartScanAutomaticly();
							}
						}));
					});

					// The close goes through Dialog_Closing. While the scan runs, that handler
					// cancels the close but marks the scan cancelled, so the next stage callback
					// closes the dialog, and that close sets the event the worker waits on.
					if (dialog != null && dialog.IsVisible)
					{
						dialog.Close();
					}

					// Returns at once; the replacement happens later in the posted continuation.
					return;
				}
				else if (messageBoxResult == MessageBoxResult.No)
				{
					// No keeps the running scan and drops the handover. Any other result falls
					// through to the path below.
					return;
				}
			}

			{
				// Reached when no progress-dialog scan is running. Each path gets the timed
				// existence check, so unreachable ones are dropped before the wait below.
				List<FolderInfo> folders = new List<FolderInfo>();
				foreach (var folder in Folders)
				{
					var folderinfo = await GenerateFolderInfoByPath(folder);
					if (folderinfo != null)
					{
						folders.Add(folderinfo);
					}
				}

				// A scan started by the main button (btn_next_Click) sets no IsInProgressing but holds
				// the list until it ends (IsAllScanFinish false), and TryAddFolderInfo refuses folders
				// until then, so the list is replaced only once it has ended, and only if this view is
				// still the current one, as the handover asks.
				while (!IsAllScanFinish)
				{
					await Task.Delay(100);
				}
				if ((Locator.GetCurrentView() as IViewCommon).CurrentViewType != ViewType.HomeView)
				{
					return;
				}

				// If it is HomeView 
				addedFolderInfo.Clear();
				await TryAddFolderInfo(folders);

				if (Is64BitOperatingSystem && scanType != ScanFileType.None)
				{
					ScanFileType = scanType;
					Ellemex.Duplicate.Properties.Settings.Default.ScanFileType = (int)ScanFileType;
					UserConfigValidation.SafeSave();
				}
				StartScanAutomaticly();
			}
		}

		private async void FolderSelection_AddToCleanItemClick(List<FolderInfo> folderInfos)
		{
			// Adds through the shared checks, then makes the same LiveGuide call as the Add button
			// and drag and drop.
			await TryAddFolderInfo(folderInfos);

			App.LiveGuide.Select(1, 1, 0, 0, 1, 0, "", "");
		}

		private void GeneralOptionViewModel_ShowNetworkChanged(object sender, EventArgs e)
		{
			// Expects GeneralOptionCheckboxChangedEventArgs. The network-node option rebuilds the
			// whole tree with InitTree.
			var eArg = e as GeneralOptionCheckboxChangedEventArgs;
			var value = eArg.Value;
			folderSelection.IsEnableNetworkNode = value;
			folderSelection.InitTree();
		}

		private void GeneralOptionViewModel_ShowMapNetworkDriveChanged(object sender, EventArgs e)
		{
			var eArg = e as GeneralOptionCheckboxChangedEventArgs;
			var value = eArg.Value;
			// The mapped-drive option only refreshes the drive nodes, without rebuilding the tree.
			folderSelection.IsEnableNetworkDrive = value;
			folderSelection.ReflashDrive();
		}

		private string GetOneDriveFolder()
		{
			string oneDriveFolder = string.Empty;
			// Reads the UserFolder value from the SkyDrive key first, then from the OneDrive key.
			// The result is empty or null when neither key gives a path, and btn_next_Click checks
			// for both.
			Microsoft.Win32.RegistryKey oneDriveUserKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\SkyDrive", false);

			if (oneDriveUserKey != null)
			{
				oneDriveFolder = oneDriveUserKey.GetValue("UserFolder") as string;
			}

			if (string.IsNullOrEmpty(oneDriveFolder))
			{
				Microsoft.Win32.RegistryKey oneDrivePersonalKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\OneDrive", false);

				if (oneDrivePersonalKey != null)
				{
					oneDriveFolder = oneDrivePersonalKey.GetValue("UserFolder") as string;
				}
			}
			return oneDriveFolder;
		}

		public static bool HasOfflineFile(string path)
		{
			// Searches depth-first below the path and stops at the first file that has the Offline
			// attribute and a supported extension. A subfolder is searched only if no earlier
			// entry in the loop matched. Errors from enumerating an unreadable directory are not
			// caught here.
			var files = Directory.EnumerateFileSystemEntries(path);

			foreach (var file in files)
			{
				if (File.Exists(file))
				{
					FileInfo info = new FileInfo(file);
					if (info != null && (info.Attributes & FileAttributes.Offline) == FileAttributes.Offline && Helper.FileExtensions.IsSupported(info.Extension))
					{
						return true;
					}
				}
				else if (Directory.Exists(file) && HasOfflineFile(file))
				{
					return true;
				}
			}

			return false;
		}

		private async void btn_next_Click(object sender, RoutedEventArgs e)
		{
			// Main scan start, also invoked by StartScanAutomaticly. The gate is taken at once so
			// that a second click during the awaits below returns.
			if (!IsAllScanFinish)
			{
				return;
			}

			IsAllScanFinish = false;
			// Returns the unreachable folders and whether to go on. On false the user didn't
			// confirm, and the gate is released here as on every later early return.
			var item = await CheckFolderOKBeforeScan();

			if (!item.Item2)
			{
				IsAllScanFinish = true;
				return;
			}

			// Only added folders whose path starts with the OneDrive folder path, ignoring case,
			// are checked. The first one holding an offline supported file sets the flag, shows
			// the dialog and ends the loop.
			IsOnlyOfflineFiles = false;

			var oneDriveFolder = GetOneDriveFolder();
			if (!CommonProvider.IsNullOrEmpty(oneDriveFolder))
			{
				var paths = AddedFolder.Where(folder => { return folder.StartsWith(oneDriveFolder, StringComparison.OrdinalIgnoreCase); });

				if (!DuplicateHelper.IsNullOrEmpty(paths))
				{
					foreach (var path in paths)
					{
						if (HasOfflineFile(path))
						{
							IsOnlyOfflineFiles = true;
							var dialog = new OneDriveDialog(this);
							dialog.ShowDialog();
							break;
						}
					}
				}
			}

			if (AddedFolder.Count <= 0)
			{
				var info = new InfoDialog();
				info.textMessage.Text = Ellemex.Duplicate.Resources.Strings.IDS_NO_ADD_FOLDER;
				info.ShowDialog();
				IsAllScanFinish = true;
				return;
			}

			// With more than one folder, the license call decides: a result of 0 shows the upgrade
			// dialog instead of scanning.
			if (AddedFolder.Count > 1 && TorsaLia.EllemexLicenseWrap.License_GetLimitation(415, 597) == 0)
			{
				Window upadteWin = new UpgradeDialog(Ellemex.Duplicate.Resources.Strings.IDS_SINGLE_FOLDER_LIMITATION){ Owner = Application.Current.MainWindow };
				upadteWin.ShowDialog();
				IsAllScanFinish = true;
				return;
			}

			// The scan goes on only if at least one folder is reachable. Example: with three
			// folders all unreachable, 3 == 3 and the method stops quietly. With one unreachable,
			// the scan starts over the list as it is.
			if (item.Item1.Count == AddedFolder.Count)
			{
				IsAllScanFinish = true;
				return;
			}

			GAnalyticsHelper.TrackLevelOneEvent($"Start exact detection", $"General", $"Start exact detection");

			DuplicateHelper.CleanupThumbnialProvider();

			bool scanImage = (ScanFileType & ScanFileType.Image) != 0;
			bool scanAudio = (ScanFileType & ScanFileType.Audio) != 0;
			bool scanVideo = (ScanFileType & ScanFileType.Video) != 0;

			// Start is not awaited, and its results are read as soon as it returns. IsCanceled
			// tells a cancelled run apart.
			ESScannerManager.Instance.Start(AddedFolder.ToList(), IsOnlyOfflineFiles, scanImage, scanAudio, scanVideo);

			if (ESScannerManager.Instance.CanGoSimilar)
			{
				// When there are results, the first view follows a fixed order: exact images, then
				// audio, then video, each only if that type was scanned and has items. Otherwise
				// the similar results open. Example: an image and audio scan with 0 exact image
				// items and 4 audio items opens the audio results.
				if (ESScannerManager.Instance.Duplicate.Items.Count > 0 && !ESScannerManager.Instance.IsCanceled)
				{
					Counter.Instance.Reset("itemChangedCount");
					App.LiveGuide.Select(2, 1, 0, 0, 1, 0, "", "");

					var similarItem = ESScannerManager.Instance.Duplicate.Items.OfType<SimilarDupItem>();
					var exactCounter = similarItem.Count(i => i.SimilarMode == "Exact.Exact");
					var videoCounter = similarItem.Count(i => i.SimilarMode == "Exact.Video");
					var audioCounter = similarItem.Count(i => i.SimilarMode == "Exact.Audio");

					if (ESScannerManager.Instance.IsScanImage && exactCounter > 0)
					{
						Locator.setMainView(new SimilarView(ESScannerManager.Instance.Duplicate, "Exact.Exact"));
					}
					else if (ESScannerManager.Instance.IsScanAudio && audioCounter > 0)
					{
						Locator.setMainView(new SimilarView(ESScannerManager.Instance.Duplicate, "Exact.Audio"));
					}
					else if (ESScannerManager.Instance.IsScanVideo && videoCounter > 0)
					{
						Locator.setMainView(new SimilarView(ESScannerManager.Instance.Duplicate, "Exact.Video"));
					}
					else
					{
						Locator.setMainView(new SimilarView(ESScannerManager.Instance.Duplicate, "Similar"));
					}
				}
				else if (!ESScannerManager.Instance.IsCanceled )
				{
					// No items and not cancelled: the message mentions similar images only when
					// images were scanned.
					string msg = string.Empty;
					if (ESScannerManager.Instance.IsScanImage)
					{
						msg = Ellemex.Duplicate.Resources.Strings.IDS_NO_DUPLICATE_OR_SIMILAR_FOUND_1 + "\n" + Ellemex.Duplicate.Resources.Strings.IDS_NO_DUPLICATE_OR_SIMILAR_FOUND_2 + "\n" + Ellemex.Duplicate.Resources.Strings.IDS_NO_DUPLICATE_OR_SIMILAR_FOUND_3;
					}
					else
					{
						msg = Ellemex.Duplicate.Resources.Strings.IDS_NO_DUPLICATE_OR_SIMILAR_FOUND_1 + "\n" + Ellemex.Duplicate.Resources.Strings.IDS_NO_DUPLICATE_FILE_FOUND;
					}

					// Handed to the message box. It opens the options dialog, with LiveGuide calls
					// before and after.
					Action ok = () => 
					{
						App.LiveGuide.Select(1, 2, 0, 0, 2, 0, "", "");
						Window ops = new OptionDialog(1){ Owner = Application.Current.MainWindow };
						ops.ShowDialog();
						App.LiveGuide.Select(1, 0, 0, 0, 1, 0, "", "");
					};

					UXMessageBox.Show(null, msg, ok, Application.Current.MainWindow, MessageBoxButton.OK);

					IsAllScanFinish = true;
					return;
				}
			}
			
			// A cancelled run or a shown result view both end here, releasing the gate and
			// bringing the main window forward.
			IsAllScanFinish = true;
			Application.Current.MainWindow.Activate();
		}

		private async void btn_next_Click2  (object sender, RoutedEventArgs e)
		{
			// Alternative start that runs the ExactScaner pipeline behind a progress dialog. It
			// also refuses while the wait cursor is set.
			if (!IsAllScanFinish || Mouse.OverrideCursor == Cursors.Wait)
			{
				return;
			}

			IsAllScanFinish = false;

			// If neither toggle is checked, testCode keeps its previous value.
			if (this.exactButton.IsChecked == true)
			{
				testCode = 0;
			}
			else if (this.similarButton.IsChecked == true)
			{
				testCode = 1;
			}

            var item = await CheckFolderOKBeforeScan();

            if (!item.Item2)
            {
                IsAllScanFinish = true;
                return;
            }

            if (AddedFolder.Count <= 0)
            {
                var info = new InfoDialog();
                info.textMessage.Text = Ellemex.Duplicate.Resources.Strings.IDS_NO_ADD_FOLDER;
                info.ShowDialog();
                IsAllScanFinish = true;
                return;
            }

            if (item.Item1.Count == AddedFolder.Count)
            {
                IsAllScanFinish = true;
                return;
            }

            GAnalyticsHelper.TrackLevelOneEvent($"Start exact detection", $"General", $"Start exact detection");

            // The rest runs from the dialog's events: Loaded starts the pipeline, Closing cancels
            // it and Closed reports the result. IsInProgressing is set before the modal
            // ShowDialog, which blocks until the dialog closes.
            this.dialog = new ProgressDialog();
            this.dialog.Title = Ellemex.Duplicate.Resources.Strings.IDS_FINDING_DUPLICATE;
            this.dialog.leftText.Text = Ellemex.Duplicate.Resources.Strings.IDS_PROGRESS_DIALOG_COMPUTING;
            this.dialog.RightText.Text = Ellemex.Duplicate.Resources.Strings.IDS_PROGRESS_DIALOG_BASE_NUM;
            this.dialog.progressBar.Value = 0.0;

            this.dialog.Loaded += Dialog_Loaded;
            this.dialog.Closed += Dialog_Closed;
            this.dialog.Closing += Dialog_Closing;

            shadowWindow = new ShadowWindow2();

            this.IsInProgressing = true;
            shadowWindow.Show(Application.Current.MainWindow);
            this.dialog.ShowDialog();
        }

        private void Dialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // While the scan is unfinished, every close attempt is cancelled. The dialog is closed
            // later by a stage callback, after that callback sets IsAllScanFinish.
            if (!IsAllScanFinish)
            {
                e.Cancel = true;
            }

            // Only the first attempt asks for a stop. Stop is posted to the engine dispatcher so
            // it runs in order with the scanner work queued there, not on the UI thread.
            if (!isCancelScan)
            {
                isCancelScan = true;

                // prevent dialog closed before callback function has executed
                Locator.EngineDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate
                {
                    if (this.testCode == 0)
                    {
                        this.exactScaner.Stop();
                    }
                }));
            }
        }

        private void Dialog_Closed(object sender, System.EventArgs e)
        {
            // Handlers are detached from this dialog because each run creates a new one.
            this.dialog.Loaded -= Dialog_Loaded;
            this.dialog.Closed -= Dialog_Closed;
            this.dialog.Closing -= Dialog_Closing;

            // After a cancel, dup is null and neither branch runs, so nothing is shown.
            if (IsAllScanFinish)
            {
                GAnalyticsHelper.TrackPageView("Finish detection");

                // An empty result gives a no-duplicates message. Otherwise the result view opens
                // with the scanned paths attached.
                if (dup != null && dup.Items.Count <= 0)
                {
                    GAnalyticsHelper.TrackLevelOneEvent($"Finish exact detection", $"General", $"Finish exact detection");
                    GAnalyticsHelper.TrackLevelTwoEvent($"Finish exact detection without exact duplicates", $"Finish exact detection", $"Found 0 exact duplicates");

                    UXMessageBox.Show(Strings.IDS_NO_DUPLICATE_IMAGE_FOUND, App.ApplicationName, MessageBoxButton.OK, null, MessageBoxResult.No);
                }
                else if (dup != null)
                {
                    GAnalyticsHelper.TrackLevelOneEvent($"Finish exact detection", $"General", $"Finish exact detection");
                    GAnalyticsHelper.TrackLevelTwoEvent($"Finish exact detection with exact duplicates", $"Finish exact detection", $"View exact detection result");

                    Counter.Instance.Reset("itemChangedCount");
                    dup.AddScanPath = AddedFolder.ToList();
                    Locator.setMainView(new DuplicateView(dup));
                }
            }

            if (shadowWindow != null)
            {
                shadowWindow.Close();
                shadowWindow = null;
            }

            // IsInProgressing is cleared and the event set only after the result view has been
            // chosen, so a waiting handover sees a finished run.
            IsInProgressing = false;
            waitDialogClosed.Set();
            Application.Current.MainWindow.Activate();
        }

        private void Dialog_Loaded(object sender, System.EventArgs e)
        {
            // Run state is reset before any work is posted, so callbacks from this run start with
            // no result and no cancel.
            dialog.SwichtoProgressIndeterminate();
            dialog.SetLeftTextOfProgressBar(Strings.IDS_PROGRESS_DIALOG_PREPARING);
            dialog.SetRightTextOfProgressBar(string.Empty);
            GAnalyticsHelper.TrackPageView("Start exact detection");

            TimeWatchHelper.Instance.Start("preparing");

            this.dup = null;
            this.isCancelScan = false;
            IsAllScanFinish = false;

            // search the folders start from the engine thread
            Locator.EngineDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (this.testCode == 0)
                {
                    // Runs on the engine dispatcher. The old scanner is closed and disposed, and
                    // the new one gets three stage callbacks. Step1 starts the chain:
                    // OnFilesScanFinish, then hashing, then OnImagesScanFinish and
                    // OnDuplicateFolderScanFinish, then folder detection and OnFolderDetectFinish.
                    if (this.exactScaner != null)
                    {
                        this.exactScaner.Close();
                        this.exactScaner.Dispose();
                        this.exactScaner = null;
                    }
                    this.exactScaner = new ExactScaner();

                    this.exactScaner.SetProgressCallBack(this.ProgressCallBack);
                    this.exactScaner.Set_Step1_ScanImages_FinishCallBack(this.OnFilesScanFinish);
                    this.exactScaner.Set_Step2_1_Finding_ExactImages_FinishCallBack(this.OnImagesScanFinish);
                    this.exactScaner.Set_Step2_2_Finding_ExactFolders_FinishCallBack(this.OnDuplicateFolderScanFinish);
                    bool scanImage = (ScanFileType & ScanFileType.Image) != 0;
                    bool scanAudio = (ScanFileType & ScanFileType.Audio) != 0;
                    bool scanVideo = (ScanFileType & ScanFileType.Video) != 0;

                    this.exactScaner.SetScanFolders(this.AddedFolder.ToList(), isOnlyOfflineFiles : IsOnlyOfflineFiles, isRaw : App.IsSupportRaw, scanImage: scanImage, scanAudio: scanAudio, scanVideo: scanVideo);
                    // FolderDetectHelper gets the same folder list, which later folder detection
                    // works over.
                    FolderDetectHelper.SetWatchFolder(this.AddedFolder.ToList());

                    if (Properties.Settings.Default.IsIgnoreImages)
                    {
                        // unit: KB
                        int minSize = Properties.Settings.Default.IgnoreMinImageSize;
                        // The setting is in KB and the scanner takes bytes, so 50 KB becomes
                        // 51200. With the option off, the size is 0.
                        this.exactScaner.SetIgnoreSize(minSize * 1024);
                    }
                    else
                    {
                        this.exactScaner.SetIgnoreSize(0);
                    }

                    // Uses the same blacklist as the add checks, so folders with those names are
                    // skipped during the scan too.
                    string[] bL = this.blackList.Split(';');

                    List<string> blackList = new List<string>();
                    foreach (var item in bL)
                    {
                        blackList.Add(item);
                    }

                    this.exactScaner.SetBlackList(blackList);
                    this.exactScaner.Step1_ScanImages_Common();
                }
            }));
        }
               
        private void ProgressCallBack(int type, int duplicate, int count, int totalCount)
        {
            // Called from the scanner's thread, so every dialog update is posted to the UI
            // dispatcher. Type 0 shows duplicates found and counts, 1 thumbnail generation, 3 the
            // folder search with counts, and 4 the folder search with an indeterminate bar. Any
            // other type only moves the bar.
            Locator.UIDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate
            {
                switch (type)
                {
                    case 0:
                        dialog.leftText.Text = string.Format(Strings.IDS_FOUND_DUPLICATE_IMAGES, duplicate);
                        dialog.RightText.Text = string.Format(Strings.IDS_PROGRESSDIALOG_FOUND, count, totalCount);
                        break;
                    case 1:
                        dialog.leftText.Text = Strings.IDS_GENERATE_THUMBNAIL;
                        dialog.RightText.Text = string.Format(Strings.IDS_PROGRESSDIALOG_FOUND, count, totalCount);
                        break;
                    case 3:
                        dialog.leftText.Text = Strings.IDS_FIND_DUPLICATE_FOLDER;
                        dialog.RightText.Text = string.Format(Strings.IDS_PROGRESSDIALOG_FOUND, count, totalCount);
                        break;
                    case 4:
                        dialog.leftText.Text = Strings.IDS_FIND_DUPLICATE_FOLDER;
                        dialog.RightText.Text = string.Empty;
                        dialog.SwichtoProgressIndeterminate();
                        break;

                }
                // The bar gets count divided by totalCount as a fraction: 250 of 1000 gives 0.25.
                // A zero total is skipped because that division would give NaN or infinity.
                if (totalCount != 0)
                    dialog.progressBar.Value = (double)count / totalCount;
            }));
        }

        private void OnFilesScanFinish()
        {
            // End of step 1. Its elapsed time is reported first, even when the scan was cancelled.
            GAForExactDetection.TrackPreparingTime(TimeWatchHelper.Instance.Stop("preparing"));

            // Cancelled: the gate is released before Close, so Dialog_Closing lets the dialog
            // close.
            if (isCancelScan)
            {
                Locator.UIDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate
                {
                    IsAllScanFinish = true;
                    this.dialog.Close();
                }));
                return;
            }

            Locator.UIDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate
                 {
                     dialog.SwichtoProgressNormal();
                 }));

            TimeWatchHelper.Instance.Start("exactImageDetection");

            // Hashing is started on the engine dispatcher, keeping every scanner call on that
            // thread.
            Locator.EngineDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (this.testCode == 0)
                {
                    this.exactScaner.Step2_CalculateHashs_Exact();
                }
            }));
        }

        private void OnImagesScanFinish()
        {
            GAForExactDetection.TrackFindExactImageTime(TimeWatchHelper.Instance.Stop("exactImageDetection"));
            // Only timing and the cancel check happen here; the next stage starts from
            // OnDuplicateFolderScanFinish. The timer started at the end is stopped in
            // OnFolderDetectFinish.
            if (isCancelScan)
            {
                Locator.UIDispatcher.BeginInvoke((System.Windows.Threading.DispatcherPriority.Normal), new Action(delegate
                {
                    IsAllScanFinish = true;
                    this.dialog.Close();
                }));

                return;
            }

            TimeWatchHelper.Instance.Start("exactFolderDetection");
        }

        private void OnFolderDetectFinish()
        {
            // Last stage, called by FolderDetectHelper after DetectSuperFolder.
            GAForExactDetection.TrackFindExactFolderTime(TimeWatchHelper.Instance.Stop("exactFolderDetection"));
            if (isCancelScan)
            {
                Locator.UIDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate
                {
                    IsAllScanFinish = true;
                    this.dialog.Close();
                }));

                return;
            }

            // The result is built on the engine dispatcher from the super folders and the exact
            // files and flags stored earlier.
            Locator.EngineDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                if (!isCancelScan)
                {
                    this.dup = new Duplicate();
                    var folders = FolderDetectHelper.GetExactlySuperFolders();

                    this.dup.setResult(folders, exactFiles, exactFilesFlags);
                }

                // close this dialog from UI thread
                Locator.UIDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate
                {
                    IsAllScanFinish = true;
                    // The cancel flag is checked again on the UI thread. A cancel that came in
                    // while the result was being built drops it, so Dialog_Closed shows nothing.
                    if (isCancelScan)
                    {
                        this.dup = null;
                    }

                    this.dialog.Close(); 
                }));
            }));
        }

        private void OnDuplicateFolderScanFinish()
        {
            if (isCancelScan)
            {
                Locator.UIDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate
                {
                    IsAllScanFinish = true;
                    this.dialog.Close();
                }));

                return;
            }

            // Results are read on the engine dispatcher and the scanner is closed, then folder
            // detection takes over.
            Locator.EngineDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                if (this.testCode == 0)
                {
                    if (!isCancelScan)
                    {
                        this.exactFolders = this.exactScaner.GetExactFolder();
                        this.exactFiles = this.exactScaner.GetExactResult();
                        this.exactFilesFlags = this.exactScaner.GetExactFlags();
                        this.exactScaner.Close();

                        // Thumbnail caches are cleared only when something was found.
                        if (this.exactFolders.Count > 0 || this.exactFiles.Count > 0)
                        {
                            DuplicateHelper.CleanupThumbnialProvider();
                        }

                        Locator.UIDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate
                        {
                            dialog.leftText.Text = Strings.IDS_CHECK_FOLDER_STRUCTURE;
                            dialog.RightText.Text = "";
                            dialog.SwichtoProgressIndeterminate();
                        }));

                        // Results are handed to FolderDetectHelper before detection is posted to
                        // its own dispatcher, which calls OnFolderDetectFinish when done.
                        FolderDetectHelper.SetResult(this.exactFolders, exactFiles);

                        Locator.FolderDetectDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            FolderDetectHelper.DetectSuperFolder(OnFolderDetectFinish);
                        }));
                    }
                    else
                    {
                        // A cancel raised after this callback was queued ends the run here.
                        Locator.UIDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate
                        {
                            IsAllScanFinish = true;
                            this.dialog.Close();
                        }));
                    }
                }
            }));
        }

        private async void addButton_Click(object sender, RoutedEventArgs e)
        {
            // Adds the folders selected in the tree through the shared checks.
            var sel = this.folderSelection.SelectedFolders;

            await TryAddFolderInfo(sel);

            App.LiveGuide.Select(1, 1, 0, 0, 1, 0, "", "");
        }

        private void folderListBox_KeyDown(object sender, KeyEventArgs e)
        {
            
        }

        private void deleteButton_Click(object sender, RoutedEventArgs e)
        {
            // The delete button's Tag holds the entry's path. The first entry with exactly that
            // path is removed.
            var r = sender as Button;
            var p = r.Tag as string;
            var info = addedFolderInfo.Where(i => i.FullPath == p).FirstOrDefault();
            if (info != null)
            {
                if (addedFolderInfo.Contains(info))
                    addedFolderInfo.Remove(info);
            }          
        }

        private void folderListBox_DragOver(object sender, DragEventArgs e)
        {
            // Starts at None. Link is allowed only when the data holds dropped paths or a
            // FolderInfo list and CanDrop finds it non-empty. Handled stops further handling of
            // the event.
            e.Effects = DragDropEffects.None;
            var ff = e.Data.GetFormats();

            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                if (this.CanDrop(e) == 1)
                {
                    e.Effects = DragDropEffects.Link;
                }
                else
                {
                    e.Effects = DragDropEffects.None;
                }
            }
            else if (e.Data.GetDataPresent(typeof(List<FolderInfo>)))
            {
                if (this.CanDrop(e) == 1)
                {
                    e.Effects = DragDropEffects.Link;
                }
                else
                {
                    e.Effects = DragDropEffects.None;
                }
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }

            e.Handled = true;
        }

        private async void folderListBox_Drop(object sender, DragEventArgs e)
        {
            List<FolderInfo> folders = e.Data.GetData(typeof(List<FolderInfo>)) as List<FolderInfo>;
            string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
            // A FolderInfo list from the tree is preferred over dropped file paths.
            if (folders != null)
            {
                await TryAddFolderInfo(folders);
            }
            else if (files != null && files.Length > 0)
            {
                var folderinfos = new List<FolderInfo>();
                for (int i = 0; i < files.Count(); i++)
                {
                    // Each dropped path gets the timed directory check. A path it doesn't confirm
                    // gives null.
                    var folderinfo = await GenerateFolderInfoByPath(files[i]);
                    if (folderinfo != null )
                    {
                        folderinfos.Add(folderinfo);
                    }
                }

                // Dropped paths that didn't become a FolderInfo are listed by path. Only a No
                // result stops the add; otherwise the confirmed ones are added.
                if (folderinfos.Count != files.Count())
                {
                    var list = files.Except(folderinfos.Select(i => i.FullPath)).ToArray();
                    var paths = string.Join("\n", list);
                    if (UXMessageBox.Show(Strings.IDS_FOLLOWING_FOLDERS_CANNOT_ACCESSED + "\n" + paths, App.ApplicationName, MessageBoxButton.OK, null, MessageBoxResult.No) == MessageBoxResult.No)
                    {
                        return;
                    }
                }

                await TryAddFolderInfo(folderinfos);
            }
            App.LiveGuide.Select(1, 1, 0, 0, 1, 0, "", "");
            e.Handled = true;
        }

        private async Task<FolderInfo> GenerateFolderInfoByPath(string path)
        {
            // Returns null when the helper doesn't confirm the directory within the 0.5 timeout
            // passed to it.
            if (!(await FolderHelper.Instance.CheckDirectoryExistWithTimeOutAsync(path, 0.5)).Value)
            {
                return null;
            }

            ImageSource icon = CommonProvider.GetIconFromPath(path);

           var folderLabel = FolderHelper.Instance.GetFolderLabel(path);

           // Example: an empty label for D:\Photos makes the display name D:\Photos.
           if (string.IsNullOrEmpty(folderLabel)){
               folderLabel = path;
           }

           return new FolderInfo { FullPath = path, DisplayName = folderLabel, Icon = icon };
        }

        private Tuple<bool, string> IsPathSubOfBlackList(FolderInfo folder, List<string> blackList)
        {
            // The computer node is never blacklisted.
            if (folder.FileExplorerData != null && folder.FileExplorerData.IsComputer)
            {
                return new Tuple<bool, string>(false, string.Empty);
            }

            // Walks from the folder up to, but not including, the drive root, comparing each
            // directory name with the list using case-sensitive equality. Example:
            // C:\Users\x\AppData\Local\Pics returns (true, "AppData").
            DirectoryInfo directory = new DirectoryInfo(folder.FullPath);
            var ret = false;
            while (directory.Parent != null)
            {
                if (blackList.Contains(directory.Name))
                {
                    ret = true;
                    return new Tuple<bool, string>(ret, directory.Name);
                }
                directory = directory.Parent;
            }
            return new Tuple<bool, string>(ret, string.Empty);
        }

        /// <summary>
        /// Checks whether folder2 is a subfolder of folder1. Returns 1 if it is, 0 if both are the same folder, otherwise -1.
        /// </summary>
        /// <param name="folder1"></param>
        /// <param name="folder2"></param>
        /// <returns></returns>
        private int IsPathSubOf(FolderInfo folder1, FolderInfo folder2)
        {

            // The computer node counts as the parent of every folder, and two computer nodes count
            // as the same folder.
            if (folder1.FileExplorerData != null && folder1.FileExplorerData.IsComputer && folder2.FileExplorerData != null && folder2.FileExplorerData.IsComputer)
            {
                return 0;
            }

            if (folder1.FileExplorerData != null && folder1.FileExplorerData.IsComputer)
            {
                return 1;
            }

            if (folder2.FileExplorerData != null && folder2.FileExplorerData.IsComputer)
            {
                return -1;
            }

            DirectoryInfo directory;
            DirectoryInfo subDirectory;

            try
            {
                // A backslash is appended so each FullName ends in one and can be compared with a
                // parent's name after a backslash is added there too. Invalid path characters
                // raise ArgumentException, which is traced and gives -1.
                directory = new DirectoryInfo(folder1.FullPath.EndsWith(@"\") ? folder1.FullPath : folder1.FullPath + @"\");
                subDirectory = new DirectoryInfo(folder2.FullPath.EndsWith(@"\") ? folder2.FullPath : folder2.FullPath + @"\");
            }
            catch (ArgumentException e)
            {
                MHStackTrace.Instance.Trace(e);
                return -1;
            }

            int ret = -1;

            if (subDirectory != null && directory != null)
            {
                if (subDirectory.FullName == directory.FullName)
                {
                    ret = 0;
                    return ret;
                }
                // Example: D:\A against D:\A\B\C walks up to D:\A\B, then D:\A, which matches, so
                // the result is 1. The comparison is exact and case-sensitive.
                while (subDirectory.Parent != null)
                {
                    if ((subDirectory.Parent.FullName.EndsWith(@"\") ? subDirectory.Parent.FullName : subDirectory.Parent.FullName + @"\") == directory.FullName)
                    {
                        ret = 1;
                        return ret;
                    }
                    subDirectory = subDirectory.Parent;
                }
            }
            return ret;
        }

        private void AddFolderInfo(List<FolderInfo> folderInfos)
        {
            // Per-folder add with its own dialogs. It returns at the first blacklisted or
            // already-covered folder, so the remaining folders in the batch are not added.
            foreach (FolderInfo folder in folderInfos)
            {

                if (!Directory.Exists(folder.FullPath) && (folder.FileExplorerData == null || !folder.FileExplorerData.IsComputer)) continue;

                var bL = this.blackList.Split(';');

                List<string> blackList = new List<string>();
                foreach (var item in bL)
                {
                    blackList.Add(item);
                }

                if (this.IsPathSubOfBlackList(folder, blackList).Item1)
                {
                    string message = Strings.IDS_FOLDER_ADD_WARNING_4;
                    UXMessageBox.Show((Controls.NeverShowAgain)null, message, MessageBoxButton.OK);
                    return;
                }

                foreach (FolderInfo added in addedFolderInfo)
                {
                    if (IsPathSubOf(added, folder) == 1 || added.FullPath == folder.FullPath)
                    {
                        if (Properties.Settings.Default.IsShowAddSubFolderDialogWarning)
                        {
                            var neverShowAgain = new Controls.NeverShowAgain(
                                () => { return !(Properties.Settings.Default.IsShowAddSubFolderDialogWarning); },
                                (value) =>
                                {
                                    Properties.Settings.Default.IsShowAddSubFolderDialogWarning = !value;
                                });
                            string message = String.Format(Strings.IDS_FOLDER_ADD_WARNING_3, folder.DisplayName, added.DisplayName);
                            UXMessageBox.Show(neverShowAgain, message, MessageBoxButton.OK);
                        }
                        return;
                    }
                }

                // Existing entries inside the new folder are removed in its favour, after
                // confirmation when the warning is on. Cancel, or a box closed without an answer,
                // leaves the list unchanged.
                List<FolderInfo> removeInfos = new List<FolderInfo>();
                foreach (FolderInfo added in addedFolderInfo.ToList())
                {
                    if (IsPathSubOf(folder, added) == 1)
                    {
                        removeInfos.Add(added);
                    }
                }
                if (removeInfos.Count > 0)
                {
                    MessageBoxResult ubitMessageResult = MessageBoxResult.None;
                    if (Properties.Settings.Default.IsShowRemoveSubFolderDialogWarning)
                    {
                        var neverShowAgain = new Controls.NeverShowAgain(
                                () => { return !(Properties.Settings.Default.IsShowRemoveSubFolderDialogWarning); },
                                (value) =>
                                {
                                    Properties.Settings.Default.IsShowRemoveSubFolderDialogWarning = !value;
                                });

                        if (removeInfos.Count == 1)
                        {
                            string message = string.Format(Strings.IDS_FOLDER_ADD_WARNING_2, removeInfos.FirstOrDefault().DisplayName, folder.DisplayName);
                            ubitMessageResult = UXMessageBox.Show(neverShowAgain, message, MessageBoxButton.OKCancel);
                        }
                        else if (removeInfos.Count > 1)
                        {
                            ubitMessageResult = UXMessageBox.Show(neverShowAgain, Strings.IDS_FOLDER_ADD_WARNING_1, MessageBoxButton.OKCancel);
                        }

                        if (ubitMessageResult == MessageBoxResult.Cancel || ubitMessageResult == MessageBoxResult.None)
                        {
                            return;
                        }
                    }
                }

                foreach (FolderInfo remove in removeInfos)
                {
                    addedFolderInfo.Remove(remove);
                }

                addedFolderInfo.Add(folder);
            }
        }

        /// <summary>
        /// Checks whether dir2 is a subfolder of dir1. Returns 1 if it is, 0 if both are the same folder, otherwise -1.
        /// </summary>
        /// <param name="dir1"></param>
        /// <param name="dir2"></param>
        /// <returns></returns>
        private int IsPathSubOf(string dir1, string dir2)
        {
            // String form with no trailing separator added, so equality and the parent walk use
            // DirectoryInfo's FullName as it comes.
            DirectoryInfo directory = new DirectoryInfo(dir1);
            DirectoryInfo subDirectory = new DirectoryInfo(dir2);
            if (directory == null || subDirectory == null)
            {
                return -1;
            }

            if (directory.FullName == subDirectory.FullName)
            {
                return 0;
            }
            int ret = -1;

            while (subDirectory.Parent != null)
            {
                if (subDirectory.Parent.FullName == directory.FullName)
                {
                    ret = 1;
                    return ret;
                }
                subDirectory = subDirectory.Parent;
            }
            return ret;
        }

        private async Task TryAddFolderInfo(List<FolderInfo> folderInfos)
        {
            // Central add path for every source. It is refused while a scan runs.
            if (!IsAllScanFinish)
            {
                return;
            }

            List<Tuple<FolderInfo, FolderInfo>> IsSubFodlerInList = new List<Tuple<FolderInfo, FolderInfo>>();
            List<Tuple<FolderInfo, FolderInfo>> IsParentFodlerInList = new List<Tuple<FolderInfo, FolderInfo>>();
            List<Tuple<FolderInfo, FolderInfo>> IsSameFodlerInList = new List<Tuple<FolderInfo, FolderInfo>>();
            List<FolderInfo> IsBlackFodlerInList = new List<FolderInfo>();
            List<FolderInfo> HiddenOrSystemList = new List<FolderInfo>();
            List<FolderInfo> FolderNotExistList = new List<FolderInfo>();
            List<FolderInfo> removeList = new List<FolderInfo>();

            foreach (FolderInfo folder in folderInfos)
            {
                // Unreachable folders are collected for one message. The computer node never
                // counts as unreachable.
                if (!(await FolderHelper.Instance.CheckDirectoryExistWithTimeOutAsync(folder.FullPath, 0.5)).Value)
                {
                    if (folder.FileExplorerData == null || !folder.FileExplorerData.IsComputer)
                    {
                        FolderNotExistList.Add(folder);
                    }
                }
            }

            folderInfos = folderInfos.Except(FolderNotExistList).ToList();

            // Within the batch, a folder is dropped if another batch folder contains it. A folder
            // compared with itself gives 0, not 1, so it is kept. Example: {D:\A, D:\A\B} keeps
            // only D:\A.
            foreach (var a in folderInfos)
            {
                foreach (var b in folderInfos)
                {
                    if (IsPathSubOf(b, a) == 1)
                    {
                        removeList.Add(a);
                        break;
                    }
                }
            }

            folderInfos = folderInfos.Except(removeList).ToList();

            // Each remaining folder is sorted into blacklisted, hidden or system, or related to
            // the existing list; unrelated folders fall through to the final add.
            foreach (FolderInfo folder in folderInfos)
            {
                if (Directory.Exists(folder.FullPath) || (folder.FileExplorerData != null && folder.FileExplorerData.IsComputer))
                {
                    var bL = this.blackList.Split(';');

                    List<string> blackList = new List<string>();
                    foreach (var item in bL)
                    {
                        blackList.Add(item);
                    }

                    if (this.IsPathSubOfBlackList(folder, blackList).Item1)
                    {
                        IsBlackFodlerInList.Add(folder);
                        continue;
                    }

                    // Paths of three characters or fewer, such as D:\, skip the attribute check,
                    // so drive roots can be added.
                    if (folder.FullPath.Length > 3)
                    {
                        DirectoryInfo info = null;

                        try
                        {
                            info = new DirectoryInfo(folder.FullPath);
                        }
                        catch (ArgumentException e)
                        {
                            MHStackTrace.Instance.Trace(e);
                        }

                        if (info != null)
                        {
                            if ((info.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
                            {
                                HiddenOrSystemList.Add(folder);
                                continue;
                            }
                            else if ((info.Attributes & FileAttributes.System) == FileAttributes.System)
                            {
                                HiddenOrSystemList.Add(folder);
                                continue;
                            }
                        }
                    }

                    // IsParentFodlerInList records new folders that an existing entry already
                    // contains; IsSameFodlerInList records paths already listed.
                    foreach (FolderInfo added in addedFolderInfo)
                    {
                        int ret = IsPathSubOf(added, folder);
                        if (ret == 1)
                        {
                            IsParentFodlerInList.Add(new Tuple<FolderInfo, FolderInfo>(folder, added));
                        }
                        else if (ret == 0)
                        {
                            IsSameFodlerInList.Add(new Tuple<FolderInfo, FolderInfo>(folder, added));
                        }
                    }

                    // IsSubFodlerInList records new folders that contain existing entries. Adding
                    // one of them replaces those entries.
                    foreach (FolderInfo added in addedFolderInfo.ToList())
                    {
                        if (IsPathSubOf(folder, added) == 1)
                        {
                            IsSubFodlerInList.Add(new Tuple<FolderInfo, FolderInfo>(folder, added));
                        }
                    }
                }
                else if (!Directory.Exists(folder.FullPath))
                {
                    FolderNotExistList.Add(folder);
                    continue;
                }
            }

            // Messages follow a fixed order: unreachable, hidden or system, blacklisted, same,
            // replacing, contained.
            if (FolderNotExistList.Any())
            {
                var paths = string.Join("\n", FolderNotExistList.Select(f => f.DisplayName).ToArray());                

                var message = Strings.IDS_FOLLOWING_FOLDERS_CANNOT_ACCESSED;

                UXMessageBox.Show(null, Application.Current.MainWindow, message + "\n" + paths, MessageBoxButton.OK);
            }

            if (HiddenOrSystemList.Any())
            {
                var message = Strings.IDS_HIDDENFOLDERS_NOT_ALLOWED;

                UXMessageBox.Show(null, Application.Current.MainWindow, message, MessageBoxButton.OK);
            }

            if (IsBlackFodlerInList.Any())
            {
                var message = Strings.IDS_FOLDER_ADD_WARNING_4;

                UXMessageBox.Show(null, Application.Current.MainWindow, message, MessageBoxButton.OK);
            }

            // The answer to this box is not used; these folders are never added again.
            if (IsSameFodlerInList.Any() && Properties.Settings.Default.IsShowAddSameFolderDialogWarning)
            {
                var neverShowAgain = new Controls.NeverShowAgain(
                    () => { return !(Properties.Settings.Default.IsShowAddSameFolderDialogWarning); },
                    (value) =>
                    {
                        Properties.Settings.Default.IsShowAddSameFolderDialogWarning = !value;
                    });

                if (IsSameFodlerInList.Count == 1)
                {
                    var message = string.Format(Strings.IDS_FOLDER_ISINYOUR_LIST, IsSameFodlerInList.FirstOrDefault().Item1.DisplayName);

                    UXMessageBox.Show(neverShowAgain, Application.Current.MainWindow, message, MessageBoxButton.OKCancel);
                }
                else if (IsSameFodlerInList.Count > 1)
                {
                    var message = Strings.IDS_FOLDER_ADD_WARNING_5;

                    UXMessageBox.Show(neverShowAgain, Application.Current.MainWindow, message, MessageBoxButton.OKCancel);
                }
            }

            // While the warning is on, folders that contain existing entries are added only after
            // OK or Yes. With the warning off, they are added without asking.
            if (IsSubFodlerInList.Any() && Properties.Settings.Default.IsShowRemoveSubFolderDialogWarning)
            {
                var neverShowAgain = new Controls.NeverShowAgain(
                     () => { return !(Properties.Settings.Default.IsShowRemoveSubFolderDialogWarning); },
                     (value) =>
                     {
                         Properties.Settings.Default.IsShowRemoveSubFolderDialogWarning = !value;
                     });

                MessageBoxResult result = MessageBoxResult.None;

                if (IsSubFodlerInList.Count == 1)
                {
                    var message = string.Format(Strings.IDS_FOLDER_ADD_WARNING_2, IsSubFodlerInList.FirstOrDefault().Item2.DisplayName, IsSubFodlerInList.FirstOrDefault().Item1.DisplayName);

                    result = UXMessageBox.Show(neverShowAgain, Application.Current.MainWindow, message, MessageBoxButton.OKCancel);
                }
                else if (IsSubFodlerInList.Count > 1)
                {
                    result = UXMessageBox.Show(neverShowAgain, Application.Current.MainWindow, Strings.IDS_FOLDER_ADD_WARNING_1, MessageBoxButton.OKCancel);
                }

                if (result == MessageBoxResult.OK || result == MessageBoxResult.Yes)
                {
                    foreach (var item in IsSubFodlerInList)
                    {
                        AddFolderInfo(item.Item1);
                    }
                }
            }
            else
            {
                foreach (var item in IsSubFodlerInList)
                {
                    AddFolderInfo(item.Item1);
                }
            }

            // Folders inside existing entries only get a notice and are never added.
            if (IsParentFodlerInList.Any() && Properties.Settings.Default.IsShowAddSubFolderDialogWarning)
            {
                var neverShowAgain = new Controls.NeverShowAgain(
                     () => { return !(Properties.Settings.Default.IsShowAddSubFolderDialogWarning); },
                     (value) =>
                     {
                         Properties.Settings.Default.IsShowAddSubFolderDialogWarning = !value;
                     });

                if (IsParentFodlerInList.Count == 1)
                {
                    var message = string.Format(Strings.IDS_FOLDER_ADD_WARNING_3, IsParentFodlerInList.FirstOrDefault().Item1.DisplayName, IsParentFodlerInList.FirstOrDefault().Item2.DisplayName);

                    UXMessageBox.Show(neverShowAgain, Application.Current.MainWindow, message, MessageBoxButton.OKCancel);
                }
                else if (IsParentFodlerInList.Count > 1)
                {
                    UXMessageBox.Show(neverShowAgain, Application.Current.MainWindow, Strings.IDS_FOLDER_ADD_WARNING_5, MessageBoxButton.OKCancel);
                }
            }

            // Folders in none of the groups are added through AddFolderInfo, which keeps the list
            // free of nesting.
            foreach (var item in folderInfos.Except(IsSubFodlerInList.Select(i => i.Item1)).Except(IsParentFodlerInList.Select(i => i.Item1)).Except(IsSameFodlerInList.Select(i => i.Item1)).Except(IsBlackFodlerInList).Except(HiddenOrSystemList))
            {
                AddFolderInfo(item);
            }
        }

        private void AddFolderInfo(FolderInfo folderInfo)
        {
            // Keeps the no-nesting rule. It returns if an entry already contains or equals the
            // folder; otherwise it removes entries inside the folder, then adds it. Example: with
            // D:\A\B and D:\A\C listed, adding D:\A removes both and leaves D:\A.
            if (Directory.Exists(folderInfo.FullPath) || (folderInfo.FileExplorerData != null && folderInfo.FileExplorerData.IsComputer))
            {
                foreach (FolderInfo added in addedFolderInfo)
                {
                    if (IsPathSubOf(added, folderInfo) == 1 || added.FullPath == folderInfo.FullPath)
                    {
                        return;
                    }
                }

                List<FolderInfo> RemoveList = new List<FolderInfo>();

                foreach (FolderInfo added in addedFolderInfo.ToList())
                {
                    if (IsPathSubOf(folderInfo, added) == 1)
                    {
                        RemoveList.Add(added);
                    }
                }

                foreach (FolderInfo remove in RemoveList)
                {
                    addedFolderInfo.Remove(remove);
                }

                addedFolderInfo.Add(folderInfo);
            }
        }

        /// <summary>
        /// Drops entries whose directory no longer exists.
        /// </summary>
        private void UpdateAddedFolderInfo()
        {
            var removelist = new List<FolderInfo>();
            foreach (var item in addedFolderInfo)
            {
                if (!Directory.Exists(item.FullPath))
                {
                    removelist.Add(item);
                }
            }
            foreach (var item in removelist)
            {
                addedFolderInfo.Remove(item);
            }
        }

        /// <summary>
        /// Public entry that merges the paths into the current list without clearing it.
        /// </summary>
        public async Task AddFolderByPath(List<string> folders)
        {
            List<FolderInfo> folderInfos = new List<FolderInfo>();
            foreach (var folder in folders)
            {
                var folderinfo = await GenerateFolderInfoByPath(folder);
                if (folderinfo != null)
                {
                    folderInfos.Add(folderinfo);
                }
            }

            await TryAddFolderInfo(folderInfos);
        }

        public void CleanAddedFolder()
        {
            addedFolderInfo.Clear();
        }

        public void StartScanAutomaticly()
        {
            // btn_next_Click is posted rather than called directly, so it runs after the current
            // work on the UI thread. It gets null event args, which it doesn't read.
            if (addedFolderInfo.Count > 0)
            {
                Locator.UIDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
                {
                    btn_next_Click(this, null);
                }));
            }
        }

        private async Task<Tuple<List<string>, bool>> CheckFolderOKBeforeScan()
        {
            List<FolderInfo> lostFolder = new List<FolderInfo>();
            // Checks a copy of the list with the timed existence test. The computer node is never
            // counted as lost.
            foreach (var folder in addedFolderInfo.ToList())
            {
                if (!(await FolderHelper.Instance.CheckDirectoryExistWithTimeOutAsync(folder.FullPath, 0.5)).Value)
                {
                    if (folder.FileExplorerData == null || !folder.FileExplorerData.IsComputer)
                    {
                        lostFolder.Add(folder);
                    }
                }
            }

            MessageBoxResult result = MessageBoxResult.OK;

            if (lostFolder.Any())
            {
                var paths = string.Join("\n", lostFolder.Select(i => i.FullPath).ToArray());

                result = UXMessageBox.Show(Strings.IDS_FOLLOWING_FOLDERS_CANNOT_ACCESSED + "\n" + paths, App.ApplicationName, MessageBoxButton.OK, null, MessageBoxResult.No);              
            }

            // The go-ahead is true when nothing is lost, or when the user answers OK to the
            // message. The None test adds nothing beyond the OK test.
            return new Tuple<List<string>, bool>(lostFolder.Select(i => i.FullPath).ToList(), result != MessageBoxResult.None && result == MessageBoxResult.OK);
        }

        /// <summary>
        /// Returns 1 for a non-empty FolderInfo list or a non-empty file drop, otherwise 0.
        /// </summary>
        public int CanDrop(DragEventArgs e)
        {
            List<FolderInfo> nodeInfos = e.Data.GetData(typeof(List<FolderInfo>)) as List<FolderInfo>;
            string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];

            if (nodeInfos != null && nodeInfos.Count > 0)
            {
                return 1;
            }
            else if (files != null && files.Length > 0)
            {
                return 1;
            }
            return 0;
        }

        private void ScanTypeCheckbox_Click(object sender, RoutedEventArgs e)
        {
            var checkBox = sender as CheckBox;

            if (checkBox != null)
            {
                if (checkBox == imageCheckbox)
                {
                    if (imageCheckbox.IsChecked.HasValue && imageCheckbox.IsChecked.Value)
                    {
                        // Each checkbox sets or clears only its own bit. Example: Image|Audio with
                        // audio unchecked becomes Image.
                        ScanFileType &= ~ScanFileType.Image;
                        ScanFileType |= ScanFileType.Image;
                    }
                    else
                    {
                        ScanFileType &= ~ScanFileType.Image;
                    }
                }
                else if (checkBox == audioCheckbox)
                {
                    if (audioCheckbox.IsChecked.HasValue && audioCheckbox.IsChecked.Value)
                    {
                        ScanFileType &= ~ScanFileType.Audio;
                        ScanFileType |= ScanFileType.Audio;
                    }
                    else
                    {
                        ScanFileType &= ~ScanFileType.Audio;
                    }
                }
                else if (checkBox == videoCheckbox)
                {
                    if (videoCheckbox.IsChecked.HasValue && videoCheckbox.IsChecked.Value)
                    {
                        ScanFileType &= ~ScanFileType.Video;
                        ScanFileType |= ScanFileType.Video;
                    }
                    else
                    {
                        ScanFileType &= ~ScanFileType.Video;
                    }
                }

                // The mask is saved after every click, including when all bits are cleared.
                Ellemex.Duplicate.Properties.Settings.Default.ScanFileType = (int)ScanFileType;
                UserConfigValidation.SafeSave();
            }
        }
    }
}
