/*
 * Collects an output folder, a file name and a video format for publishing a slideshow to a file,
 * and checks them before the dialog closes. When the window loads, it picks a default name that
 * does not match an existing file. The OK command copies the text boxes into FileName and
 * OutputFolder and calls TryGetTarget, which builds the full path and returns an ErrorCode. The
 * command then shows a message for that code, asks before overwriting an existing file, or sets
 * Target and Result and closes. Callers read Target and Result after the window closes.
 */
namespace Elnolin.Dialogs
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using Millennium.User.Library.Runtime;
    using Ellemex.Framework.UXLibrary.Controls;
    using Ellemex.Library;
    using Elnolin.Helper;
    using Elnolin.Helper.Mvvm;
    using Elnolin.Resources;
    using Elnolin.Sdk.Core;
    using Elnolin.Sdk.Dialogs;
    using Elnolin.Sdk.Helper;
    using Elnolin.Sdk.Helper.CSharpHelper;
    using Elnolin.Sdk.Mvvm;
    using Elnolin.ViewModels;
    using Elnolin.ViewModels.PhotoSlideShow;
    using Elnolin.ViewModels.Userservice;

    /// <summary>
    /// Interaction logic for PublishSlideshowToFileSettingsDialog.xaml
    /// </summary>
    public partial class PublishSlideshowToFileSettingsDialog
        : ToolWindow
    {
        #region fields
        /// <summary>
        /// Built on first read of Formats; the current item of its View sets the file extension
        /// that TryGetTarget uses.
        /// </summary>
        private System.Windows.Data.CollectionViewSource formatViewSource;
        /// <summary>
        /// Built on first read of Resolutions, over every TranscoderTargetResolution value.
        /// </summary>
        private System.Windows.Data.CollectionViewSource resolutionsViewSource;
        #endregion

        #region Ctors
        /// <summary>
        /// Defaults are computed in the Loaded handler, so the FileName and OutputFolder values
        /// assigned before the window loads are the ones it works from.
        /// </summary>
        public PublishSlideshowToFileSettingsDialog()
        {
            InitializeComponent();
            this.Loaded += self_Loaded;
        }

        /// <summary>
        /// Adds a numeric suffix to the file name until TryGetTarget no longer reports an existing
        /// file, then fills the text boxes and sets Result to Cancel as the starting outcome.
        /// </summary>
        void self_Loaded(object sender, RoutedEventArgs e)
        {
            Uri target = null;

            int count = 1;
            var orginalName = FileName;

            ErrorCode result;
            // Trace: the original name is tried first, then orginalName_1, orginalName_2 and so on
            // up to orginalName_99, where count reaches 100 and the loop stops. Any result other
            // than Existed, such as Failed for an empty folder, ends the loop at once and keeps
            // the current name.
            while ((result = TryGetTarget(out target)) == ErrorCode.Existed && count < 100)
            {
                FileName = string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}_{1}", orginalName, count++);
            }

            // The fallback runs only if orginalName_99 also exists: a GUID suffix is used, and its
            // existence is not checked again.
            if (result == ErrorCode.Existed && count >= 100)
            {
                FileName = string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}_{1}", orginalName, Guid.NewGuid());
            }

            // The text boxes are filled only after the name search, so the user sees the adjusted
            // name.
            this.txtName.Text = FileName;
            this.txtOutputFolder.Text = OutputFolder;
            // Result stays Cancel unless the OK command succeeds, so closing by Cancel or the
            // window frame reports Cancel.
            this.Result = System.Windows.MessageBoxResult.Cancel;
        }

        #endregion




        #region Properties

        /// <summary>
        /// Lazily wraps every TranscoderTargetFormat value in a collection view. CurrentItem is
        /// null only when the view has no current item, and TryGetTarget then falls back to AVC.
        /// </summary>
        public System.ComponentModel.ICollectionView Formats
        {
            get
            {
                if (this.formatViewSource == null)
                {
                    this.formatViewSource = new System.Windows.Data.CollectionViewSource()
                    {
                        Source = Enum.GetValues(typeof(TranscoderTargetFormat))
                    };
                }
                return this.formatViewSource.View;
            }
        }

        /// <summary>
        /// Lazily wraps every TranscoderTargetResolution value in a collection view, created once
        /// and reused on later reads.
        /// </summary>
        public System.ComponentModel.ICollectionView Resolutions
        {
            get
            {
                if (this.resolutionsViewSource == null)
                {
                    this.resolutionsViewSource = new System.Windows.Data.CollectionViewSource()
                    {
                        Source = Enum.GetValues(typeof(TranscoderTargetResolution))
                    };
                }
                return this.resolutionsViewSource.View;
            }
        }


        /// <summary>
        /// Before the window loads, this is the starting folder. After OK, it holds the trimmed
        /// folder text.
        /// </summary>
        public string OutputFolder { get; set; }

        /// <summary>
        /// Before the window loads, this is the base name that self_Loaded may suffix. After OK, it
        /// holds the trimmed name without an extension.
        /// </summary>
        public string FileName { get; set; }
        #endregion

        #region ICommand Properties
        /// <summary>
        /// Gets the command to execute when confirming the output settings.
        /// </summary>
        public ICommand OkCommand
        {
            get
            {
                // A new command object is built on every read of the property.
                return new GenericCommand
                {
                    CanExecuteCallback = param =>
                    {
                        // OK is enabled only while both the name box and the folder box contain
                        // non-whitespace text.
                        return !string.IsNullOrWhiteSpace(this.txtName.Text) && !string.IsNullOrWhiteSpace(this.txtOutputFolder.Text);
                    },
                    ExecuteCallback = param =>
                    {
                        if (string.IsNullOrWhiteSpace(this.txtName.Text) || string.IsNullOrWhiteSpace(this.txtName.Text))
                        {
                            return;
                        }

                        // Invalid file-name characters are checked on the untrimmed text. When one
                        // is found, the dialog stays open with the name selected for editing.
                        if (System.IO.Path.GetInvalidFileNameChars().Any(c => this.txtName.Text.Contains(c)))
                        {
                            UXMessageBox.Show(Strings.IDS_SLIDESHOWSAVEASDLG_INVALIDFILENAME);
                            txtName.SelectAll();
                            txtName.Focus();
                            return;
                        }

                        // TryGetTarget reads the properties, not the text boxes, so the trimmed
                        // values must be copied first.
                        this.FileName = txtName.Text.Trim();
                        this.OutputFolder = this.txtOutputFolder.Text.Trim();

                        Uri target = null;
                        switch (this.TryGetTarget(out target))
                        {
                            case ErrorCode.Existed:

                                // Stays null unless NeverShowAgain calls the setter lambda, so the
                                // setting below is written only when the box reports a choice.
                                bool? isAlwaysShowConfirmDialog = null;
                                if (
                                    UXMessageBox.Show(
                                        new NeverShowAgain(
                                            () => { return Properties.Settings.Default.SlideShowPublishToFileConfirmDialogHidden; },
                                            value => { isAlwaysShowConfirmDialog = value; }),
                                        null,
                                        string.Format(System.Globalization.CultureInfo.CurrentCulture, Strings.IDS_MEDIATRANSFER_FILE_EXIST, target.LocalPath),
                                        null,
                                        MessageBoxButton.YesNo,
                                        null,
                                        System.Windows.MessageBoxResult.Yes) == System.Windows.MessageBoxResult.Yes)
                                {
                                    // The setting is saved only when the reported choice differs
                                    // from the stored value, which avoids a needless Save.
                                    if (isAlwaysShowConfirmDialog.HasValue
                                        && Properties.Settings.Default.SlideShowPublishToFileConfirmDialogHidden != isAlwaysShowConfirmDialog.Value)
                                    {
                                        Properties.Settings.Default.SlideShowPublishToFileConfirmDialogHidden = isAlwaysShowConfirmDialog.Value;
                                        Properties.Settings.Default.Save();
                                    }
                                }
                                else
                                {
                                    // user choose no.
                                    this.txtName.SelectAll();
                                    this.txtName.Focus();

                                    // Clearing target makes the check below return, so the dialog
                                    // stays open and the user can pick another name.
                                    target = null;
                                }

                                break;
                            // In each error case below, TryGetTarget has already left target null,
                            // so the dialog stays open after the message and focus moves to the
                            // box at fault.
                            case ErrorCode.TooLongDirectionName:
                                UXMessageBox.Show(string.Format(System.Globalization.CultureInfo.CurrentCulture, Sdk.Resources.Strings.IDS_DIRECTORYNAME_TOOLONG, OutputFolder));
                                this.txtOutputFolder.SelectAll();
                                this.txtOutputFolder.Focus();
                                break;
                            case ErrorCode.TooLongPathName:
                                UXMessageBox.Show(string.Format(System.Globalization.CultureInfo.CurrentCulture, Sdk.Resources.Strings.IDS_PATHNAME_TOOLONG, this.FileName));
                                this.txtName.SelectAll();
                                this.txtName.Focus();
                                break;
                            case ErrorCode.UnauthorizedAccess:
                                UXMessageBox.Show(string.Format(System.Globalization.CultureInfo.CurrentCulture, Elnolin.Resources.Strings.IDS_PUBLISH_ERROR_FOLDER_PROBLEM));
                                this.txtOutputFolder.SelectAll();
                                this.txtOutputFolder.Focus();
                                break;
                            case ErrorCode.Success:
                                break;
                            default:
                                // This case is reached for Failed, which TryGetTarget returns when
                                // the folder or name is empty.
                                target = null;
                                this.txtName.SelectAll();
                                this.txtName.Focus();
                                break;
                        }

                        // Only Success, or Existed with an overwrite confirmed, reaches this point
                        // with a non-null target.
                        if (target == null)
                        {
                            return;
                        }

                        // Target and Result are set before Close, so code that runs after the
                        // window closes sees the chosen file and OK.
                        this.Target = target;
                        this.Result = System.Windows.MessageBoxResult.OK;
                        this.Close();
                    }
                };
            }
        }



        /// <summary>
        /// Gets the command to execute when cancelling the dialog.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = param =>
                    {
                        return true;
                    },
                    ExecuteCallback = param =>
                    {
                        // Closes without touching Result, which keeps the Cancel value set on
                        // load.
                        this.Close();
                    }
                };
            }
        }


        public ICommand BrowsingCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = param =>
                    {
                        return true;
                    },
                    ExecuteCallback = param =>
                    {
                        // Browsing starts in the current folder text, or in the user's My Videos
                        // folder when the box is empty. An empty selection leaves the box
                        // unchanged.
                        string selectedPath = OptionDialog.BrowseForFolder(!string.IsNullOrEmpty(this.txtOutputFolder.Text) ? this.txtOutputFolder.Text : EnvironmentExtensions.GetFolderPath(SpecialFolder.CSIDL_MYVIDEO));
                        if (!string.IsNullOrEmpty(selectedPath))
                        {
                            this.txtOutputFolder.Text = selectedPath;
                        }
                    }
                };
            }
        }


        #endregion


        #region Public function

        /// <summary>
        /// Cancel from the Loaded handler, or OK once the OK command accepts a target.
        /// </summary>
        public MessageBoxResult Result { get; private set; }
        #endregion

        #region Private function

        /// <summary>
        /// Attempts to get target.
        /// </summary>
        private ErrorCode TryGetTarget(out Uri tareget)
        {
            // Ensures the folder exists, picks an extension from the selected format, and builds
            // the target file URI. It returns Success, or Existed when the file is already there,
            // in which case tareget keeps the path for the overwrite prompt. For every other code,
            // tareget is null.
            tareget = null;
            if (string.IsNullOrEmpty(this.OutputFolder) || string.IsNullOrEmpty(this.FileName))
            {
                return ErrorCode.Failed;
            }

            try
            {
                // A missing folder is created here, so a successful check can leave a new empty
                // folder behind even if the dialog is later cancelled.
                if (!System.IO.Directory.Exists(this.OutputFolder))
                {
                    if (System.IO.Directory.CreateDirectory(this.OutputFolder) == null)
                    {
                        return ErrorCode.UnauthorizedAccess;
                    }
                }

                // AVC, which gives ".mp4", applies when no format is current.
                TranscoderTargetFormat outputFormat = TranscoderTargetFormat.AVC;
                if (this.Formats.CurrentItem != null)
                {
                    outputFormat = (TranscoderTargetFormat)this.Formats.CurrentItem;
                }

                string extension = ".mp4";
                // Example: WMV gives ".wmv" and MKV gives ".mkv". AVC and any value not listed
                // give ".mp4".
                switch (outputFormat)
                {
                    case TranscoderTargetFormat.AVI:
                        extension = ".avi";
                        break;
                    case TranscoderTargetFormat.MPEG2:
                        extension = ".mpg";
                        break;
                    case TranscoderTargetFormat.WMV:
                        extension = ".wmv";
                        break;
                    case TranscoderTargetFormat.MKV:
                        extension = ".mkv";
                        break;
                    case TranscoderTargetFormat.AVC:
                    default:
                        extension = ".mp4";
                        break;
                }

                tareget = new Uri(System.IO.Path.Combine(this.OutputFolder, this.FileName + extension));
                // If this call throws PathTooLongException, tareget is already set, so the catch
                // below reports TooLongPathName instead of TooLongDirectionName.
                System.IO.Path.GetDirectoryName(tareget.LocalPath);

                // For an existing file, tareget is left set so the caller can show its LocalPath.
                if (System.IO.File.Exists(tareget.LocalPath))
                {
                    return ErrorCode.Existed;
                }
                return ErrorCode.Success;
            }
            catch (System.IO.PathTooLongException)
            {
                // A null tareget means the exception came while checking or creating the folder,
                // so the folder is named as too long. Otherwise the full file path was too long.
                if (tareget == null)
                {
                    return ErrorCode.TooLongDirectionName;
                }

                tareget = null;

                return ErrorCode.TooLongPathName;
            }
            catch (System.Exception exception)
            {
                // Any other failure is traced and reported as UnauthorizedAccess, with tareget
                // cleared.
                Ellemex.Framework.MediaLibrary.Helper.MHStackTrace.Instance.Trace(exception);
                tareget = null;
            }

            // Reached only after the general catch, since the try block always returns otherwise.
            return ErrorCode.UnauthorizedAccess;
        }
        #endregion

        #region Public Property
        /// <summary>
        /// Stays null unless the OK command accepts a target. It then holds the full path, with its
        /// extension, of the file to write.
        /// </summary>
        public System.Uri Target { get; private set; }
        #endregion

        #region Nested types
        /// <summary>
        /// Result codes of TryGetTarget. Each one chooses a separate message and focus branch in
        /// the OK command.
        /// </summary>
        private enum ErrorCode
        {
            Success = 0,
            Failed = 1,
            UnauthorizedAccess = 2,
            TooLongPathName = 3,
            TooLongDirectionName = 4,
            Existed = 5,
        }
        #endregion
    }
}
