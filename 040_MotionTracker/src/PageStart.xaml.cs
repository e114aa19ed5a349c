/*
 * Start page where the user picks one of three tracking modes, each shown as a radio button whose
 * template holds a GIF preview, and then imports media or opens a project. The constructor applies
 * the templates so the named Image elements exist, shows the cached first frames, and hooks hover
 * handlers. On the first hover the animated GIF is attached; later hovers only play or pause it.
 * On Loaded the page shifts two transforms to follow the window height, and on first launch it
 * plays every preview once. Unloaded detaches the size handler, puts each preview back on its
 * static first frame and clears the loaded flags.
 */
using System;
using MotionTracker.EditingUI;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using SelleVan.Common;
using SelleVan.Editing;
using WpfAnimatedGif;
using MotionTracker.EditingView;
using System.Windows.Input;
using System.Threading.Tasks;

namespace MotionTracker
{
	/// <summary>
	/// PageStart.xaml 的交互逻辑
	/// </summary>
	public partial class PageStart : UserControl
	{
		/// <summary>
		/// Per-button flags that tell LoadGifOnHover whether the animated source is already
		/// assigned; they are cleared in PageStart_Unloaded, where the animated sources are
		/// removed.
		/// </summary>
		private bool isSegmentGifLoaded = false;
		private bool isFaceGifLoaded = false;
		private bool isrbZoneGifLoaded = false;
		/// <summary>
		/// Guards BrowseButton_Click against starting a second import while one is awaited,
		/// including one started by a double click on a mode button.
		/// </summary>
		private bool _isImporting = false;

		/// <summary>
		/// Largest downward offset given to TextBlockTransform, reached when the window height
		/// equals WindowMaxHeight.
		/// </summary>
		private double TextBlockOffsetIncrement = 50;

		private double StackPanelOffsetIncrement = 50;

		/// <summary>
		/// Bounds of the linear scale in ParentWindow_SizeChanged; the maximum is read from the
		/// work area once, when the page is constructed.
		/// </summary>
		private double WindowMinHeight = 760;

		private double WindowMaxHeight = SystemParameters.WorkArea.Height;

		public PageStart()
		{
			InitializeComponent();
			this.DataContext = new PageStartViewModel();
			this.Loaded += PageStart_Loaded;
			this.Unloaded += PageStart_Unloaded;

			// Templates must be applied first, because SetPlaceholder looks up the named Image
			// inside each template and silently does nothing when it is missing.
			rbSegment.ApplyTemplate();
			rbFace.ApplyTemplate();
			rbZone.ApplyTemplate();

			SetPlaceholder(rbSegment, "SegmentGif", GifPreloader.SegmentGif, GifPreloader.SegmentFirstFrame);
			SetPlaceholder(rbFace, "FaceGif", GifPreloader.FaceGif, GifPreloader.FaceFirstFrame);
			SetPlaceholder(rbZone, "ZoneGif", GifPreloader.ZoneGif, GifPreloader.ZoneFirstFrame);
		}

