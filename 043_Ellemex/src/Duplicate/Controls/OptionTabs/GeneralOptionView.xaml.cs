/*
 * View model for the general options tab. It copies stored application settings into private
 * fields when constructed, and bound controls edit those fields through change-notifying
 * properties. Nothing edited here reaches Properties.Settings.Default before Apply is called, so
 * leaving without Apply keeps the stored settings as they were. Apply writes only the settings
 * whose value differs, raises the static network events for the network toggles that changed, and
 * then calls UserConfigValidation.SafeSave once. Switching on either network option also reports
 * an analytics event as soon as the property is set, not at Apply.
 */
using Ellemex.Core;
using Ellemex.Core.Ux;
using Ellemex.Duplicate.Helper;
using Ellemex.Duplicate.Properties;
using Ellemex.Duplicate.Views;
using System;
using System.Windows;
using System.Windows.Input;

namespace Ellemex.Duplicate.Controls.OptionTabs
{
    public class GeneralOptionViewModel : ModelBase, IOptionsDialog
    {
        #region Private fields

        private bool isIgnoreImages;
        /// <summary>
        /// These are inclusive bounds that the MinImageSize setter enforces; they are exposed
        /// read-only through MinValueOfImageSize and MaxValueOfImageSize.
        /// </summary>
        private int minValueOfImageSize = 0;
        private int maxValueOfImageSize = 999999999;
        private int minImageSize;
        private bool isPermanentlyDelete;
        private bool isShowHiddenMessages;
        private bool isSaveLogFile;
        /// <summary>
        /// Null or empty means no folder is stored; in that case the TemporaryFolder getter
        /// substitutes the system temp path.
        /// </summary>
        private string temporaryFolder;
        private bool isShowNetworkDrives;
        private bool isShowNetwork;

        #endregion Private fields

        #region Public constructors

        public GeneralOptionViewModel()
        {
            Load();
        }

        #endregion Public constructors

        #region Public events

        /// <summary>
        /// The event is static, so subscribers hear changes applied by any instance of this view
        /// model. Apply raises it with GeneralOptionCheckboxChangedEventArgs carrying the new
        /// value.
        /// </summary>
        public static event EventHandler ShowMapNetworkDriveChanged;

        /// <summary>
        /// Static like the event above, and raised from Apply only when the IsShowNetwork setting
        /// actually changes.
        /// </summary>
        public static event EventHandler ShowNetworkChanged;

        #endregion Public events

        #region Public properties

        public Window Owner { get; set; }

        public bool IsIgnoreImages
        {
            get { return isIgnoreImages; }
            set
            {
                isIgnoreImages = value;
                NotifyPropertyChanged("IsIgnoreImages");
            }
        }

        public int MaxValueOfImageSize
        {
            get
            {
                return maxValueOfImageSize;
            }
        }

        public int MinValueOfImageSize
        {
            get
            {
                return this.minValueOfImageSize;
            }
        }

        public int MinImageSize
        {
            get { return minImageSize; }
            set
            {
                // Out-of-range values are dropped silently: setting -1 or 1000000000 leaves the
                // field unchanged and raises no notification. Load assigns the field directly, so
                // a stored value is not checked against this range.
                if (minImageSize != value && value <= maxValueOfImageSize && value >= minValueOfImageSize)
                {
                    minImageSize = value;
                    NotifyPropertyChanged("MinImageSize");
                }
            }
        }

        public bool IsPermanentlyDelete
        {
            get { return isPermanentlyDelete; }
            set
            {
                isPermanentlyDelete = value;
                NotifyPropertyChanged("IsPermanentlyDelete");
            }
        }

        public bool IsShowHiddenMessages
        {
            get
            {
                return isShowHiddenMessages;
            }

            set
            {
                if (isShowHiddenMessages != value)
                {
                    isShowHiddenMessages = value;
                    NotifyPropertyChanged("IsShowHiddenMessages");
                }
            }
        }

        public bool IsSaveLogFile
        {
            get
            {
                return isSaveLogFile;
            }

            set
            {
                if (isSaveLogFile != value)
                {
                    isSaveLogFile = value;
                    NotifyPropertyChanged("IsSaveLogFile");
                }
            }
        }

        public string TemporaryFolder
        {
            get
            {
                // The getter lazily falls back to the system temp path and stores it in the field.
                // Once this getter has run, Apply persists that path when the stored setting was
                // empty, even if the user never picked a folder.
                if (string.IsNullOrEmpty(temporaryFolder))
                {
                    temporaryFolder = System.IO.Path.GetTempPath();
                }

                return temporaryFolder;
            }

            set
            {
                temporaryFolder = value;
                NotifyPropertyChanged("TemporaryFolder");
            }
        }

        public bool IsShowNetworkDrives
        {
            get
            {
                return isShowNetworkDrives;
            }

            set
            {
                // Analytics is reported only when the option is switched on, and on every such
                // set, even if it was already on. The field is updated and notified in either
                // case.
                if (value)
                {
                    GAnalyticsHelper.TrackLevelTwoEvent("Options view", "Options", "Enable 'Show mapped network drives'");
                }
                isShowNetworkDrives = value;
                NotifyPropertyChanged("IsShowNetworkDrives");
            }
        }

