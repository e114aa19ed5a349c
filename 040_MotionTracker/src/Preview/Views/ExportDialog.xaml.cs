/*
 * Runs a timeline export inside a modal progress dialog and shows its outcome. The constructor
 * gives the exporter a path and a trim range, starts it, and starts a dispatcher timer. The
 * exporter reports back through the callback methods, which set ExportState and ExportSuccess.
 * Each timer tick either polls the progress percentage or, once ExportState is false, writes the
 * result text, swaps in the finished footer buttons and stops itself. Closing during an export
 * stops the exporter and waits until ExportState turns false, and the window footer is resized to
 * fit its buttons.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using CommonUI.Controls;
using MFEditing;
using MotionTracker.EditingUI;
using MotionTracker.EditingView;
using MotionTracker.MTResources;
using SelleVan.Common;
using SelleVan.Editing;
using Strings = MotionTracker.MTResources.Strings;


namespace MotionTracker.Preview.Views
{
	/// <summary>
	/// Interaction logic for ExportDialog.xaml
	/// </summary>
	public partial class ExportDialog : ShellDialogWindow, INotifyPropertyChanged, NeMFTimelineExporterEvent
	{
		/// <summary>
		/// Polls the exporter every PROCESS_INTERVAL milliseconds on the dispatcher; created once
		/// per dialog in the constructor.
		/// </summary>
		private System.Windows.Threading.DispatcherTimer exportTimer;
		/// <summary>
		/// Serves both as the timer period in milliseconds and as the 100 percent progress cap.
		/// </summary>
		const int PROCESS_INTERVAL = 100;
		protected internal virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// True while the export runs; the create-failure and finish callbacks set it false, and
		/// both the timer tick and OnClosing watch for that.
		/// </summary>
		public bool ExportState
		{
			get { return _exportState; }
			set
			{
				if (value != _exportState)
				{
					_exportState = value;
					OnPropertyChanged("ExportState");
				}
			}
		}
		public bool NeedExtension
		{
			get { return _needExtension; }
			set
			{
				if (value != _needExtension)
				{
					_needExtension = value;
					OnPropertyChanged("NeedExtension");
				}
			}
		}
		public bool ExportSuccess
		{
			get { return _exportSuccess; }
			set
			{
				if (value != _exportSuccess)
				{
					_exportSuccess = value;
					OnPropertyChanged("ExportSuccess");
				}
			}
		}
		/// <summary>
		/// Starts true because the export begins inside the constructor.
		/// </summary>
		private bool _exportState = true;
		public bool IsParentProcessRunning
		{
			get => _isParentProcessRunning;
			set
			{
				if (_isParentProcessRunning != value)
				{
					_isParentProcessRunning = value;
					OnPropertyChanged("IsParentProcessRunning");
				}
			}
		}
		/// <summary>
		/// A positive parent process id means the app was launched by another process, which adds
		/// the send button to the done footer.
		/// </summary>
		public bool IsStartbyParent
		{
			get => EditingSolution.ParentProcessId > 0;
		}
		public int ExportProgress
		{
			get { return _process; }
			set
			{
				if (_process != value)
				{
					_process = value;
					OnPropertyChanged("ExportProgress");
				}
			}
		}

		bool _exportSuccess = false;
		ITimelineExporter _expoter = null;
		uint _errorCode;
		string _exportPath = "";
		bool _needExtension = false;
		bool _is8kSource = false;
		bool _isParentProcessRunning = false;
		int _process;

		public ExportDialog(ITimelineExporter exporter, string path, long markIn, long markOut, bool is8KVideo = false)
		{
			InitializeComponent();
			DataContext = this;
			Owner = Application.Current.MainWindow;
			_is8kSource = is8KVideo;
			_exportPath = path;
			_needExtension = false;
			// Parent liveness is sampled here once, then refreshed after the export finishes and
			// when sending fails.
			_isParentProcessRunning = IsParentProcessExist();

			if (exportTimer == null)
			{
				exportTimer = new System.Windows.Threading.DispatcherTimer();
				exportTimer.Interval = TimeSpan.FromMilliseconds(PROCESS_INTERVAL);
				exportTimer.Tick += timeTrackingTimer_Tick;
			}
			try
			{
				_expoter = exporter;
				// Registers this dialog as the receiver of the exporter's callbacks before any
				// export work starts.
				_expoter.SetEventObject(this);
				exportStatus.Value = 0;
				_expoter.Create(_exportPath);
				var frameRate = EditingViewSolution.Current.Setting.FrameRate.DoubleValue;
				// Mark-in and mark-out arrive as frame counts and are converted to durations at
				// the project frame rate.
				_expoter.SetTrim(RefTime.FrameCountToDuration(markIn, frameRate), RefTime.FrameCountToDuration(markOut, frameRate));

				_expoter.Start();
				// The polling timer starts only after Start returns; any exception skips it and
				// lands in the catch.
				exportTimer.Start();
			}
			catch (Exception)
			{
				cancelBtn.Content = Strings.GetString("idsOK");
				// The name-occupied message is shown only when the target file already exists and
				// no exporter is held; any other failure gets the generic text.
				if (File.Exists(path) && _expoter == null)
				{
					string str = Strings.GetString("idsExportNameOccupy");
					// Takes the part after the last backslash, so C:\out\clip.mp4 yields clip.mp4
					// for the [FILE_NAME] placeholder.
					var fileNameIndex = path.LastIndexOf('\\');
					var fileName = path.Substring(fileNameIndex + 1);
					str = str.Replace("[FILE_NAME]", fileName);
					ExportResult.Text = str;
				}
				else
				{
					ExportResult.Text = Strings.GetString("idsExportFailed");
				}

				exportTimer.Stop();
				ExportSuccess = false;
				// With ExportState false, OnClosing skips its stop-and-wait step.
				ExportState = false;
			}
		}

		private void ShowDoneFooterButtons()
		{
			// Replaces the whole footer with a right-aligned row of buttons once the export
			// succeeds.
			var btnPanel = new StackPanel() { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Center };

			// Without a parent process the footer has two buttons in export styles; with one it
			// has three in common dialog styles, including the send button.
			bool isTestType = !IsStartbyParent;

			Button openExportFolder = new Button()
			{
				Style = TryFindResource(isTestType ? "ExportSecondaryButtonStyle" : "CommonUI.CommonDialogSecondaryButtonStyle") as Style,
				Content = TryFindResource("idsOpenExplore")
			};
			openExportFolder.Click += OpenExportFolder_Click;
			btnPanel.Children.Add(openExportFolder);
			if (!isTestType)
			{
				// Enabled only if the parent process is still found at this moment.
				Button sendToNv = new Button()
				{
					Style = TryFindResource("CommonUI.CommonDialogSecondaryButtonStyle") as Style,
					Content = TryFindResource("EditingUI.SendtoNV"),
					IsEnabled = IsParentProcessExist()
				};
				sendToNv.Click += sendtoNVBtn_Click;
				btnPanel.Children.Add(sendToNv);
			}
			var okBtn = new Button()
			{
				Style = TryFindResource(isTestType ? "ExportPrimaryButtonStyle" : "CommonUI.CommonDialogPrimaryButtonStyle") as Style,
				Content = TryFindResource("idsOK"),
				Margin = new Thickness(0),
			};
			okBtn.Click += exitButton_Click;
			btnPanel.Children.Add(okBtn);
			DialogFrame.FooterContent = btnPanel;
			// isTestType doubles as the twoButtons flag, since only that case leaves out the send
			// button.
			FitDialogWidthToFooter(btnPanel, isTestType);
		}

		/// <summary>
		/// Widens the dialog so every footer button fits at the width of the widest one, returning
		/// early when the frame is already wide enough.
		/// </summary>
		private void FitDialogWidthToFooter(StackPanel panel, bool twoButtons)
		{
			int childCount = 0;
			// 140 is the floor for the per-button width even if every button measures narrower.
			double maxButtonWidth = 140;
			foreach (UIElement element in panel.Children)
			{
				Button button = element as Button;
				if (button == null)
				{
					continue;
				}

				childCount++;
				maxButtonWidth = Math.Max(maxButtonWidth, MeasureButtonNaturalWidth(button));
			}

			const double buttonSpacing = 12;
			const double footerHorizontalPadding = 38;
			// Example: three buttons at the 140 floor give 420 + 24 + 38 = 482, which the
			// three-button case then raises to 600; two such buttons give 280 + 12 + 38 = 330.
			double footerWidth = maxButtonWidth * childCount
				+ buttonSpacing * Math.Max(0, childCount - 1)
				+ footerHorizontalPadding;
			if (!twoButtons)
			{
				footerWidth = Math.Max(600, footerWidth);
			}

			var footerWidthCeiling = Math.Ceiling(footerWidth);
			// Falls back to the set Width before layout has run; a NaN width means no size is
			// known, so the resize goes ahead.
			var currentFrameWidth = DialogFrame.ActualWidth > 0 ? DialogFrame.ActualWidth : DialogFrame.Width;
			if (!double.IsNaN(currentFrameWidth) && footerWidthCeiling <= currentFrameWidth)
			{
				return;
			}

			// The window is wider than the frame by the shadow margin on both sides, 10 each when
			// the resource is missing, so a 600 frame needs a 620 window.
			var shadowMargin = TryFindResource("Ui.ShellDialog.Shadow.Margin") is Thickness margin
				? margin
				: new Thickness(10);
			double outerWidth = footerWidthCeiling + shadowMargin.Left + shadowMargin.Right;
			double oldWindowWidth = ActualWidth > 0 ? ActualWidth : Width;

			// Min, max and width are pinned to one value so the frame cannot be laid out at any
			// other width.
			DialogFrame.MinWidth = footerWidthCeiling;
			DialogFrame.MaxWidth = footerWidthCeiling;
			DialogFrame.Width = footerWidthCeiling;
			MinWidth = outerWidth;
			MaxWidth = outerWidth;
			Width = outerWidth;

			// Shifts Left by half the growth to keep the window centred; growing from 500 to 620
			// moves it 60 to the left.
			if (!double.IsNaN(oldWindowWidth) && oldWindowWidth > 0 && !double.IsNaN(Left))
			{
				Left -= (outerWidth - oldWindowWidth) / 2;
			}
		}

		/// <summary>
		/// Clears the local Width and MinWidth, measures with unlimited space so DesiredSize
		/// reflects the content, subtracts the margins, then restores the old local values.
		/// </summary>
		private static double MeasureButtonNaturalWidth(Button button)
		{
			// ReadLocalValue keeps unset apart from set values, so RestoreLocalValue can clear a
			// value the button never had instead of pinning it.
			var oldWidth = button.ReadLocalValue(WidthProperty);
			var oldMinWidth = button.ReadLocalValue(MinWidthProperty);

			button.Width = double.NaN;
			button.MinWidth = 0;
			button.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
			double width = button.DesiredSize.Width - button.Margin.Left - button.Margin.Right;

			RestoreLocalValue(button, WidthProperty, oldWidth);
			RestoreLocalValue(button, MinWidthProperty, oldMinWidth);
			return width;
		}

		private static void RestoreLocalValue(
			System.Windows.DependencyObject target,
			System.Windows.DependencyProperty property,
			object value)
		{
			if (value == System.Windows.DependencyProperty.UnsetValue)
			{
				target.ClearValue(property);
				return;
			}

			target.SetValue(property, value);
		}

		bool IsParentProcessExist()
		{
			// A zero or negative id means no parent was given.
			if (EditingSolution.ParentProcessId <= 0)
			{
				return false;
			}
			try
			{
				// GetProcessById throws when no process has that id, which the catch turns into
				// false.
				Process process = Process.GetProcessById(EditingSolution.ParentProcessId);
				if (process != null)
				{
					return true;
				}
			}
			catch (Exception)
			{
				return false;
			}

			return false;
		}

		private void timeTrackingTimer_Tick(object sender, EventArgs e)
		{
			// This finished branch runs only once, because it stops the timer.
			if (!this.ExportState)
			{
				if (ExportSuccess)
				{
					ShowDoneFooterButtons();
				}
				else
				{
					cancelBtn.Content = Strings.GetString("idsOK");
				}
				ExportResult.Text = this.ExportSuccess ? Strings.GetString("idsExportSuccess") : Strings.GetString("idsExportFailed");
				exportTimer.Stop();
				// This error code replaces the result text and sets NeedExtension; OnClosed checks
				// the same code.
				if (_errorCode == Convert.ToUInt32("0x8007000E", 16))
				{
					//lack of mememory
					ExportResult.Text = Strings.GetString("idsFailedOutOfMemory");
					NeedExtension = true;
					return;
				}
				return;
			}

			// Polling stops once progress has reached the 100 cap.
			if (_process < PROCESS_INTERVAL)
			{
				double process = 0;
				process = _expoter.GetProgressPercentage();
				// The reading is scaled by 100, so 0.437 becomes 43; a reading below the current
				// value is ignored, so the bar never moves backward.
				if ((int)(process * 100) > _process)
				{
					_process = (int)(process * 100);
				}
			}
			exportStatus.Value = _process;
			progressText.Text = _process.ToString() + "%";
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			// While the export runs, closing stops the timer and the exporter and blocks in 20 ms
			// steps until a callback sets ExportState false.
			if (this.ExportState)
			{
				exportTimer.Stop();
				_expoter.Stop();
				while (this.ExportState)
				{
					Thread.Sleep(20);
				}
			}
			// An unset DialogResult is reported as false.
			if (!DialogResult.HasValue)
			{
				DialogResult = false;
			}
			base.OnClosing(e);
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			// For this error code the COM exporter is released and the whole application shuts
			// down.
			if (_errorCode == Convert.ToUInt32("0x8007000E", 16))
			{
				if (_expoter != null && Marshal.IsComObject(_expoter))
				{
					Marshal.ReleaseComObject(_expoter);
				}
				Application.Current.Shutdown();
				return;
			}
			// The post-export survey is offered only after a successful export.
			if (ExportSuccess)
			{
				ProjectSurveyManager.TryShowAfterExport();
			}
		}

		private void exitButton_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		private void hyperLink_Click(object sender, RoutedEventArgs e)
		{
			// Opens a fixed support page through the shell.
			Process.Start("https://support.example/?p=41913");
		}

		private void OpenExportFolder_Click(object sender, RoutedEventArgs e)
		{
			// A directory path is opened directly and a file path through explorer's /select so
			// the file is highlighted; a missing path makes GetAttributes throw, and the click
			// then does nothing.
			var exportPath = this._exportPath;
			try
			{
				var attr = File.GetAttributes(exportPath);
				var isDirection = (attr & FileAttributes.Directory) == FileAttributes.Directory;
				Process.Start("explorer.exe", isDirection ? exportPath : "/select, \"" + exportPath + "\"");
			}
			catch (Exception)
			{

			}
		}


		/// <summary>
		/// A nonzero result from creation ends the export as failed and stops polling.
		/// </summary>
		public void OnCreateFinished(int hr, string msg)
		{
			if (hr != 0)
			{
				exportTimer.Stop();
				ExportSuccess = false;
				ExportState = false;
			}
		}

		/// <summary>
		/// A zero result marks success and jumps progress to the cap; either way ExportState turns
		/// false, and the parent check and the editor's exporting flag are updated through the
		/// dispatcher.
		/// </summary>
		public void OnTranscodeFinished(int hr, string msg)
		{
			if (hr == 0)
			{
				_process = PROCESS_INTERVAL;
				ExportSuccess = true;
			}
			ExportState = false;
			Application.Current.Dispatcher.BeginInvoke((Action)(() =>
			{
				IsParentProcessRunning = IsParentProcessExist();
				EditingViewSolution.EditViewModel.IsExporting = false;
			}));
		}

		/// <summary>
		/// Previews are not shown by this dialog, so the callback does nothing.
		/// </summary>
		public void OnTranscodePreview(int hr, uint width, uint height, ref object pThumb)
		{
		}

		private void sendtoNVBtn_Click(object sender, RoutedEventArgs e)
		{
			// Only an export file that exists is sent.
			if (!string.IsNullOrEmpty(_exportPath) && File.Exists(_exportPath))
			{
				try
				{
					Process process = Process.GetProcessById(EditingSolution.ParentProcessId);
					if (process != null)
					{
						IntPtr parantWindowHwnd = process.MainWindowHandle;
						if (parantWindowHwnd != IntPtr.Zero)
						{
							// Brings the parent's main window to the front before sending.
							NativeMethods.SwitchToThisWindow(parantWindowHwnd, true);

							string exportPath = _exportPath;
							// cbData counts the path's characters plus the terminating null, times
							// the platform character size that StringToHGlobalAuto also uses.
							IntPtr ptrCopyData = NativeMethods.IntPtrAlloc(new NativeMethods.COPYDATASTRUCT()
							{
								dwData = (IntPtr)3154,
								cbData = (exportPath.Length + 1) * Marshal.SystemDefaultCharSize,
								lpData = Marshal.StringToHGlobalAuto(exportPath)
							});
							// SendMessage hands the path to the parent window as WM_COPYDATA and
							// waits until it is handled.
							NativeMethods.SendMessage(parantWindowHwnd, NativeMethods.WM_COPYDATA, IntPtr.Zero, ptrCopyData);
						}
					}
				}
				catch (Exception)
				{

					// Any failure re-checks whether the parent process still runs.
					IsParentProcessRunning = IsParentProcessExist();
				}

			}
		}

		/// <summary>
		/// Save points are not used by this dialog, so the callback does nothing.
		/// </summary>
		public void OnSavePointFinished(int hr, string msg)
		{

		}
	}
}