		private void PageStart_Loaded(object sender, RoutedEventArgs e)
		{
			var window = Window.GetWindow(this);
			if (window != null)
			{
				window.SizeChanged += ParentWindow_SizeChanged;
				// Called once directly so the offsets match the current height without waiting for
				// a resize.
				ParentWindow_SizeChanged(window, null);
			}

			var config = AppSolution.Configuration;
			// The flag is cleared and saved before the GIFs play, so the one-time play happens on
			// the very first load only.
			if (config.CustomSettings.IsFirstLaunch)
			{
				config.CustomSettings.IsFirstLaunch = false;
				config.Save();

				// Play GIF once on first launch
				this.Dispatcher.BeginInvoke(new Action(async () =>
				{
					// Queued at ApplicationIdle priority, so it runs after the dispatcher has
					// processed the page's pending higher-priority work.
					await PlayAllGifsOnce();
				}), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
			}

			this.Dispatcher.BeginInvoke(new Action(() =>
			{
				// Deferred at Render priority so the stop happens after work already queued at
				// higher priority.
				TimeCostHelper.Stop();
			}), System.Windows.Threading.DispatcherPriority.Render);
		}

		private void PageStart_Unloaded(object sender, RoutedEventArgs e)
		{
			var window = Window.GetWindow(this);
			if (window != null)
			{
				window.SizeChanged -= ParentWindow_SizeChanged;
			}

			// Because the animated sources are removed here, the flags below must be cleared too,
			// so the next hover takes the first-load path again.
			ResetGifToStatic(rbSegment, "SegmentGif", GifPreloader.SegmentFirstFrame);
			ResetGifToStatic(rbFace, "FaceGif", GifPreloader.FaceFirstFrame);
			ResetGifToStatic(rbZone, "ZoneGif", GifPreloader.ZoneFirstFrame);

			isSegmentGifLoaded = false;
			isFaceGifLoaded = false;
			isrbZoneGifLoaded = false;
		}

		private void ParentWindow_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// Only a Window sender is handled; the direct call from PageStart_Loaded passes the
			// window itself.
			if (!(sender is Window window))
				return;

			// 计算百分比（0 ~ 1）
			double factor = (window.ActualHeight - WindowMinHeight) / (WindowMaxHeight - WindowMinHeight);
			// 防止超过边界
			factor = Math.Max(0, Math.Min(1, factor));

			// Example: with a work area 1040 high, a window 900 high gives (900-760)/280 = 0.5, so
			// both transforms move by 25; heights under 760 clamp to 0 and heights over the work
			// area clamp to 1.
			if (TextBlockTransform != null)
				TextBlockTransform.Y = TextBlockOffsetIncrement * factor;

			if (StackPanelTransform != null)
				StackPanelTransform.Y = StackPanelOffsetIncrement * factor;
		}

		private void ResetGifToStatic(RadioButton rb, string imageNameInTemplate, BitmapSource firstFrame)
		{
			var img = rb.Template.FindName(imageNameInTemplate, rb) as System.Windows.Controls.Image;
			if (img == null)
				return;

			var controller = ImageBehavior.GetAnimationController(img);
			if (controller != null)
			{
				// The controller is null when no animated source is active, for example on a
				// button that was never hovered, and then only the source swap below runs.
				controller.Pause();
				controller.GotoFrame(0);
			}

			ImageBehavior.SetAnimatedSource(img, null);
			img.Source = firstFrame;
		}

		private void SetPlaceholder(RadioButton radioButton, string imageNameInTemplate, BitmapImage gifBitmap, BitmapSource cachedFirstFrame)
		{
			// A null template means the button gets neither a preview frame nor hover handlers.
			if (radioButton.Template == null) return;

			var image = radioButton.Template.FindName(imageNameInTemplate, radioButton) as System.Windows.Controls.Image;
			if (image == null) return;

			// 阻止自动播放
			ImageBehavior.SetAutoStart(image, false);

			// 直接用缓存好的首帧，不再需要 EnableCaching 和 GotoFrame(0)
			image.Source = cachedFirstFrame;

			// These anonymous handlers stay attached for the life of the page; the constructor
			// calls SetPlaceholder once per button, so each button has one pair.
			radioButton.MouseEnter += async (s, e) => await LoadGifOnHover(radioButton, image, gifBitmap);
			// Leaving only pauses and rewinds to frame 0; the animated source stays assigned, so
			// the next hover can resume with Play.
			radioButton.MouseLeave += (s, e) => {
				var controller = ImageBehavior.GetAnimationController(image);
				if (controller != null)
				{
					controller.Pause();
					controller.GotoFrame(0);
				}
			};
		}
		/// <summary>
		/// On the first hover over a button, the preloaded GIF becomes the animated source and its
		/// flag is set; later hovers find both a controller and the flag, and only call Play.
		/// </summary>
		private async Task LoadGifOnHover(RadioButton radioButton, System.Windows.Controls.Image image, BitmapImage gifBitmap)
		{
			if (image == null || gifBitmap == null)
				return;

			// A controller and the flag are both required; after Unloaded the flag is false, so
			// the source is assigned again.
			var controller = ImageBehavior.GetAnimationController(image);
			// 已经加载过该 GIF
			if (controller != null && (
				(radioButton == rbSegment && isSegmentGifLoaded) ||
				(radioButton == rbFace && isFaceGifLoaded) ||
				(radioButton == rbZone && isrbZoneGifLoaded)
				))
			{
				controller?.Play();
				return;
			}

			// 第一次加载：把 gifBitmap 赋给 image
			// 这里建议在 UI 线程上赋值，让大块 bits 的映射在 UI 线程完成
			await this.Dispatcher.InvokeAsync(() =>
			{
				// Runs through the dispatcher queue, so the source and flag are set before the
				// controller is fetched again below.
				ImageBehavior.SetAnimatedSource(image, gifBitmap);

				// 标记加载状态
				if (radioButton == rbSegment) isSegmentGifLoaded = true;
				else if (radioButton == rbFace) isFaceGifLoaded = true;
				else if (radioButton == rbZone) isrbZoneGifLoaded = true;
			});

			// 再次获取 controller 并 Play
			controller = ImageBehavior.GetAnimationController(image);
			// The null-conditional call skips playing when no controller is available.
			controller?.Play();
		}

