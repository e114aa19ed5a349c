/*
 * Plays video full screen on the main window's shared VideoPlaybackViewModel. Loaded hooks
 * controller state changes and mouse clicks, and Unloaded unhooks them, closes the overlay and
 * stops any click timer. A play/pause overlay shows while playback is paused or starting. A single
 * click resumes playback once the system double-click time has passed, while a double click closes
 * the window.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using DorleRex.Helper;
using DorleRex.ViewModels;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Controls;
using DorleRex.Playback;

namespace DorleRex.View
{
	public partial class FullScreenVideoPlaybackWindow : FullScreenPlaybackWindow
	{
		/// <summary>
		/// Pending single-click timer; it is non-null only between a first click and its tick,
		/// which lets a second click recognise a double click.
		/// </summary>
		private DispatcherTimer clickTimer;

		public VideoPlaybackViewModel ViewModel
		{
			get { return DataContext as VideoPlaybackViewModel; }
		}

		public FullScreenVideoPlaybackWindow()
		{
			InitializeComponent();
			Loaded += FullScreenVideoPlaybackWindow_Loaded;
			Unloaded += FullScreenVideoPlaybackWindow_Unloaded;
			var mainWindow = Application.Current.MainWindow as MainWindow;
			DataContext = mainWindow.VideoPlaybackViewModel;
		}

		private void FullScreenVideoPlaybackWindow_Unloaded(object sender, RoutedEventArgs e)
		{
			ViewModel.CurrentPlaybackController.PropertyChanged -= Controller_PropertyChanged;
			PreviewMouseLeftButtonDown -= FullScreenVideoPlaybackWindow_PreviewMouseLeftButtonDown;
			ClosePlayPauseWindow();
			if (clickTimer != null)
			{
				clickTimer.Stop();
				clickTimer = null;
			}
		}

		void FullScreenVideoPlaybackWindow_Loaded(object sender, RoutedEventArgs e)
		{
			// Shows the overlay at once when the window opens while already paused or starting,
			// since no state change will arrive to trigger it.
			if (ViewModel.Controller.IsPaused || ViewModel.CurrentPlaybackController.MediaPlayerState == MediaPlayerState.Starting)
			{
				ShowPlayPauseWindow();
			}
			ViewModel.CurrentPlaybackController.PropertyChanged += Controller_PropertyChanged;
			PreviewMouseLeftButtonDown += FullScreenVideoPlaybackWindow_PreviewMouseLeftButtonDown;
			Focus();
		}

		private DateTime lastClickTime = DateTime.MinValue;
		void FullScreenVideoPlaybackWindow_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Example with a 500 ms double-click time: clicks at 0 and 300 ms close the window,
			// but a second click at 600 ms comes after the 500 ms tick has resumed playback and
			// starts a new timer.
			if ((DateTime.Now - lastClickTime).TotalMilliseconds < NativeMethods.GetDoubleClickTime())
			{
				if (clickTimer != null)
				{
					clickTimer.Stop();
					clickTimer = null;
					Close();
					// Reset so that a third quick click is not paired with the second as another
					// double click.
					lastClickTime = DateTime.MinValue;
				}
			}
			else
			{
				clickTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(NativeMethods.GetDoubleClickTime()) };
				clickTimer.Tick += delegate
				{
					Dispatcher.Invoke(() =>
					{
						if(clickTimer != null)
						{
							clickTimer.Stop();
							clickTimer = null;
						}
						// Only resumes playback; a single click never pauses it.
						if (ViewModel.Controller.IsPaused || ViewModel.CurrentPlaybackController.MediaPlayerState == MediaPlayerState.Starting)
						{
							ViewModel.Controller.Play();
						}
					});
				};
				clickTimer.Start();
				lastClickTime = DateTime.Now;
			}
		}

		private void Controller_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (ViewModel.IsFullScreen && e.PropertyName == "MediaPlayerState")
			{
				if (ViewModel.CurrentPlaybackController.MediaPlayerState == MediaPlayerState.Pause || ViewModel.Controller.MediaPlayerState == MediaPlayerState.Starting )
				{
					ShowPlayPauseWindow();
				}
				else
				{
					ClosePlayPauseWindow();
				}
			}
		}

		PlayPauseWindow playPauseWindow;

		protected override Panel RenderingSurfaceContainer
		{
			get
			{
				return renderingSurfaceContainer;
			}
		}

		public ICommand CloseCommand
		{
			get { return new GenericCommand
			{
				CanExecuteCallback = a => IsVisible,
				ExecuteCallback = a => Close()
			}; }
		}

		public void ClosePlayPauseWindow()
		{
			if (playPauseWindow != null)
			{
				playPauseWindow.Close();
				playPauseWindow = null;
			}
		}

		public void ShowPlayPauseWindow()
		{

			if (playPauseWindow == null)
			{
				// The overlay is created once, and setting Owner keeps it above this window.
				playPauseWindow = new PlayPauseWindow(true, DataContext);
				playPauseWindow.Owner = this;
				playPauseWindow.Show();
			}
			TaskbarControl.Focus();
		}
	}
}
