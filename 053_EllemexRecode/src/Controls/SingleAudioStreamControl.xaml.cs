/*
 * Shows the audio settings of the first audio stream of the job view model in DataContext. Update
 * builds a new AudioProfileEditVM from the job, its encoder's default first audio, the selected
 * item's first audio stream and whether the job is an audio transcode. It sets Audio to null when
 * DataContext is not such a job or its selected item is not a stream container. It reruns on
 * DataContext changes and on the job's ProfileHasChanged, a subscription kept in subscribedVM
 * while the control is loaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.ViewModels;

namespace Ellemex.Recode.Controls
{
	/// <summary>
	/// Interaction logic for SingleAudioStreamControl.xaml
	/// </summary>
	public partial class SingleAudioStreamControl : UserControl
	{
        public static readonly DependencyProperty AudioProperty = DependencyProperty.Register(
            "Audio",
            typeof(AudioProfileEditVM),
            typeof(SingleAudioStreamControl),
            new PropertyMetadata() { });

        public AudioProfileEditVM Audio
        {
            get { return (AudioProfileEditVM)GetValue(AudioProperty); }
            set { SetValue(AudioProperty, value); }
        }

		/// <summary>
		/// The one job whose ProfileHasChanged this control is subscribed to, or null.
		/// </summary>
		private MediaContentJobVM subscribedVM;

		public SingleAudioStreamControl()
		{
			   this.InitializeComponent();
		}

        /// <summary>
        /// Reattaches only when already loaded, since before that root_Loaded does the attaching.
        /// </summary>
        private void root_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsLoaded)
            {
                AttachProfileHandler(DataContext as MediaContentJobVM);
            }
            Update();
        }

        /// <summary>
        /// Detaches first, so at most one job is subscribed at a time.
        /// </summary>
        private void AttachProfileHandler(MediaContentJobVM contentVM)
        {
            DetachProfileHandler();
            if (contentVM != null)
            {
                contentVM.ProfileHasChanged += HandleProfileHasChanged;
                subscribedVM = contentVM;
            }
        }

        private void DetachProfileHandler()
        {
            if (subscribedVM != null)
            {
                subscribedVM.ProfileHasChanged -= HandleProfileHasChanged;
                subscribedVM = null;
            }
        }

		private void Update()
		{
			MediaContentJobVM contentVM = DataContext as MediaContentJobVM;

			  if (   contentVM != null 
				  && contentVM.SelectedItem is IStreamContainer)
			  {
				  // The stream argument is null when the selected item has no audio streams.
				  this.Audio = new AudioProfileEditVM(contentVM, 
					  contentVM.Encoder.Default.FirstAudio, 
					  (contentVM.SelectedItem as IStreamContainer).AudioStreams.FirstOrDefault(),
					  contentVM is TranscodeAudioJobVM);
			  }
			  else
			  {
				  this.Audio = null;
			  }
			  
		}

		private void root_Loaded(object sender, RoutedEventArgs e)
		{
			   MediaContentJobVM contentVM = DataContext as MediaContentJobVM;
			   // A handler is attached on every Loaded and removed on Unloaded. If
			   // DataContext changes while loaded, the handler moves to the new VM.
			   AttachProfileHandler(contentVM);
		}

		private void root_Unloaded(object sender, RoutedEventArgs e)
		{
			   DetachProfileHandler();
        }

        private void HandleProfileHasChanged()
        {
            Update();
        }
	}
}
