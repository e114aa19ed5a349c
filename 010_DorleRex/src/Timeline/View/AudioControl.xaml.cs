/*
 * Code-behind for the audio controls: it binds to the main window's audio view model. When the
 * user releases one of the three volume sliders (system, microphone or audio track), it asks the
 * view model to record a history entry holding the old and new volume. Each handler adds an entry
 * only when the two values differ, under a key that names that volume.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DorleRex.Timeline.View
{
    /// <summary>
    /// Interaction logic for AudioControl.xaml
    /// </summary>
    public partial class AudioControl : UserControl
    {
        public AudioControl()
        {
            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            // Assigned before InitializeComponent so the XAML bindings find the view model when
            // they are created.
            DataContext = mainWindow.AudioViewModel;

            InitializeComponent();
        }

        /// <summary>
        /// Handled on the tunneling preview mouse-up, so it runs before the bubbling release event
        /// reaches the slider's parts.
        /// </summary>
        private void systemVolSlider_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {


            var viewmodel = (sender as FrameworkElement).DataContext as Timeline.ViewModels.AudioViewModel;

            if (viewmodel.OldSystemVolume != viewmodel.SystemVolume)
            {
                viewmodel.AddHistory("SystemVolume", viewmodel.OldSystemVolume, viewmodel.SystemVolume);
            }
        }
        private void microphoneVolSlider_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {


            var viewmodel = (sender as FrameworkElement).DataContext as Timeline.ViewModels.AudioViewModel;

            if (viewmodel.OldMicrophoneVolume != viewmodel.MicrophoneVolume)
            {
                viewmodel.AddHistory("MicrophoneVolume", viewmodel.OldMicrophoneVolume, viewmodel.MicrophoneVolume);
            }
        }
        private void audioTrackVolSlider_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {


            var viewmodel = (sender as FrameworkElement).DataContext as Timeline.ViewModels.AudioViewModel;

            if (viewmodel.OldAudioTrackVolume != viewmodel.AudioTrackVolume)
            {
                viewmodel.AddHistory("AudioTrackVolume", viewmodel.OldAudioTrackVolume, viewmodel.AudioTrackVolume);
            }
        }


    }
}
