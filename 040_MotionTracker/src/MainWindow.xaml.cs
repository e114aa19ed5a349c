/*
 * Hosts the application's single main window and drives its startup, page switching, keyboard
 * shortcuts and native window messages. Before the window is shown it restores the saved bounds;
 * after the first render it closes the splash, checks for updates and queues InitializeOnStartup,
 * which creates the pages, offers to recover an auto-saved project after an abnormal exit and
 * starts auto-save. Pages are cached in a dictionary and swapped into MainContent by the static
 * SwitchPage, which works on Application.Current.MainWindow. Other processes can ask the window to
 * open a video or project through WM_COPYDATA; a request that arrives during tracking is stored in
 * EditingSolution.InitPath or MTVideoPath, and TrackingStopped completes it later.
 * WM_GETMINMAXINFO is rewritten so a maximized window fits the work area and leaves room for an
 * auto-hide taskbar.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics ;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using System.Management;

using NEEPro;
using Screen = System.Windows.Forms.Screen;
using SelleVan.AssetsManager;
using SelleVan.Common;
using SelleVan.Editing;
using SelleVan.Editing.Interface;
using SelleVan.Movie.Interface;
using MotionTracker.MTResources;
using MotionTracker.EditingUI;
using MotionTracker.EditingView;
using TorsaLia;
#endregion


namespace MotionTracker
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window
	{
		#region Members

		/// <summary>
		/// Set in OnSourceInitialized from this window's presentation source and hooked to
		/// WindowProc; it stays null until then.
		/// </summary>
		private HwndSource   messageSource;    

		/// <summary>
		/// Set by WindowProc when the user agrees to replace the video while tracking runs;
		/// TrackingStopped reads it, clears it and then opens the deferred project or video.
		/// </summary>
		private bool _isHandingOverStartup = false;

		// Auto saved project
		private ProjectAutoSaver _projectAutoSaver = new ProjectAutoSaver();

		// Is opening auto saved project at startup
		private bool _isOpeningAutoSaveProject = false;

		/// <summary>
		/// SwitchPage sets this to true each time it changes page; within this class only the
		/// constructor sets it back to false.
		/// </summary>
		public bool _isSwitchingPage;

		// Message id of the request to open a video or project
		private const int MMID_OPENVIDEO = 1047;
		#endregion
		#region Constructor
		/// <summary>
		/// RestoreWindowPlacement runs before the window is shown, because WindowStartupLocation
		/// and the Left/Top/Width/Height it sets only affect where the window first appears.
		/// </summary>
		public MainWindow()
		{
			InitializeComponent();
			
			RestoreWindowPlacement();

			this.KeyDown += new KeyEventHandler(Tracker_ShortCutKey);
			this.Loaded += MainWindow_Loaded;
			Unloaded += MainWindow_Unloaded;
			ContentRendered += MainWindow_ContentRendered;

			_isSwitchingPage = false;
            // When the editing engine reports it has loaded, HandleEditingLoadEvent tries to open
            // the project given at launch.
            EditingSolution.GetEvent<EditingLoadedEvent>().Subscribe(HandleEditingLoadEvent);
        }

		private void MainWindow_Unloaded(object sender, RoutedEventArgs e)
		{
			// Stops the auto-saver that InitializeOnStartup may have started, so it does not keep
			// running after the window is unloaded.
			_projectAutoSaver.Stop();
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
		{
			NVTrace.TraceOutput("Main Window is loaded.");
			// startupPage keeps its initial None in this class, so the start page is shown on
			// load. Loaded comes before ContentRendered, so this usually runs before CreatePages,
			// and SwitchPage builds the page on demand; CreatePages later skips it because it
			// already exists.
			if (startupPage == PageId.None)
			{
				SwitchPage(PageId.StartPage);
			}
		}
		#endregion
		#region Interface of MainWindow
		/// <summary>
		/// Becomes true only at the very end of InitializeOnStartup, after pages, project restore,
		/// auto-save and the hardware report have all been started.
		/// </summary>
		public bool IsStartupInitializationCompleted
		{
			get{return _isStartupInitializationCompleted;}
		}
		/// <summary>
		/// Runs the WMI and native queries on a thread-pool thread so they do not block the UI.
		/// GetSystemInfo catches its own exceptions, so nothing is raised from this async void
		/// method.
		/// </summary>
		private async void SendSystemInfo()
		{
			await Task.Run(() =>
			{
				GetSystemInfo();
			});
		}

		/// <summary>
		/// Compares the current hardware facts with those stored in the editing configuration. It
		/// saves the configuration and sends the analytics events only when the CPU, GPU or memory
		/// value has changed.
		/// </summary>
		private void GetSystemInfo()
		{
			// Memory is the total physical size in bytes divided by 1024 three times and rounded
			// up to whole GB; for example 17,079,205,888 bytes gives 15.9, which is stored as
			// "16".
			try
			{
				//memory
				string sMemory = Math.Ceiling(NativeMethods.GetAvailableMemorySize().TotalPhysical * 1.0 / 1024 / 1024 / 1024).ToString();

				//cpu
				string sCPU = NativeMethods.GetCPUName();

				//disk
				string sDisk = NativeMethods.GetSysDiskSpace().ToString();

				//OS
				string sOSName = GetOSName();

				//GPU  
				string sGPU = "";
				// Every video controller adds its name followed by ';', so two adapters give
				// "NameA;NameB;", and an adapter with no Name adds only ";". The using block
				// disposes the searcher.
				using (ManagementObjectSearcher comSearch = new ManagementObjectSearcher("SELECT * FROM Win32_VideoController"))
				{
					foreach (ManagementObject searchResult in comSearch.Get())
					{
						sGPU += searchResult["Name"]?.ToString();
						sGPU += ";";
					}
				}

				bool needToSave = false;
				// The OS name is written whenever it is known, but it does not set needToSave, so
				// a change in it alone is persisted only when one of the other values also
				// changed.
				if (!string.IsNullOrEmpty(sOSName))
				{
					EditingSolution.Configuration.Editing.OSName = sOSName;
				}
				if (EditingSolution.Configuration.Editing.CPUInfo != sCPU)
				{
					EditingSolution.Configuration.Editing.CPUInfo = sCPU;
					needToSave = true;
				}
				if (EditingSolution.Configuration.Editing.GPUInfo != sGPU)
				{
					EditingSolution.Configuration.Editing.GPUInfo = sGPU;
					needToSave = true;
				}
				if (EditingSolution.Configuration.Editing.MemoryInfo != sMemory)
				{
					EditingSolution.Configuration.Editing.MemoryInfo = sMemory;
					needToSave = true;
				}
				// Once the stored values match the machine, later startups neither save nor report
				// anything.
				if (needToSave)
				{
					EditingSolution.Configuration.Save();
					GAnalyticsHelper.Instance.TrackParameter("cpu", sCPU);
					GAnalyticsHelper.Instance.TrackParameter("gpu", sGPU);
					GAnalyticsHelper.Instance.TrackParameter("memory_size", sMemory + "GB");
					GAnalyticsHelper.Instance.TrackEvent("Level 1", "hardware_information");
				}
			}
			catch (Exception ex)
			{
				NVTrace.ExceptionOutput(ex);
			}
		}

		/// <summary>
		/// Returns the Caption of the first Win32_OperatingSystem instance, or an empty string when
		/// the query yields none. A Caption that is not a string comes back as null, which the
		/// caller treats like empty.
		/// </summary>
		private static string GetOSName()
		{
			ManagementObjectSearcher mos = new ManagementObjectSearcher(@"root\CIMV2", "SELECT Caption FROM Win32_OperatingSystem");
			foreach (ManagementObject mo in mos.Get())
			{
				return mo["Caption"] as string;
			}
			return "";
		}

		#region Page Management

		/// <summary>
		/// Cache of page instances keyed by page id. CreatePage adds each id at most once, and
		/// SwitchPage reuses the same instance every time that page is shown.
		/// </summary>
		Dictionary<PageId, UIElement> pages=new Dictionary<PageId,UIElement>();
		/// <summary>
		/// Holds the last page that was not None. SwitchPage sends it as the "from" page in
		/// NotifySwitchPageEvent.
		/// </summary>
		private PageId lastPage=PageId.None;
		private PageId currentPage = PageId.None;
		private PageId startupPage = PageId.None;

		/// <summary>
		/// Before each tracking page is built, the global TrackingMethod is set to that page's
		/// method. It is then reset to the configured method, so whatever it held before the call,
		/// the result is the configured value; that last assignment must stay after every
		/// CreatePage call.
		/// </summary>
		private void CreatePages()
		{
			CreatePage(PageId.StartPage);
			EditingSolution.TrackingMethod = TrackingMethod.Segment;
			CreatePage(PageId.SegmentPage);
			EditingSolution.TrackingMethod = TrackingMethod.Zone;
			CreatePage(PageId.ZonePage);
			EditingSolution.TrackingMethod = TrackingMethod.Face;
			CreatePage(PageId.FacePage);
			EditingSolution.TrackingMethod = EditingSolution.Configuration.Editing.TrackingMethod;
		}

		/// <summary>
		/// Does nothing for an id already in the cache. PageId.None or any id not listed in the
		/// switch adds nothing, so a later GetPage for it throws KeyNotFoundException.
		/// </summary>
		public void CreatePage(PageId pageId)
		{
			if (pages.ContainsKey(pageId))
			{
				return;
			}

			NVTrace.TraceOutput("Create Page: {0}", pageId.ToString());
			switch (pageId)
			{
				case PageId.StartPage:
					pages.Add(PageId.StartPage, new PageStart());
					break;
				case PageId.SegmentPage:
					pages.Add(PageId.SegmentPage, new PageSegment());
					break;
				case PageId.ZonePage:
					pages.Add(PageId.ZonePage, new PageZone());
					break;
				case PageId.FacePage:
					pages.Add(PageId.FacePage, new PageFace());
					break;
			}
		}

		public UIElement GetPage(PageId pageId)
		{
			// None maps to null, which empties MainContent. Any other id must already be cached.
			return pageId == PageId.None ? null : pages[pageId];
		}
		/// <summary>
		/// Static so callers elsewhere can switch pages without a reference to the window. It does
		/// nothing when the application's main window is not a MainWindow or when the requested
		/// page is already current.
		/// </summary>
		public static void SwitchPage(PageId pageId)
		{
            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            if (mainWindow != null)
			{
				if (pageId == mainWindow.currentPage)
				{
					return;
				}
                
                mainWindow._isSwitchingPage = true;

                if (!mainWindow.pages.ContainsKey(pageId))
                {
                    mainWindow.CreatePage(pageId);
                }

                // Only a real page is remembered, so the first switch after startup publishes None
                // as the previous page.
                if(mainWindow.currentPage != PageId.None)
                    mainWindow.lastPage = mainWindow.currentPage;
                
				// Subscribers are notified before the content changes, so during the event
				// currentPage still holds the old page.
				AppSolution.GetEvent<NotifySwitchPageEvent>().Publish(new NotifySwitchPageEventArgs((int)mainWindow.lastPage, (int)pageId));
                mainWindow.MainContent.Content = mainWindow.GetPage(pageId);
                mainWindow.currentPage = pageId;

                // The start page hides the bottom grid and any visible switch balloon. Every other
                // page first refreshes the footer's tracking method and then shows the bottom
                // grid.
                if (pageId == PageId.StartPage)
                {
                    mainWindow.MainBottomGrid.Visibility = Visibility.Collapsed;

                    if (mainWindow.MainWindowFooter.switchBalloonTip.IsBalloonVisible)
                    {
                        mainWindow.MainWindowFooter.switchBalloonTip.IsBalloonVisible = false;
                    }
                }
                else
                {
                    mainWindow.MainWindowFooter.UpdateTrackingMethod();
                    mainWindow.MainBottomGrid.Visibility = Visibility.Visible;
                }
			}
		}

        public void ShowSwitchBalloonTip()
        {
			// ParentProcessId becomes positive only after a WM_COPYDATA open request carried a
			// valid process id, and the configuration flag keeps the tip from showing once it has
			// been shown.
			if (EditingSolution.ParentProcessId > 0 && !AppSolution.Configuration.Editing.IsSwitchModeTipShowed)
			{
                MainWindowFooter.switchBalloonTip.IsBalloonVisible = true;
            }
        }

        /// <summary>
        /// The answer depends only on the current page: false on the start page, true on any other
        /// page.
        /// </summary>
        public bool NeedToSwitchHomePage(TrackingMethod trackingMethod)
        {
            if (currentPage == PageId.StartPage)
            {
                return false;
            }
            return true;
        }
        #endregion

        private void MainWindow_ContentRendered(object sender, EventArgs e)
		{
			// Unsubscribes first, so this startup work runs only on the first render.
			ContentRendered -= MainWindow_ContentRendered;
			NativeSplash.SignalClose();

			// Make sure the main window comes to front
			Topmost = true;
			Activate();
            Focus();
			Topmost = false;

			TimeCostHelper.Stop();
			// Passing false means the update dialog appears only for a forced update or a version
			// not shown before.
			if (LicenseHelper.CanOpenWebLink)
			{
				CheckAndShowNewVersionDetailInfoDialog(false);
			}

			// If categories are still loading, the init project is opened once they finish;
			// otherwise the editing-load event or the recovery flow triggers it.
			if (!CategoryManager.Instance.IsInitialized)
			{
				CategoryManager.Instance.InitializeCompleted += CategoryManager_InitializeCompleted;
			}

			// Queued at Normal priority, so InitializeOnStartup runs after this handler returns
			// and the first frame is already visible.
			Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(InitializeOnStartup));
		}

		private void CategoryManager_InitializeCompleted(object sender, System.EventArgs e)
		{
			// One-shot: the handler removes itself so a later completion does not reopen anything.
			CategoryManager.Instance.InitializeCompleted -= CategoryManager_InitializeCompleted;

			OpenInitProject();
        }

		private void HandleEditingLoadEvent(EditingLoadedEventArgs arg)
		{
			// Any load result except ErrorUnknown counts as loaded enough to try the init project.
			if (arg.Error != LoadError.ErrorUnknown)
			{
				OpenInitProject();
			}
		}

		/// <summary>
		/// Called from category initialization, the editing-load event and a declined recovery. It
		/// does nothing while recovery is in progress, while editing is busy, or when there is no
		/// init path.
		/// </summary>
		private void OpenInitProject()
		{
            if (!_isOpeningAutoSaveProject && EditingSolution.Manager.EditingStatus == EditingStatus.Idle && !string.IsNullOrEmpty(EditingSolution.InitPath))
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    var projectPath = EditingSolution.InitPath;
                    // InitPath is cleared before loading, so a later trigger from one of the other
                    // callers finds it empty and does not open the project twice.
                    EditingSolution.InitPath = string.Empty;

                    // InitializeOnStartup shows the progress dialog when an init path exists, so a
                    // failed load must close it here.
                    if (!ProjectManager.Instance.LoadProject(projectPath))
                    {
						// Close the progress dialog when load project failed
                        (EditingViewSolution.PreivewView as PreviewViewModel).CloseProgressDialog();
                    }
                }));
            }
        }
        #endregion

		#region autoupdate logic

		private bool isUpdateAvailable = false;
		/// <summary>
		/// The getter also requires CanOpenWebLink, so it reads false when web links are not
		/// allowed, even after true has been stored.
		/// </summary>
		public bool IsUpdateAvailable
		{
			get
			{
				return isUpdateAvailable && LicenseHelper.CanOpenWebLink;
			}
			set
			{
				if (value != isUpdateAvailable)
				{
					isUpdateAvailable = value;
				}
			}
		}

		/// <summary>
		/// Start arguments for launching Ellemex Start
		/// </summary>
		private string EllemexStartArguments
		{
			// The doubled braces in the interpolated string produce literal braces; with app id 12
			// the result is the double-quoted text "--ns-arguments={'type':'open',
			// 'page':'update','appid':'12'}".
			get
			{
				int nAppId = LicenseHelper.EllemexMotionTrackerAppId;
				return $"\"--ns-arguments={{'type':'open', 'page':'update','appid':'{nAppId.ToString()}'}}\"";
			}
		}
		#endregion

		#region Restore window

		/// <summary>
		/// Stored bounds are in pixels, taken from SaveWindowPos. When ShowMode is 3, nothing is
		/// restored and the window keeps its XAML defaults.
		/// </summary>
		private void RestoreWindowPlacement()
		{
			if (AppSolution.Configuration.MainWindow.ShowMode == 3)
				return;
			bool restoreBoundsFromConfig = true;

			// Casting to int truncates any fractional part of the stored rectangle.
			var desiredStartupRectangle = new System.Drawing.Rectangle(
				(int)AppSolution.Configuration.MainWindow.StarupRect.X,
				(int)AppSolution.Configuration.MainWindow.StarupRect.Y,
				(int)AppSolution.Configuration.MainWindow.StarupRect.Width,
				(int)AppSolution.Configuration.MainWindow.StarupRect.Height); 
			
			// A stored size below the window's minimum is ignored and the fallback below is used.
			if (desiredStartupRectangle.Width >= MinWidth && desiredStartupRectangle.Height >= MinHeight)
			{
				// Adds up the area that the rectangle shares with each screen's working area; a
				// screen it does not touch adds zero. For example, a 1000x800 rectangle with 100
				// px off the right of the only screen overlaps 900x800 = 720,000, which equals 0.9
				// × 800,000, so it is still restored.
				var intersectedArea = Screen.AllScreens.
					Select(screen => System.Drawing.Rectangle.Intersect(screen.WorkingArea, desiredStartupRectangle).Size).
					Select(size => size.Width * size.Height).Sum();

				if (intersectedArea >= 0.9 * desiredStartupRectangle.Width * desiredStartupRectangle.Height) {
					// Manual placement is needed for Left and Top to be used. The pixel values are
					// converted to device-independent units, because WPF window properties use
					// those units.
					WindowStartupLocation = WindowStartupLocation.Manual;
					Left = NativeMethods.ConvertPixelToDIU(desiredStartupRectangle.Left);
					Top = NativeMethods.ConvertPixelToDIU(desiredStartupRectangle.Top);
					Width = NativeMethods.ConvertPixelToDIU(desiredStartupRectangle.Width);
					Height = NativeMethods.ConvertPixelToDIU(desiredStartupRectangle.Height);
					restoreBoundsFromConfig = false;
				}
			}

			// Fallback: keeps the XAML size and moves the window to the primary working area's top
			// or left edge only on the axis where it is too large, clamping that dimension to the
			// working area.
			if (restoreBoundsFromConfig) {
				var workingScreenRectangle = Screen.PrimaryScreen.WorkingArea;
				var maxTop = NativeMethods.ConvertPixelToDIU(workingScreenRectangle.Top);
				var maxHeight = NativeMethods.ConvertPixelToDIU(workingScreenRectangle.Height);
				var maxLeft = NativeMethods.ConvertPixelToDIU(workingScreenRectangle.Left);
				var maxWidth = NativeMethods.ConvertPixelToDIU(workingScreenRectangle.Width);

				if (Height > maxHeight) {
					WindowStartupLocation = WindowStartupLocation.Manual;
					Top = maxTop;
					Height = maxHeight;
				}

				if (Width > maxWidth) {
					WindowStartupLocation = WindowStartupLocation.Manual;
					Left = maxLeft;
					Width = maxWidth;
				}
			}
		}
		#endregion

		#region Shortcut key
		/// <summary>
		/// Shortcuts are ignored while a TextBox has focus or the left mouse button is down. During
		/// motion tracking only Return/Enter and Escape get through. If a guard throws, the
		/// exception is swallowed and the key is still handled by the switch below.
		/// </summary>
		private void Tracker_ShortCutKey(object sender, KeyEventArgs e)
		{
			try
			{
				if (Keyboard.FocusedElement is TextBox)
				{
					return;
				}
				if (Mouse.LeftButton == MouseButtonState.Pressed)
				{
					return;
				}
				// In WPF, Key.Return and Key.Enter are the same value, so the Enter case below
				// stays reachable while tracking.
				if (EditingViewSolution.EditViewModel.CurrentTimeline.IsMotionTracking() && e.Key != Key.Return && e.Key != Key.Escape)
				{
					return;
				}
			}
			catch (Exception ex)
			{
				// Catch the InvalidOperationExceptioncase because the some UIElement is Freezable
			}

			switch (e.Key)
			{
				// Escape always leaves cutting mode. If tracking runs it stops tracking and pauses
				// playback; otherwise it clears the shape tool selection.
				case Key.Escape:

					// exit cutting mode
					if (EditingViewSolution.Manager.CurrentTimeline.IsCutting)
					{
						EditingViewSolution.Manager.CurrentTimeline.IsCutting = false;
					}

					// exit tracking mode
					if (EditingViewSolution.EditViewModel.CurrentTimeline.IsMotionTracking())
					{
						// stop tracking
						EditingViewSolution.EditViewModel.CurrentTimeline.StopTracking();

						EditingViewSolution.PreivewView.MainPlayback.Pause();
					}
					else
					{
						// clear track tool button state
						EditingViewSolution.EditViewModel.TrackerViewModel.CurrentTrackerShape = TrackerShape.NONE;// clear create shape state
						EditingViewSolution.EditViewModel.TrackerViewModel.IsCircle = false;
						EditingViewSolution.EditViewModel.TrackerViewModel.IsRectangle = false;
					}

					e.Handled = true;
					break;
				// Space toggles between play and pause using the current playback state.
				case Key.Space:
					if (EditingViewSolution.PreivewView.MainPlayback.State == PlaybackState.Playing)
					{
						EditingViewSolution.PreivewView.MainPlayback.Pause();
					}
					else
					{
						EditingViewSolution.PreivewView.MainPlayback.Play();
					}
					e.Handled = true;
					break;
				// Ctrl+R rotates the selected effect by 90 only while playback is paused; plain R
				// selects the rectangle tracking shape.
				case Key.R:
					if (Keyboard.IsKeyDown(Key.LeftCtrl) ||
						Keyboard.IsKeyDown(Key.RightCtrl))
					{
						if (EditingViewSolution.PreivewView.MainPlayback.State != PlaybackState.Playing)
						{
							EditingViewSolution.PreivewView.ClockWiseEffectItem(90);
						}
					}
					else
					{
						EditingViewSolution.EditViewModel.TrackerViewModel.CurrentTrackerShape = TrackerShape.RECTANGLE;
						EditingViewSolution.EditViewModel.TrackerViewModel.IsCircle = false;
						EditingViewSolution.EditViewModel.TrackerViewModel.IsRectangle = true;
					}
					e.Handled = true;
					break;
				// Ctrl+O opens a project; plain O selects the ellipse tracking shape and clears
				// the rectangle flag.
				case Key.O:
					if (Keyboard.IsKeyDown(Key.LeftCtrl) ||
						Keyboard.IsKeyDown(Key.RightCtrl))
					{
						ProjectManager.Instance.LoadProjectAsync();
					}
					else
					{
						EditingViewSolution.EditViewModel.TrackerViewModel.CurrentTrackerShape = TrackerShape.ELLIPSE;
						EditingViewSolution.EditViewModel.TrackerViewModel.IsCircle = true;
						EditingViewSolution.EditViewModel.TrackerViewModel.IsRectangle = false;
					}
					e.Handled = true;
					break;
				// Moves the selection to the track just before the first selected one. For tracks
				// A, B, C with C selected, B becomes selected and C is cleared. Nothing changes
				// when the first track or no track is selected.
				case Key.Up:
					{
						List<TrackViewModel> items = EditingViewSolution.EditViewModel.CurrentTimeline.GetAllTracks();
						TrackViewModel previousItem = null;
						foreach (TrackViewModel track in items)
						{
							if (track.IsSelected)
							{
								if (previousItem == null)
								{
									// current item is the first
									break;
								}

								track.IsSelected = false;
								previousItem.IsSelected = true;
								break;
							}

							// record current item
							previousItem = track;
						}
					}
					e.Handled = true;
					break;

				// After the first selected track is found, the next loop step moves the selection
				// to the following track. If the last track is selected, or none is, nothing
				// changes.
				case Key.Down:
					{
						List<TrackViewModel> items = EditingViewSolution.EditViewModel.CurrentTimeline.GetAllTracks();
						TrackViewModel previousItem = null;
						foreach (TrackViewModel track in items)
						{					
							if (previousItem != null)
							{
								previousItem.IsSelected = false;
								track.IsSelected = true;
								break;
							}
							else if (track.IsSelected)
							{
								// record selected item
								previousItem = track;
							}
						}
					}
					e.Handled = true;
					break;
				case Key.Left:
					EditingViewSolution.PreivewView.Seek(-240, false);
					e.Handled = true;
					break;
				case Key.Right:
					EditingViewSolution.PreivewView.Seek(-241, false);
					e.Handled = true;
					break;
				case Key.OemComma:
					PreviewCommands.JumpToFirstFrameCommand.Execute(null);
					e.Handled = true;
					break;
				case Key.OemPeriod:
					PreviewCommands.JumpToLastFrameCommand.Execute(null);
					e.Handled = true;
					break;
				// Cycles the selection with wrap-around: the next index is (current + 1) % count.
				// With 3 tracks and index 2 selected, index 0 is selected next; with none
				// selected, FindIndex gives -1 and index 0 is selected. With one or no tracks the
				// key is consumed and does nothing.
				case Key.Tab:
					{
						List<TrackViewModel> trackItems = EditingViewSolution.EditViewModel.CurrentTimeline.GetAllTracks();
						int count = trackItems.Count;
						if (count > 1)
						{
							int curItemIndex = trackItems.FindIndex(iter => iter.IsSelected);
							int nextItemIndex = (curItemIndex + 1) % count;
							if (curItemIndex >= 0)
							{
								trackItems[curItemIndex].IsSelected = false;
							}
							trackItems[nextItemIndex].IsSelected = true;
						}
					}
					e.Handled = true;
					break;
				case Key.Enter:

					// Ctrl+Enter steps the effect when idle and paused, or when playing. During
					// tracking with playback paused it returns early and leaves the key unhandled.
					if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
					{
						if (EditingViewSolution.EditViewModel.CurrentTimeline.IsMotionTracking() == false &&
							EditingViewSolution.PreivewView.MainPlayback.State != PlaybackState.Playing)
						{//tracking from current time to end
							((PreviewViewModel)EditingViewSolution.PreivewView).ToVOSEffectStep();
						}
						else if (EditingViewSolution.PreivewView.MainPlayback.State == PlaybackState.Playing)
						{
							((PreviewViewModel)EditingViewSolution.PreivewView).ToVOSEffectStep();
						}
						else
						{
							return;
						}
					}
					else
					{
						// Plain Enter starts tracking from the current timeline time when idle and
						// paused. Otherwise it stops tracking and pauses, except while playing,
						// where it returns and leaves the key unhandled.
						if (EditingViewSolution.EditViewModel.CurrentTimeline.IsMotionTracking() == false &&
							EditingViewSolution.PreivewView.MainPlayback.State != PlaybackState.Playing)
						{
							// Start tracking
							EditingSolution.GetEvent<MotionTrackerChangedEvent>().Publish(new MotionTrackerChangedEventArgs(MotionTrackerStatus.Start, EditingViewSolution.EditViewModel.CurrentTimeline.CurrentTime));
						}
						else
						{// stop tracking
							if (EditingViewSolution.PreivewView.MainPlayback.State == PlaybackState.Playing)
							{
								return;
							}
							EditingViewSolution.EditViewModel.CurrentTimeline.StopTracking();

							EditingViewSolution.PreivewView.MainPlayback.Pause();
						}
					}

					e.Handled = true;
					break;

				case Key.N:
					// Ctrl+N adds a track; plain N is consumed without effect.
					if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
					{
						TimelineCommands.AddTrackCommand.Execute(null);
					}
					e.Handled = true;
					break;

				case Key.A:
					// Ctrl+A selects every effect while paused. Plain A switches the tracker to
					// adding area, but only when the tracker is idle; the null-conditional covers
					// a missing edit view model.
					if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
					{
						if (EditingViewSolution.PreivewView.MainPlayback.State != PlaybackState.Playing)
						{
							EditingViewSolution.PreivewView.SelectAllEffectItem();
						}
					}
					else
					{
						TrackerViewModel trackerViewModel = EditingViewSolution.EditViewModel?.TrackerViewModel;
						if (trackerViewModel != null && trackerViewModel.IsIdle)
						{
							trackerViewModel.TrackAreaAction = TrackAreaAction.AddArea;
						}
					}
					e.Handled = true;
					break;
				case Key.S:
					// Ctrl+Shift+S saves as and Ctrl+S saves. Plain S switches to removing area
					// when the tracker is idle. The key is marked handled in every branch.
					if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
					{
						if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
						{
							ProjectManager.Instance.SaveAsProjectAsync();
						}
						else
						{
							ProjectManager.Instance.SaveProjectAsync(true);
						}
					}
					else
					{
						TrackerViewModel trackerViewModel = EditingViewSolution.EditViewModel?.TrackerViewModel;
						if (trackerViewModel != null && trackerViewModel.IsIdle)
						{
							trackerViewModel.TrackAreaAction = TrackAreaAction.RemoveArea;
							e.Handled = true;
						}
					}
					e.Handled = true;
					break;

				case Key.C:
					if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
					{
						if (EditingViewSolution.PreivewView.MainPlayback.State != PlaybackState.Playing)
						{
							EditingViewSolution.PreivewView.CopyCurrentEffect();
						}
					}
					e.Handled = true;
					break;

				case Key.V:
					// Only Shift+V while paused marks the key handled. Ctrl+V and plain V leave
					// e.Handled false, so the key keeps routing after a paste.
					if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
					{
						if (EditingViewSolution.PreivewView.MainPlayback.State != PlaybackState.Playing)
						{
							EditingViewSolution.PreivewView.PasteCurrentEffect();
						}
					}
					else
					{
						if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
						{ 
							//Image垂直翻转
							if (EditingViewSolution.PreivewView.MainPlayback.State != PlaybackState.Playing)
							{
								EditingViewSolution.PreivewView.VerticalFlipEffect();
								e.Handled = true;
							}
						}
					}
					break;

				case Key.Z:
					// Undo and redo run only with Ctrl, but plain Z and Y are still consumed.
					if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
					{
						PageToolBarCommands.UndoCommand.Execute(null);
					}
					e.Handled = true;
					break;
				case Key.Y:
					if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
					{
						PageToolBarCommands.RedoCommand.Execute(null);
					}
					e.Handled = true;
					break;

				case Key.L:
					{
						//图像逆时针旋转90度
						if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))//为了和 Start-Track 快捷键区分
						{
							if (EditingViewSolution.PreivewView.MainPlayback.State != PlaybackState.Playing)
							{
								EditingViewSolution.PreivewView.ClockWiseEffectItem(-90);
							}
						}
					}
					e.Handled = true;
					break;

				case Key.Delete:
					// Ctrl+Delete clears the area points whatever the playback state; plain
					// Delete, like Backspace below, deletes the selected effect only while paused.
					if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
					{
						((PreviewViewModel)EditingViewSolution.PreivewView).ClearAreaPoints();
					}
					else
					{
						if (EditingViewSolution.PreivewView.MainPlayback.State != PlaybackState.Playing)
						{
							EditingViewSolution.PreivewView.DeleteSelectEffect();
						}
					}
					e.Handled = true;
					break;
				case Key.Back:
					{
						if (EditingViewSolution.PreivewView.MainPlayback.State != PlaybackState.Playing)
						{
							EditingViewSolution.PreivewView.DeleteSelectEffect();
						}
					}
					e.Handled = true;
					break;

                case Key.H:
                    {
                        // Shift+H flips the selected effect horizontally while paused; H without
                        // Shift is consumed with no effect.
                        if(Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                        {
                            if (EditingViewSolution.PreivewView.MainPlayback.State != PlaybackState.Playing)
                            {
                                EditingViewSolution.PreivewView.HorizontalFlipEffect();
                            }
                        }
                    }
                    e.Handled = true;
                    break;

				// Key.Oem4 and Key.Oem6 are WPF's aliases for the open and close bracket keys;
				// Ctrl+[ moves the current effect to the top and Ctrl+] moves it to the bottom.
				case Key.Oem4:
					if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
					{
						if (EditingViewSolution.PreivewView.MainPlayback.State != PlaybackState.Playing)
						{
							EditingViewSolution.PreivewView.TopCurrentEffect();
						}
					}
					e.Handled = true;
					break;

				case Key.Oem6:
					if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
					{
						if (EditingViewSolution.PreivewView.MainPlayback.State != PlaybackState.Playing)
						{
							EditingViewSolution.PreivewView.BottomCurrentEffect();
						}
					}
					e.Handled = true;
					break;

				// Keys not listed stay unhandled and continue normal routing.
				default:
					break;
			}
		}
		#endregion

		#region Forward window message
		protected override void OnSourceInitialized(EventArgs e)
		{
            // The hook is added once the native window exists, which is the earliest point at
            // which a window handle is available to receive WM_COPYDATA and WM_GETMINMAXINFO.
            messageSource = (HwndSource)PresentationSource.FromDependencyObject(this);

			if (messageSource != null)
			{
				messageSource.AddHook(WindowProc);
			}

			base.OnSourceInitialized(e);

			// ShowMode 1, written by SaveWindowPos for a maximized window, restores the maximized
			// state; any other value opens the window in normal state.
			WindowState = AppSolution.Configuration.MainWindow.ShowMode == 1 ? WindowState.Maximized : WindowState.Normal;
		}

		/// <summary>
		/// Handles open requests from other processes. A WM_COPYDATA whose dwData equals
		/// MMID_OPENVIDEO carries a string "path|processId". Every WM_COPYDATA is marked handled
		/// and returns zero, whatever its dwData.
		/// </summary>
		private IntPtr WindowProc(IntPtr windowHandle, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			if (msg == (int)WM.COPYDATA)
			{
				NativeMethods.COPYDATASTRUCT cds = new NativeMethods.COPYDATASTRUCT();
				// PtrToStructure copies the sender's COPYDATASTRUCT out of lParam; lpData then
				// points at the text.
				cds = (NativeMethods.COPYDATASTRUCT)Marshal.PtrToStructure(lParam, cds.GetType());
				if (cds.dwData == (IntPtr)MMID_OPENVIDEO)
				{
					var param = cds.lpData;
					var message = Marshal.PtrToStringAuto(param);
					if (!string.IsNullOrEmpty(message))
					{
						// For "D:\clips\a.mp4|1234", the path is "D:\clips\a.mp4", the process id
						// is "1234" and the request is a video; a path ending in ".NMT" in any
						// letter case is treated as a project.
						var messageParams = message.Split('|');
						var newVideoOrProject = string.Empty;
						var processId = string.Empty;
						var isNewProject = false;
						if (messageParams.Length > 0)
						{
							newVideoOrProject = messageParams[0];
							if (string.Compare(Path.GetExtension(newVideoOrProject), ".nmt", StringComparison.OrdinalIgnoreCase) == 0)
							{
								isNewProject = true;
							}
						}
						if (messageParams.Length > 1)
						{
							processId = messageParams[1];
						}

                        // The handling is queued on the dispatcher, so the hook returns before any
                        // dialog or load starts.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
							// With no video loaded, the request is opened straight away after
							// closing any owned dialogs; a project load still asks first to save
							// the current project.
							if (string.IsNullOrEmpty(ProjectManager.Instance.CurVideoName))
							{
								// Close current wizard/child window in first
								CloseAllDialogs(Application.Current.MainWindow);
								if (!isNewProject)
								{
									(EditingViewSolution.PreivewView as PreviewViewModel).ImportFile(newVideoOrProject);
								}
								else
								{
									if(ProjectManager.Instance.ConfirmSaveProject())
									{
										ProjectManager.Instance.LoadProject(newVideoOrProject);
									}
								}

								// A process id that does not parse is logged and ParentProcessId
								// keeps its previous value.
								if(!string.IsNullOrEmpty(processId))
								{
									try
									{
										EditingSolution.ParentProcessId = int.Parse(processId);
									}
									catch(Exception ex)
									{
										NVTrace.ErrorOutput("Invalid process id: {0}", processId);
									}
								}
							}
							else
							{
								// During export the request is dropped without asking the user.
								if(EditingViewSolution.EditViewModel.IsExporting)
								{
									return;
								}
								if (new MessageDialog(MTResources.Strings.GetString("EditingUI.AskReplaceVideo"), MessageDialogType.YesNoType).ShowDialog() == true)
								{
									// While tracking, the open is deferred: tracking is stopped,
									// the path is stored in MTVideoPath or InitPath, and
									// TrackingStopped completes the open using
									// _isHandingOverStartup.
									if(EditingViewSolution.EditViewModel.IsTracking)
									{
										_isHandingOverStartup = true;
										// Stop tracking in editing page
										EditingViewSolution.EditViewModel.CurrentTimeline.StopTracking();
										EditingViewSolution.PreivewView.MainPlayback.Pause();

                                        if (!isNewProject)
                                        {
                                            EditingSolution.MTVideoPath = newVideoOrProject;
                                        }
                                        else
                                        {
                                            // Cache project path
                                            EditingSolution.InitPath = newVideoOrProject;
                                        }
                                    }
									else
									{
										// Close current wizard/child window in first
										CloseAllDialogs(Application.Current.MainWindow);

										if (!isNewProject)
										{
											(EditingViewSolution.PreivewView as PreviewViewModel).ImportFile(newVideoOrProject);
										}
										else
										{
											if (ProjectManager.Instance.ConfirmSaveProject())
											{
												ProjectManager.Instance.LoadProject(newVideoOrProject);
											}
										}
									}

									if (!string.IsNullOrEmpty(processId))
									{
										try
										{
											EditingSolution.ParentProcessId = int.Parse(processId);
										}
										catch (Exception ex)
										{
											NVTrace.ErrorOutput("Invalid process id: {0}", processId);
										}
									}
								}
							}
						}));
					}
				}
				handled = true;
				return IntPtr.Zero;
			}
			else
			{
				switch (msg)
				{
					// WM_GETMINMAXINFO is rewritten but left unhandled, so default processing
					// still runs with the adjusted values.
					case (int)WM.GETMINMAXINFO:
						OnGetMinMaxInfo(windowHandle, lParam);
						break;
					default:
						break;
				}
			}

			return IntPtr.Zero;
		}
		#endregion

		#region manage controls

		/// <summary>
		/// Call this function when tracking is started.
		/// </summary>
		public void TrackingStarted()
		{
			//update UI that should be disabled
			EnableOpenButton(false);

            // TrackingStopped does not re-enable the export button; UpdateExportButtonStatus sets
            // it from the timeline's content.
            EnableExportButton(false);

            EnableSwitchTrackingButton(false);
            EnableHomeButton(false);
		}

		/// <summary>
		/// Re-enables the open, switch-tracking and home buttons, then finishes any open request
		/// that WindowProc deferred during tracking.
		/// </summary>
		public void TrackingStopped()
		{
			//update UI that should be enabled
			EnableOpenButton(true);
            EnableSwitchTrackingButton(true);
            EnableHomeButton(true);
			if(_isHandingOverStartup)
			{
				// Close exsited child window
				_isHandingOverStartup = false;
				CloseAllDialogs(Application.Current.MainWindow);
                // A stored InitPath means the deferred request was a project, which loads only if
                // the user confirms saving the current one; otherwise the stored video path is
                // imported.
                if (!string.IsNullOrEmpty(EditingSolution.InitPath))
                {
					// Reopen the project
					var initProject = EditingSolution.InitPath;
					EditingSolution.InitPath = string.Empty;

					if (ProjectManager.Instance.ConfirmSaveProject())
					{
                        ProjectManager.Instance.LoadProject(initProject);
                    }
                }
				else
				{
					// Import new video
					(EditingViewSolution.PreivewView as PreviewViewModel).ImportFile(EditingSolution.MTVideoPath);

                }
			}
		}

		/// <summary>
		/// Closes each window owned by parentWindow except one titled "OverlayControl". A null
		/// parent, or one that owns no windows, is ignored.
		/// </summary>
		public static void CloseAllDialogs(Window parentWindow)
		{
			if (parentWindow != null && parentWindow.OwnedWindows != null)
			{
				var childWindows = parentWindow.OwnedWindows;
				if(childWindows != null && childWindows.Count > 0)
				{
					foreach (Window ownWindow in childWindows)
					{
						// OverlayControl cann't be closed
						if (ownWindow.Title != "OverlayControl")
						{
							ownWindow.Close();
						}
					}
				}
			}
		}

		/// <summary>
		/// Process Windows Message WM_GETMINMAXINFO for the HwndSource hooked in
		/// WindowChrome.SetupWindow. This code makes sure that the window doesn't
		/// maximize over the task bar. When the window is maximized, it resizes
		/// itself to fit within the work area of the current monitor
		/// </summary>
		/// <param name="handle">Window's HWND</param>
		/// <param name="parameter">Pointer to a MINMAXINFO structure
		/// </param>
		private static void OnGetMinMaxInfo(IntPtr handle, IntPtr parameter)
		{
			// On the primary monitor, the maximized position is the work area's offset inside the
			// monitor and the maximized size is the work area. For example, a 1920x1080 monitor
			// with a 40 px taskbar at the bottom gives position (0,0) and size 1920x1040.
			var mmi = (NativeMethods.MINMAXINFO)Marshal.PtrToStructure(parameter, typeof(NativeMethods.MINMAXINFO));

			// Adjust the maximized size and position to fit the work area of
			// the correct monitor
			var primaryScreen = Screen.PrimaryScreen;
			var currentScreen = Screen.FromHandle(handle);
			if (primaryScreen != null)
			{
				if (currentScreen.Bounds.Equals(primaryScreen.Bounds))
				{
					mmi.ptMaxPosition.x = Math.Abs(currentScreen.WorkingArea.Left - currentScreen.Bounds.Left);
					mmi.ptMaxPosition.y = Math.Abs(currentScreen.WorkingArea.Top - currentScreen.Bounds.Top);
					mmi.ptMaxSize.x = Math.Abs(currentScreen.WorkingArea.Right - currentScreen.WorkingArea.Left);
					mmi.ptMaxSize.y = Math.Abs(currentScreen.WorkingArea.Bottom - currentScreen.WorkingArea.Top);

					CorrectPositionForAutoHideSystemTaskbar(ref mmi, currentScreen);
				}
				else
				{
					// modify work area for other monitors
					int workAreaCorrectionValue = mmi.ptMaxSize.x - primaryScreen.WorkingArea.Width;
					mmi.ptMaxPosition.x = Math.Abs(currentScreen.WorkingArea.Left - currentScreen.Bounds.Left);
					mmi.ptMaxPosition.y = Math.Abs(currentScreen.WorkingArea.Top - currentScreen.Bounds.Top);
					mmi.ptMaxSize.x = mmi.ptMaxSize.x - workAreaCorrectionValue;
					mmi.ptMaxSize.y = primaryScreen.WorkingArea.Height;
				}
			}

			// The changed structure is written back into the memory Windows passed in lParam,
			// which is how the new limits reach the system.
			Marshal.StructureToPtr(mmi, parameter, true);
		}

		/// <summary>
		/// corrects the maximized size and position of the WPF window to select the correct edge in case of an autohide-taskbar.
		/// </summary>
		/// <param name="mmi">The Windows Message WM_GETMINMAXINFO</param>
		/// <param name="currentScreen">The Screen where you want to adjust the corerct position for the system taskbar.</param>
		private static void CorrectPositionForAutoHideSystemTaskbar(ref NativeMethods.MINMAXINFO mmi, Screen currentScreen)
		{
			// Checks the edges in the order of Edges and keeps the first one that has an auto-hide
			// app bar. The maximum rectangle is then trimmed so it does not cover that bar's
			// current window rectangle.
			NativeMethods.APPBARDATA appBarData = new NativeMethods.APPBARDATA();

			// SHAppBarMessage requires cbSize to be set to the size of the structure.
			appBarData.cbSize = (uint)Marshal.SizeOf(typeof(NativeMethods.APPBARDATA));
			var hSnapWnd = IntPtr.Zero;
			uint edge = 0;

			foreach (var position in Edges)
			{
				appBarData.uEdge = position;
				edge = position;
				hSnapWnd = NativeMethods.SHAppBarMessage(NativeMethods.ABM_GETAUTOHIDEBAR, ref appBarData);
				if (IntPtr.Zero != hSnapWnd)
				{
					break;
				}
			}

			if (IntPtr.Zero != hSnapWnd)
			{
				NativeMethods.RECT desktopRectOfSnapWnd = new NativeMethods.RECT();
				NativeMethods.GetWindowRect(hSnapWnd, out desktopRectOfSnapWnd);
				var maxPoint = mmi.ptMaxPosition;
				// The bar's rectangle is in desktop coordinates, so the position is shifted by the
				// monitor's origin for the comparison and shifted back at the end.
				maxPoint.x += currentScreen.Bounds.Left;
				maxPoint.y += currentScreen.Bounds.Top;

				switch (edge)
				{
					case NativeMethods.ABE_LEFT:
						// Left edge: the start moves to the bar's right side and the far edge
						// stays put. With x 0, width 1920 and the bar's right at 2, the result is
						// x 2 and width 1918.
						int farPoint0 = maxPoint.x + mmi.ptMaxSize.x;
						maxPoint.x = Math.Max(maxPoint.x, (desktopRectOfSnapWnd.Right));
						mmi.ptMaxSize.x = Math.Abs(farPoint0 - maxPoint.x);
						break;
					case NativeMethods.ABE_TOP:
						int farPoint1 = maxPoint.y + mmi.ptMaxSize.y;
						maxPoint.y = Math.Max(maxPoint.y, (desktopRectOfSnapWnd.Bottom));
						mmi.ptMaxSize.y = Math.Abs(farPoint1 - maxPoint.y);
						break;
					case NativeMethods.ABE_RIGHT:
						// Right and bottom edges keep the start and pull the far edge back to the
						// bar's left or top side.
						int farPoint2 = Math.Min((maxPoint.x + mmi.ptMaxSize.x), desktopRectOfSnapWnd.Left);
						mmi.ptMaxSize.x = Math.Abs(farPoint2 - maxPoint.x);
						break;
					case NativeMethods.ABE_BOTTOM:
						int farPoint3 = Math.Min((maxPoint.y + mmi.ptMaxSize.y), desktopRectOfSnapWnd.Top);
						mmi.ptMaxSize.y = Math.Abs(farPoint3 - maxPoint.y);
						break;
					default:
						throw new InvalidOperationException("Unknown edge constant.");
				}

				maxPoint.x -= currentScreen.Bounds.Left;
				maxPoint.y -= currentScreen.Bounds.Top;
				mmi.ptMaxPosition = maxPoint;
			}
		}

		/// <summary>
		/// The order of this array decides which bar is used when more than one edge has an
		/// auto-hide bar.
		/// </summary>
		private static readonly uint[] Edges = { NativeMethods.ABE_LEFT, NativeMethods.ABE_TOP, NativeMethods.ABE_RIGHT, NativeMethods.ABE_BOTTOM };
		#endregion

		public void EnableOpenButton(bool bEnabled)
		{
			MainWindowFooter.OpenButton.IsEnabled = bEnabled;
		}

        public void EnableSwitchTrackingButton(bool bEnabled)
        {
            MainWindowFooter.switchTrackingButton.IsEnabled = bEnabled;
        }

        public void EnableHomeButton(bool bEnabled)
        {
			MainWindowHeader.HomeButton.IsEnabled = bEnabled;
        }

        public void EnableExportButton(bool bEnabled)
		{
            MainWindowFooter.ExportButton.IsEnabled = bEnabled;
        }


        public void UpdateExportButtonStatus()
		{
			// Export is enabled only when the current movie is a Timeline with at least one effect
			// item in its tracks.
			if (EditingSolution.Manager.CurrentItem.Movie is Timeline currentTimeline && currentTimeline.HasEffectItemInTracks())
			{
				EnableExportButton(true);
			}
			else
			{
				EnableExportButton(false);
			}
		}

		private void OpenButton_Click(object sender, RoutedEventArgs e)
		{
			(EditingViewSolution.PreivewView as PreviewViewModel).BrowseFiles();
		}

		/// <summary>
		/// If the user cancels the save prompt, the close is cancelled. Otherwise the window
		/// placement is saved, the exit analytics are sent, and WaitForExit is called so they are
		/// sent before the process ends.
		/// </summary>
		private void Window_Closing(object sender, CancelEventArgs e)
		{
			if (ProjectManager.Instance.ConfirmSaveProject())
			{
				e.Cancel = false;
				SaveWindowPos();
			}
			else
			{
				e.Cancel = true;
			}

			if (!e.Cancel)
			{
				GAnalyticsHelper.Instance.TrackParameter("export_before_exit", EditingSolution.ExportBeforeExit ? "1" : "0");
				GAnalyticsHelper.Instance.TrackParameter("save_project_before_exit", EditingSolution.ManualySaveProjectBeforeExit ? "1" : "0");
				GAnalyticsHelper.Instance.TrackEvent("Level 2", "Exit");
				GAnalyticsHelper.Instance.WaitForExit();
			}
		}

		/// <summary>
		/// GetWindowPlacement returns the normal (restored) bounds in pixels, so a maximized window
		/// still saves its pre-maximized rectangle. Show command 3 (maximized) is stored as
		/// ShowMode 1. Any failure is swallowed, so closing is never blocked.
		/// </summary>
		protected void SaveWindowPos()
		{
            try
            {
                IntPtr hWnd = new System.Windows.Interop.WindowInteropHelper(AppSolution.MainWindow).Handle;
                var placement = NativeMethods.WINDOWPLACEMENT.Default;

                if (NativeMethods.GetWindowPlacement(hWnd, ref placement))
                {
                    AppSolution.Configuration.MainWindow.StarupRect = new Rect(
                        new System.Windows.Point(
                            placement.NormalPosition.Left, placement.NormalPosition.Top),
                        new System.Windows.Point(
                            placement.NormalPosition.Right, placement.NormalPosition.Bottom));

                    AppSolution.Configuration.MainWindow.ShowMode = placement.ShowCmd == 3 ? 1 : 0;

                    AppSolution.Configuration.Save();
                }
            }
            catch { }
		}

		public void UpdateNVLogoVisibility()
		{
			MainWindowHeader.ChangeNVLogoVisibility();
		}

		public void CheckAndShowNewVersionDetailInfoDialog(bool mustShowDialog)
		{
			// The native update check runs on a thread-pool thread. Only on success does the work
			// move to the UI thread, where it reads the update.xml that the check leaves in the
			// temp folder under a folder named after the app id.
			Task.Run(() =>
			{
				bool isMustUpdate = false;
				#region Check update from net in background thread
				bool result = EllemexLicenseWrap.License_CheckUpdate(LicenseHelper.EllemexMotionTrackerAppId, isMustUpdate);
				#endregion
				if (!result)
				{
					return;
				}

				Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
				{
					#region Get product version and new versionInfo from update.xml which was generated after call License_CheckUpdate in native method
					string releasedNote;
					string newVersion;
					string tempPath = Path.GetTempPath();
					int nAppId = LicenseHelper.EllemexMotionTrackerAppId;
					string updateFile = Path.Combine(tempPath, "Ellemex\\Update" + nAppId.ToString() + "\\" + "update.xml");
					// With no update file the method ends without changing IsUpdateAvailable or
					// the header's update button.
					if (!File.Exists(updateFile))
					{
						return;
					}

					XMLFileHelper xmlFile = new XMLFileHelper();
					xmlFile.Load(updateFile);
					var needForceUpdate = xmlFile.ReadItemValue("force");
					if (!string.IsNullOrEmpty(needForceUpdate))
					{
						// isMustUpdate becomes true only when the file's "force" value is "true"
						// in any letter case.
						isMustUpdate = string.Compare(needForceUpdate, "true", StringComparison.OrdinalIgnoreCase) == 0;
					}
					newVersion = xmlFile.ReadItemValue("version");
					releasedNote = xmlFile.ReadItemValue("releaseNote");

					// A version string the Version constructor cannot parse makes it throw on the
					// UI thread.
					bool IsNewVersion = IsNeedUpdate(newVersion, Application.ResourceAssembly.GetName().Version.ToString());
					#endregion


					if (result &
						IsNewVersion &&
						!string.IsNullOrEmpty(newVersion))
					{
						IsUpdateAvailable = true;
						// The dialog is shown when the caller demands it or the update is forced.
						// Otherwise it is shown once per new version: the version last shown is
						// kept in the registry and compared as an exact string.
						bool mustShowDialog1 = mustShowDialog | isMustUpdate;
						if (!mustShowDialog1)
						{
							string lastShowUpdateVersion = RegistryHelper.GetLastShowUpdateVersion();
							bool showNewVersion = !newVersion.Equals(lastShowUpdateVersion);
							if (showNewVersion)
							{
								mustShowDialog1 = showNewVersion;
								RegistryHelper.SetLastShowUpdateVersion(newVersion);
							}
						}
						if (mustShowDialog1)
						{
							NewVersionDetailInfoDialog dialog = new NewVersionDetailInfoDialog(newVersion, releasedNote, isMustUpdate);
							// Accepting the dialog starts the launcher on its update page and
							// shuts the application down.
							if (dialog.ShowDialog() == true)
							{
								LauncherDialog.LaunchEllemexStart(EllemexStartArguments);
								Application.Current.Shutdown();
							}
						}
					}
					else
					{
						IsUpdateAvailable = false;
					}
					// The update file is deleted after it has been read, so the next check starts
					// from a fresh file.
					File.Delete(updateFile);

					MainWindowHeader.ShowUpdateButton(IsUpdateAvailable);
				}));
			});
		}

		private bool IsNeedUpdate(string newVersion, string curVersion)
		{
			if (!string.IsNullOrEmpty(newVersion) &&
				!string.IsNullOrEmpty(curVersion))
			{
				Version newV = new Version(newVersion);
				Version curV = new Version(curVersion);
				if (newV > curV)
				{
					return true;
				}
			}
			return false;
		}

		#region Startup event handle
        private bool _isStartupInitializationCompleted = false;

		/// <summary>
		/// Runs once on the dispatcher after the first render. Pages are created and the editing
		/// loader started before any project is opened.
		/// </summary>
		private void InitializeOnStartup()
		{
			CreatePages();

			bool projectOpeningLocked = false;
			EditingSolution.Manager.Loader.LoadAsync(ref projectOpeningLocked);

            #region Open project

            // Get former status
			bool formerExitNormally = AppSolution.Configuration.Projects.IsExitNormally;
			string lastAutoSavedProject = AppSolution.Configuration.Projects.LastAutoSavedProject;

			// Reset exit status as abnormal to detect app break accident
			AppSolution.Configuration.Projects.IsExitNormally = false;
			AppSolution.Configuration.Save();

			bool hasBeenOpeningProject = false;
			
			_isOpeningAutoSaveProject = false;

            // Restore

            if (!formerExitNormally && !string.IsNullOrEmpty(lastAutoSavedProject))
            {
				// While this is true, OpenInitProject does nothing. It is cleared only when the
				// user declines recovery, so after a recovered load the init project is not opened
				// by this class.
				_isOpeningAutoSaveProject = true;

                var dlg = new RecoverDialog();
                if (dlg.ShowDialog() == true)
                {
					NVTrace.TraceOutput("Try to recover the auto saved project: {0}", lastAutoSavedProject);
					hasBeenOpeningProject = true;
                    ProjectManager.Instance.LoadProject(lastAutoSavedProject);
                }
                else
                {
					_isOpeningAutoSaveProject = false;
                    OpenInitProject();
                }
            }
            #endregion

            if (!hasBeenOpeningProject)
            {
				// When an init path is waiting, a progress dialog is shown now; OpenInitProject
				// loads the project later and closes the dialog if the load fails.
				if (!string.IsNullOrEmpty(EditingSolution.InitPath))
				{
					(EditingViewSolution.PreivewView as PreviewViewModel).ShowProgressDialog(false);
				}
				else if (!string.IsNullOrEmpty(EditingSolution.MTVideoPath))
				{
					(EditingViewSolution.PreivewView as PreviewViewModel).ImportFile(EditingSolution.MTVideoPath);
				}
			}
			// Start auto save
			if (AppSolution.Configuration.Projects.IsAutoSaveEnable)
			{
				// The interval is converted from minutes to milliseconds; for example, 5 becomes
				// 300,000.
				_projectAutoSaver.Start(AppSolution.Configuration.Projects.AutoSaveInterval * 60 * 1000);
			}

			// Clear cache folder
			MemUsageHelper.ClearCacheFolder();

			// Not awaited; the hardware report finishes in the background.
			SendSystemInfo();

			_isStartupInitializationCompleted = true;
        }
		#endregion
	}
}
