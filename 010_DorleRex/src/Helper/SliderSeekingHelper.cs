/*
 * Attached property that ties a Slider to a PlaybackController. It turns user clicking, dragging
 * or arrow-key stepping into pause, seek and resume calls. A mouse press or an arrow key first
 * asks the controller to PauseForSeeking. When that returns true, a one-time release handler is
 * hooked that resumes playback. While the main window reports a subtitle job in progress, presses
 * and key strokes are swallowed.
 */
using System;
using System.Windows;
using Slider = System.Windows.Controls.Slider;

namespace DorleRex.Helper
{
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;

    public static class SliderSeekingHelper
    {
        public static readonly DependencyProperty ControllerProperty =
            DependencyProperty.RegisterAttached("Controller",
                typeof(PlaybackController),
                typeof(SliderSeekingHelper),
                new UIPropertyMetadata(null, ControllerChanged));

        public static PlaybackController GetController(DependencyObject obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            return (PlaybackController)obj.GetValue(ControllerProperty);
        }

        public static void SetController(DependencyObject obj, PlaybackController value)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            obj.SetValue(ControllerProperty, value);
        }

        private static void ControllerChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // The owner is cast to Slider, so attaching the property to any other element throws
            // here.
            Slider slider = (Slider)obj;

            if (IsFirstValidControllerChanged(args))
            {
                Attach(slider);
            }
        }

        private static bool IsFirstValidControllerChanged(DependencyPropertyChangedEventArgs args)
        {
            // Handlers are wired only on the null-to-non-null change. Replacing one controller
            // with another, or clearing the value, neither rewires nor detaches them.
            return args.OldValue == null && args.NewValue != null;
        }

        private static void Attach(Slider slider)
        {
            slider.PreviewMouseLeftButtonDown += MediaPlayerTimeSlider_PreviewMouseLeftButtonDown;
            slider.PreviewKeyDown += MediaPlayerTimeSlider_PreviewKeyDown;
            // Registered with handledEventsToo set to true, so this runs even when the slider's
            // parts have already marked the button-up handled.
            slider.AddHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(MediaPlayerTimeSlider_MouseLeftButtonUp),
                true);
        }

        private static void MediaPlayerTimeSlider_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MainWindow parentWindow = Application.Current.MainWindow as MainWindow;
            if(parentWindow!=null&&parentWindow.SubtitleViewModel.IsSubtitleInprogress)
            {
                e.Handled = true;
                return;
            }
            // The Track is the slider part holding the thumb. A press outside it, which gives
            // track == null, still pauses but hooks no resume handler.
            Track track = ((FrameworkElement)e.OriginalSource).TryFindAncestor<Track>();
            PlaybackController controller = GetController((Slider)sender);

            if (controller != null && controller.PauseForSeeking())
            {
                if (track != null)
                {
                    // The handler removes itself on the next button-up, so each successful pause
                    // gets one resume through this path.
                    track.PreviewMouseLeftButtonUp += track_PreviewMouseLeftButtonUp;
                }
            }
        }

        private static void track_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Track track = (Track)sender;

            Slider slider = track.TryFindAncestor<Slider>();
            PlaybackController controller = GetController(slider);

            if (track != null)
            {
                track.PreviewMouseLeftButtonUp -= track_PreviewMouseLeftButtonUp;
            }
            MainWindow parentWindow = Application.Current.MainWindow as MainWindow;
            // During a subtitle job the handler has still been removed above, but seeking and Play
            // are skipped, so playback stays paused.
            if (parentWindow != null && parentWindow.SubtitleViewModel.IsSubtitleInprogress)
            {
                return;
            }

            if (controller != null && slider != null)
            {
                controller.StartToSeeking();
                controller.Play();
            }
        }

        private static void MediaPlayerTimeSlider_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Slider slider = (Slider)sender;
            if (slider != null)
            {
                PlaybackController controller = GetController(slider);
                if (controller != null)
                {
                    // This runs on every left release over the slider, including after the Track
                    // handler above. Play here only restarts a controller that is neither paused
                    // nor playing.
                    controller.StartToSeeking();

                    if (!controller.IsPaused && !controller.IsPlaying)
                    {
                        controller.Play();
                    }
                }
            }            
        }

        private static void MediaPlayerTimeSlider_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            MainWindow parentWindow = Application.Current.MainWindow as MainWindow;
            if (parentWindow != null && parentWindow.SubtitleViewModel.IsSubtitleInprogress)
            {
                e.Handled = true;
                return;
            }
            if (e.Key == Key.Left || e.Key == Key.Right)
            {
                // Only bare arrows count. With Alt, Control or Shift held, e.g. Ctrl+Right, the
                // mask is not None and the key is ignored.
                if ((e.KeyboardDevice.Modifiers & (ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Shift)) ==
                    ModifierKeys.None)
                {
                    Slider slider = ((Slider)sender);
                    PlaybackController controller = GetController(slider);

                    if (controller != null && controller.PauseForSeeking())
                    {
                        slider.PreviewKeyUp += MediaPlayerTimeSlider_PreviewKeyUp;
                    }
                }
            }
        }

        private static void MediaPlayerTimeSlider_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Left || e.Key == Key.Right)
            {
                Slider slider = ((Slider)sender);
                PlaybackController controller = GetController(slider);

                // The key-up handler is removed before resuming, so a later arrow release without
                // a new pause does not call Play.
                slider.PreviewKeyUp -= MediaPlayerTimeSlider_PreviewKeyUp;

                if (controller != null)
                {
                    controller.Play();
                }
            }
        }
    }
}