		private async Task PlayAllGifsOnce()
		{
			var imgSegment = rbSegment.Template.FindName("SegmentGif", rbSegment) as System.Windows.Controls.Image;
			var imgFace = rbFace.Template.FindName("FaceGif", rbFace) as System.Windows.Controls.Image;
			var imgZone = rbZone.Template.FindName("ZoneGif", rbZone) as System.Windows.Controls.Image;

			// 先加载 gif（但不自动播放）
			ImageBehavior.SetAnimatedSource(imgSegment, GifPreloader.SegmentGif);
			ImageBehavior.SetAnimatedSource(imgFace, GifPreloader.FaceGif);
			ImageBehavior.SetAnimatedSource(imgZone, GifPreloader.ZoneGif);

			// Short yield before the controllers are read in PlayGifOnce, which treats a missing
			// controller as an already finished play.
			await Task.Delay(10);

			// 设置只播放一次
			ImageBehavior.SetRepeatBehavior(imgSegment, new RepeatBehavior(1)); // 播放1次即结束
			ImageBehavior.SetRepeatBehavior(imgFace, new RepeatBehavior(1));
			ImageBehavior.SetRepeatBehavior(imgZone, new RepeatBehavior(1));

			// Completes when all three first plays have ended, either at the last frame or because
			// the mouse left the button.
			await Task.WhenAll(new System.Collections.Generic.List<Task>()
			{
				PlayGifOnce(rbSegment, imgSegment),
				PlayGifOnce(rbFace, imgFace),
				PlayGifOnce(rbZone, imgZone)
			});
		}

		/// <summary>
		/// Returns a task that completes when the image's first play ends; a null image or
		/// controller gives an already completed task.
		/// </summary>
		private Task PlayGifOnce(RadioButton radioButton, System.Windows.Controls.Image image)
		{
			var tcs = new TaskCompletionSource<bool>();
			if (image == null)
			{
				tcs.SetResult(true);
				return tcs.Task;
			}

			var controller = ImageBehavior.GetAnimationController(image);
			if (controller == null)
			{
				tcs.SetResult(true);
				return tcs.Task;
			}

			// Shared by both local handlers: whichever runs first sets it, completes the task and
			// detaches both handlers, so SetResult is called once.
			bool firstPlayFinished = false;
			// Example: a 30-frame GIF gives lastFrame 29; a controller that reports 0 frames gives
			// 0.
			int lastFrame = Math.Max(0, controller.FrameCount - 1);

			// 1. 只做一次播放，直到播完第一次后，暂停并显示首帧
			void MouseLeaveFirstPlay(object s, MouseEventArgs e)
			{
				// 如果还没播完过一次，就先暂停到首帧
				if (!firstPlayFinished)
				{
					// Moving the mouse off the button during the first play ends it early and
					// counts as finished.
					firstPlayFinished = true;
					controller.Pause();
					controller.GotoFrame(0);

					// 2. 第一次播完后，重新设置为无限循环（迎接未来的悬停循环播放）
					ImageBehavior.SetRepeatBehavior(image, RepeatBehavior.Forever);

					tcs.SetResult(true); // 通知外部任务：第一次播放已完成
					radioButton.MouseLeave -= MouseLeaveFirstPlay;
					controller.CurrentFrameChanged -= OnCurrentFrameChanged;
				}
			}

			// 播到最后一帧时回到首帧
			void OnCurrentFrameChanged(object s, EventArgs e)
			{
				// 如果已经播完一次，直接返回
				if (controller.CurrentFrame == lastFrame)
				{
					// The flag check stops a late frame event from completing the task a second
					// time.
					if (firstPlayFinished)
						return;
					firstPlayFinished = true;
					controller.Pause();
					controller.GotoFrame(0);

					// 第一次播完，改为无限循环
					ImageBehavior.SetRepeatBehavior(image, RepeatBehavior.Forever);

					tcs.SetResult(true); // 通知外部任务：第一次播放已完成
					radioButton.MouseLeave -= MouseLeaveFirstPlay;
					controller.CurrentFrameChanged -= OnCurrentFrameChanged;
				}
			}

			// 订阅事件
			radioButton.MouseLeave += MouseLeaveFirstPlay;
			// Both handlers are attached before Play so that no frame change is missed.
			controller.CurrentFrameChanged += OnCurrentFrameChanged;

			// 开始播放
			controller.Play();

			return tcs.Task;
		}