        public bool IsShowNetwork
        {
            get
            {
                return isShowNetwork;
            }

            set
            {
                if (value)
                {
                    GAnalyticsHelper.TrackLevelTwoEvent("Options view", "Options", "Enable 'Show network'");
                }
                isShowNetwork = value;
                NotifyPropertyChanged("IsShowNetwork");
            }
        }

        /// <summary>
        /// A new command object is built on each read of this property, and it can always execute.
        /// </summary>
        public ICommand ChangeFolderCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = a => { return true; },
                    ExecuteCallback = parameter =>
                    {
                        var dialog = new Ellemex.Framework.Picker.TreePicker
                        {
                            Owner = Application.Current.FindActiveWindow(),
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        };
                        // Reading TemporaryFolder here seeds the picker with the system temp path
                        // when no folder is stored.
                        dialog.SelectedPath = TemporaryFolder;
                        // ShowDialog returns a nullable bool. Only an explicit true with a
                        // non-empty path replaces the folder, so cancelling keeps the current
                        // value.
                        if (dialog.ShowDialog() == true)
                        {
                            if (!string.IsNullOrEmpty(dialog.SelectedPath))
                            {
                                TemporaryFolder = dialog.SelectedPath;
                            }
                        }
                    }
                };
            }
        }
        #endregion Public properties

        #region Private methods

        private void Load()
        {
            // Fields are assigned directly, bypassing the setters, so no change notifications,
            // range checks or analytics events fire while loading.
            isIgnoreImages = Properties.Settings.Default.IsIgnoreImages;
            minImageSize = Properties.Settings.Default.IgnoreMinImageSize;
            isPermanentlyDelete = Properties.Settings.Default.IsPermanentlyDelete;
            temporaryFolder = Properties.Settings.Default.TemporaryFolder;
            isShowNetworkDrives = Properties.Settings.Default.IsShowNetworkDrives;
            isShowNetwork = Properties.Settings.Default.IsShowNetwork;
            // Migrate old settings
            Properties.Settings.Default.IsShowHiddenMessages = Properties.Settings.Default.IsShowBalloonTip;
            // The copy just above runs on every construction, so IsShowBalloonTip always overrides
            // IsShowHiddenMessages at load; Apply keeps the two settings in step by writing both.
            isShowHiddenMessages = Properties.Settings.Default.IsShowHiddenMessages;
            isSaveLogFile = Properties.Settings.Default.IsSaveLogFile;
        }

        #endregion Private methods

        #region IOptionsDialog

        /// <summary>
        /// Apply values to settings
        /// </summary>
        public void Apply()
        {
            // Each setting is written only when it differs from the stored value.
            if(Properties.Settings.Default.IsIgnoreImages != isIgnoreImages)
            {
                Properties.Settings.Default.IsIgnoreImages = isIgnoreImages;
            }
            if (Properties.Settings.Default.IgnoreMinImageSize != minImageSize)
            {
                Properties.Settings.Default.IgnoreMinImageSize = minImageSize;
            }
            if (Properties.Settings.Default.IsPermanentlyDelete != isPermanentlyDelete)
            {
                Properties.Settings.Default.IsPermanentlyDelete = isPermanentlyDelete;
            }
            if (Properties.Settings.Default.TemporaryFolder != temporaryFolder)
            {
                Properties.Settings.Default.TemporaryFolder = temporaryFolder;
            }
            if (Properties.Settings.Default.IsShowNetworkDrives != isShowNetworkDrives)
            {
                Properties.Settings.Default.IsShowNetworkDrives = isShowNetworkDrives;
                // The setting is written before the event fires, so handlers that read
                // Properties.Settings.Default see the new value. With no subscribers, nothing is
                // invoked.
                ShowMapNetworkDriveChanged?.Invoke(this, new GeneralOptionCheckboxChangedEventArgs { Value = isShowNetworkDrives});
            }

            if (Properties.Settings.Default.IsShowNetwork != isShowNetwork)
            {
                Properties.Settings.Default.IsShowNetwork = isShowNetwork;
                ShowNetworkChanged?.Invoke(this, new GeneralOptionCheckboxChangedEventArgs { Value = isShowNetwork });
            }

            if (Properties.Settings.Default.IsShowHiddenMessages != isShowHiddenMessages)
            {
                Properties.Settings.Default.IsShowHiddenMessages = isShowHiddenMessages;
                // Writing IsShowBalloonTip as well is required because Load copies it over
                // IsShowHiddenMessages; without this line the change would be lost on the next
                // construction.
                Properties.Settings.Default.IsShowBalloonTip = isShowHiddenMessages;
            }
            if (Properties.Settings.Default.IsSaveLogFile != isSaveLogFile)
            {
                Properties.Settings.Default.IsSaveLogFile = isSaveLogFile;
            }
            // Called unconditionally, even when no setting changed.
            UserConfigValidation.SafeSave();
        }

        public bool CanApply()
        {
            // Applying is always allowed here, since MinImageSize is already kept in range by its
            // setter.
            return true;
        }

        public void Revert()
        {
        }

        #endregion
    }
}
