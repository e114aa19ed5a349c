/*
 * Lets the user choose which media kinds a folder is scanned for. IntroDialog copies the folder's
 * flags, or defaults when there is no folder, into a MediaTypeDialogViewModel that serves as
 * DataContext. OK copies the edited flags back through OutroDialog, while Cancel leaves the folder
 * untouched. MediaTypes and MediaTypesString turn the current flags into media type names. The
 * view model's IsVideoFileScanned is derived from three video sub-flags, and its setter resets
 * them.
 */
namespace Elnolin.Sdk.Dialogs
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using Helper;
    using Ellemex.Framework.UXLibrary.Controls;
    using Resources = Sdk.Resources.Strings;
    using ViewModels;
    using System.Diagnostics.CodeAnalysis;
    using SdkConstHelper.SdkEnum;
#pragma warning disable CA1823

    /// <summary>
    /// Interaction logic for MediaTypeDialog.xaml
    /// </summary>
    public partial class MediaTypeDialog
    {
        /// <summary>
        /// Starts with three names, but each read of MediaTypes adds or removes all of them from
        /// the view model flags, so the starting contents only matter until the first read.
        /// </summary>
        private ICollection<string> mediaTypes = new HashSet<string>() { "video", "music", "picture" };

        public MediaTypeDialog(IndexedFolderViewModel folder)
        {
            InitializeComponent();

            // Folder must be assigned before IntroDialog, which reads it to choose between the
            // folder's flags and the defaults.
            Folder = folder;

            if (ViewModel == null)
            {
                ViewModel = new MediaTypeDialogViewModel();
            }

            IntroDialog();

            DataContext = ViewModel;
        }

        public MediaTypeDialog()
        {
            InitializeComponent();

            if (ViewModel == null)
            {
                ViewModel = new MediaTypeDialogViewModel();
            }

            IntroDialog();

            DataContext = ViewModel;
        }

        public IndexedFolderViewModel Folder { get; set; }

        public MediaTypeDialogViewModel ViewModel { get; set; }

        public string MediaTypesString
        {
            get
            {
                // Joins the current names with commas. With the no-folder defaults the result
                // holds music, picture and video, in the set's enumeration order.
                return string.Join(",", MediaTypes.ToArray());
            }
        }

        public ICollection<string> MediaTypes
        {
            get
            {
                // Each flag adds its name when set and removes it when cleared. A HashSet ignores
                // duplicate adds and removals of absent names, so repeated reads give the same
                // set.
                if (ViewModel.IsPictureScanned)
                {
                    this.mediaTypes.Add("picture");
                }
                else
                {
                    this.mediaTypes.Remove("picture");
                }

                if (ViewModel.IsMusicScanned)
                {
                    this.mediaTypes.Add("music");
                }
                else
                {
                    this.mediaTypes.Remove("music");
                }

                if (ViewModel.IsMovieScanned)
                {
                    this.mediaTypes.Add("video/movie");
                }
                else
                {
                    this.mediaTypes.Remove("video/movie");
                }

                if (ViewModel.IsTVShowScanned)
                {
                    this.mediaTypes.Add("video/tvshow");
                }
                else
                {
                    this.mediaTypes.Remove("video/tvshow");
                }

                if (ViewModel.IsMyVideoScanned)
                {
                    this.mediaTypes.Add("video");
                }
                else
                {
                    this.mediaTypes.Remove("video");
                }

                return this.mediaTypes;
            }
        }

        private void IntroDialog()
        {
            if (ViewModel != null)
            {
                // Dispatcher.Invoke runs the copy synchronously on the UI thread, so the flags are
                // in place before DataContext is assigned.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (Folder == null)
                    {
                        ViewModel.IsVideoFileScanned = true;
                        ViewModel.IsMusicScanned = true;
                        ViewModel.IsPictureScanned = true;
                        ViewModel.IsMyVideoScanned = true;
                        ViewModel.IsMovieScanned = false;
                        ViewModel.IsTVShowScanned = false;
                    }
                    else
                    {
                        // IsVideoFileScanned is assigned first because its setter overwrites the
                        // three video sub-flags. The lines after it then restore the folder's own
                        // values for those flags.
                        ViewModel.IsVideoFileScanned = Folder.IsVideoTypeScanned;
                        ViewModel.IsMusicScanned = Folder.IsMusicScanned;
                        ViewModel.IsPictureScanned = Folder.IsPictureScanned;
                        ViewModel.IsMyVideoScanned = Folder.IsVideoScanned;
                        ViewModel.IsMovieScanned = Folder.IsVideoMovieScanned;
                        ViewModel.IsTVShowScanned = Folder.IsVideoTVShowScanned;
                    }
                });
            }
        }

        private void OutroDialog()
        {
            if (ViewModel != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // Writes back only when a folder was given. The parameterless dialog keeps its
                    // choices in the view model alone.
                    if (Folder != null)
                    {
                        Folder.IsMusicScanned = ViewModel.IsMusicScanned;
                        Folder.IsPictureScanned = ViewModel.IsPictureScanned;
                        Folder.IsVideoTypeScanned = ViewModel.IsVideoFileScanned;
                        Folder.IsVideoScanned = ViewModel.IsMyVideoScanned;
                        Folder.IsVideoMovieScanned = ViewModel.IsMovieScanned;
                        Folder.IsVideoTVShowScanned = ViewModel.IsTVShowScanned;
                    }
                });
            }
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // The flags are copied back before DialogResult is set, so the caller sees the updated
            // folder once ShowDialog returns true.
            OutroDialog();
            this.DialogResult = true;
            this.Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }

    public class MediaTypeDialogViewModel : ViewModelBase
    {
        public bool IsMusicScanned { get; set; }

        public bool IsPictureScanned { get; set; }

        public bool IsTVShowScanned { get; set; }

        public bool IsMovieScanned { get; set; }

        public bool IsMyVideoScanned { get; set; }

        /// <summary>
        /// Derived rather than stored: it is true when TV show, movie or plain video is set, so a
        /// movie-only selection gives true.
        /// </summary>
        public bool IsVideoFileScanned
        {
            get
            {
                return IsTVShowScanned || IsMovieScanned || IsMyVideoScanned;
            }

            set
            {
                // Setting true selects plain video and clears movie and TV show, while false
                // clears all three. Each change raises its notification by hand, because the
                // auto-properties do not raise one themselves.
                if (value)
                {
                    IsTVShowScanned = false;
                    ReportPropertyChanged("IsTVShowScanned");

                    IsMovieScanned = false;
                    ReportPropertyChanged("IsMovieScanned");

                    IsMyVideoScanned = true;
                    ReportPropertyChanged("IsMyVideoScanned");

                    ReportPropertyChanged("IsVideoFileScanned");
                }
                else
                {
                    IsTVShowScanned = false;
                    ReportPropertyChanged("IsTVShowScanned");

                    IsMovieScanned = false;
                    ReportPropertyChanged("IsMovieScanned");

                    IsMyVideoScanned = false;
                    ReportPropertyChanged("IsMyVideoScanned");

                    ReportPropertyChanged("IsVideoFileScanned");
                }
            }
        }

        public bool IsMovieTVShowSupported
        {
            get
            {
                // Asks LicenseHelper for a boolean license limitation, casting the SDK enum value
                // to the library's limitation id type.
                return LicenseHelper.GetLimitation((Ellemex.License.LicenseLimitationId)MediaHubSdkLicenseLimitations.LicLimId_Media_Dlna_TvShowAndMovies, Ellemex.License.GetLimitation_Flag.Boolean);
            }
        }
    }
}