		/// <summary>
		/// Switches every entry point at once, so no second import or project load can begin while
		/// an import is running.
		/// </summary>
		private void SetModeSelectionEnabled(bool enabled)
		{
			rbSegment.IsEnabled = enabled;
			rbFace.IsEnabled = enabled;
			rbZone.IsEnabled = enabled;
			BrowseButton.IsEnabled = enabled;
			OpenProjectButton.IsEnabled = enabled;
		}

		/// <summary>
		/// Returns early until startup initialization is complete or while an import is running;
		/// the finally block re-enables the controls even if the import throws.
		/// </summary>
		private async void BrowseButton_Click(object sender, RoutedEventArgs e)
		{
			var mainWindow = Application.Current.MainWindow as MainWindow;
			if (mainWindow == null || !mainWindow.IsStartupInitializationCompleted)
			{
				return;
			}

			if (_isImporting) return;
			_isImporting = true;
			SetModeSelectionEnabled(false);

			try
			{
				// If this throws, the controls are still re-enabled, but the analytics event below
				// is not sent.
				await (EditingViewSolution.PreivewView as MotionTracker.EditingUI.PreviewViewModel).BrowseFilesAsync();
			}
			finally
			{
				_isImporting = false;
				SetModeSelectionEnabled(true);
			}

			// Maps the current tracking method to an event label; any other method leaves the
			// label empty and nothing is tracked.
			string controlName = "";
			switch (EditingSolution.TrackingMethod)
			{
				case SelleVan.Common.TrackingMethod.SegmentTracking:
					controlName = "TrackingMode_Segment";
					break;
				case SelleVan.Common.TrackingMethod.ZoneTracking:
					controlName = "TrackingMode_Zone";
					break;
				case SelleVan.Common.TrackingMethod.FaceTracking:
					controlName = "TrackingMode_Face";
					break;
			}

			if (!string.IsNullOrEmpty(controlName))
			{
				SelleVan.Common.GAnalyticsHelper.Instance.TrackEvent("Level 1", controlName);
			}
		}

		private void ModeRadioButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Only a left double click starts an import; single clicks fall through to normal
			// radio selection.
			if (e.ChangedButton != MouseButton.Left || e.ClickCount != 2)
				return;

			if (sender == rbSegment)
				EditingSolution.TrackingMethod = SelleVan.Common.TrackingMethod.SegmentTracking;
			else if (sender == rbFace)
				EditingSolution.TrackingMethod = SelleVan.Common.TrackingMethod.FaceTracking;
			else if (sender == rbZone)
				EditingSolution.TrackingMethod = SelleVan.Common.TrackingMethod.ZoneTracking;

			// Not awaited: BrowseButton_Click is async void and hands control back here at its
			// first await.
			BrowseButton_Click(sender, new RoutedEventArgs());
			// The event is left unhandled so the radio button still processes the press.
			e.Handled = false;
		}

		private void OpenProjectButton_Click(object sender, RoutedEventArgs e)
		{
			var mainWindow = Application.Current.MainWindow as MainWindow;
			if (mainWindow == null || !mainWindow.IsStartupInitializationCompleted)
			{
				return;
			}
			// Started without awaiting, behind the same startup check as the import path.
			ProjectManager.Instance.LoadProjectAsync();
		}
    }
}
