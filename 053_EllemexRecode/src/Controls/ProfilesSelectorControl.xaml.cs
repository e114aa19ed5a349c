/*
 * Turns a collection of devices into a device-by-device profile picker and applies the chosen
 * profile to the job list view model in DataContext. Setting Devices calls Refresh, which wraps
 * each device in a DevicePresenterWrapper that carries HandleProfileSelected, and then resizes the
 * square device buttons. Each wrapper builds a tree of section headings, nested menu headers and
 * profile entries, and rebuilds it when its device reports a Profiles change. Pressing a profile
 * entry runs its SelectCommand, which records the profile as recent and raises an event. That
 * event passes through the wrapper to HandleProfileSelected here, which updates the active jobs
 * and the current device and profile.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using Ellemex.Recode.Helper;
using Ellemex.Recode.ViewModels;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.License;
using Ellemex.Recode.Resources;

namespace Ellemex.Recode.Controls
{
	/// <summary>
	/// Interaction logic for ProfilesSelectorControl.xaml
	/// </summary>
    public partial class ProfilesSelectorControl : UserControl
    {
        /// <summary>
        /// Margin on each side of a device button, so in the width formula every button takes twice
        /// this value of horizontal space.
        /// </summary>
        private const int buttonMargin = 2;

        /// <summary>
        /// Callback signature shared by profile entries, device wrappers and this control to pass a
        /// chosen profile up the chain.
        /// </summary>
        public delegate void ProfileSelectedHandler(ProfilePresenter profile);

        /// <summary>
        /// Width of each device button, set by CalculateButtonSize; ButtonHeight is always given
        /// the same value, so the buttons are square.
        /// </summary>
        public static readonly DependencyProperty ButtonWidthProperty =
            DependencyProperty.Register("ButtonWidth", typeof(double), typeof(ProfilesSelectorControl));
        public double ButtonWidth
        {
            get { return (double)GetValue(ButtonWidthProperty); }
            set { SetValue(ButtonWidthProperty, value); }
        }

        public static readonly DependencyProperty ButtonHeightProperty =
            DependencyProperty.Register("ButtonHeight", typeof(double), typeof(ProfilesSelectorControl));
        public double ButtonHeight
        {
            get { return (double)GetValue(ButtonHeightProperty); }
            set { SetValue(ButtonHeightProperty, value); }
        }

        /// <summary>
        /// Assigning a new Devices collection rebuilds DevicesList through Refresh; the callback's
        /// first argument is the control whose property changed. Adding to or removing from the
        /// same collection does not fire it.
        /// </summary>
        public static readonly DependencyProperty DevicesProperty = DependencyProperty.Register(
            "Devices",
            typeof (ObservableCollection<DevicePresenter>),
            typeof (ProfilesSelectorControl),
            new UIPropertyMetadata((e, d) =>
                                       {
                                           if (e is ProfilesSelectorControl)
                                           {
                                               (e as ProfilesSelectorControl).Refresh();
                                           }
                                       }));

        public ObservableCollection<DevicePresenter> Devices
        {
            get { return (ObservableCollection<DevicePresenter>)GetValue(DevicesProperty); }
            set { SetValue(DevicesProperty, value); }
        }

        /// <summary>
        /// Holds one DevicePresenterWrapper per entry of Devices; every refresh replaces it as a
        /// whole instead of editing it in place.
        /// </summary>
        private new static readonly DependencyProperty DevicesListProperty = DependencyProperty.Register(
            "DevicesList",
            typeof (ObservableCollection<DevicePresenterWrapper>),
            typeof (ProfilesSelectorControl));

        private ObservableCollection<DevicePresenterWrapper> DevicesList
        {
            get { return (ObservableCollection<DevicePresenterWrapper>)GetValue(DevicesListProperty); }
            set { SetValue(DevicesListProperty, value); }
        }

        public ProfilesSelectorControl()
        {
            InitializeComponent();
        }

        public void Refresh()
        {
            RefreshInternal();
        }

        /// <summary>
        /// Rebuilds DevicesList and the button size. If anything throws, it retries exactly once
        /// with tryAgain false, and a second failure is swallowed, leaving things as the failed
        /// attempt left them.
        /// </summary>
        private void RefreshInternal(bool tryAgain = true)
        {
            try
            {
                // A null Devices makes this query throw, which sends control into the single retry
                // below.
                DevicesList = new ObservableCollection<DevicePresenterWrapper>(
                    from i in Devices
                    select new DevicePresenterWrapper(i,
                        new ProfileSelectedHandler(HandleProfileSelected)));
                CalculateButtonSize();
            }
            catch (Exception)
            {
                if (tryAgain)
                {
                    RefreshInternal(false);
                }
            }
        }

        /// <summary>
        /// Applies a chosen profile and ignores null. The steps run in order: licence gate,
        /// optional subtitle confirmation, per-job container updates, then device and profile
        /// selection. An early return in the first two steps leaves jobs and selection untouched.
        /// The same 4K gate also runs in the entry's SelectCommand before this method is reached.
        /// </summary>
        public void HandleProfileSelected(ProfilePresenter profile)
        {
            if (profile != null)
            {               
                if (JobListVMBase.Is4KProfile(profile.ProfileInfo.GUID, profile.ProfileInfo.ParentGUID))
                {
                    // When the 4K limitation cannot be consumed, the selection is abandoned before
                    // any job or selection state changes.
                    if (!LicenseHelper.ConsumeLicenseLimitation(LicenseLimitationId.Profile_MPEG_HEVC_4K))
                    return;
                }

                JobListVMBase vmBase = this.DataContext as JobListVMBase;
                if (vmBase != null)
                {
                    TranscodeFileJobListVM transcodeList = vmBase as TranscodeFileJobListVM;
                    // The user is asked about subtitles only for transcode job lists, and only
                    // when the chosen container is neither of the two MP4 formats.
                    if (transcodeList != null && (int)profile.ProfileInfo.ContainerID.ID != (int)ContainerFormats.MP4_AVC &&
                        (int)profile.ProfileInfo.ContainerID.ID != (int)ContainerFormats.MP4_AAC)
                    {
                        // Stops at the first active job with more than one embedded subtitle. Yes
                        // continues the selection for all jobs and No abandons it, so the prompt
                        // appears at most once.
                        foreach (JobVMBase item in vmBase.JobStack.ActiveJobs.Items)
                        {
                            MediaContentJobVM tmpJob = (MediaContentJobVM)item;
                            if (tmpJob.EmbededSubtitlesCount > 1)
                            {
                                if (RecodeMessageBox.ShowYesNo(StringLoader.Load("idsSwitchSubtitleConfirm"), RecodeMessageBoxCaption.Main))
                                {
                                    break;
                                }
                                else
                                {
                                    return;
                                }
                            }
                        }
                    }

                    // Every active job has its subtitle support recomputed for the new container,
                    // whether or not a prompt was shown.
                    foreach (MediaContentJobVM item in vmBase.JobStack.ActiveJobs.Items)
                    {
                        MediaContentJobVM.UpdateContainerSubtitleSupport(item, profile.ProfileInfo.ContainerID.ID);
                        //If its a transcode job specially need to set this property.
                        if (transcodeList != null)
                        {
                            item.SwitchEncoderConfirmed = true;
                        }
                    }
                    
                    // Finds the first device whose profile list holds this exact profile. If none
                    // does, the jobs are still updated but the current device and profile stay as
                    // they were.
                    var device = (from i in vmBase.AllDevices where i.Profiles.Contains(profile) select i).FirstOrDefault();                    
                    if (device != null)
                    {
                        if (vmBase.CurrentDevice != null)
                        {
                            // Clears the old device's selection flag before switching, so the old
                            // device no longer shows as selected.
                            vmBase.CurrentDevice.IsSelected = false;
                        }
                        vmBase.CurrentDevice = device;
                        // Set before CurrentProfile is assigned, so code reacting to that
                        // assignment can already see that the change came from profile selection.
                        vmBase.IsChangeBySelectProfile = true;
                        vmBase.CurrentProfile = profile;
                    }
                }
            }
        }

        private void CalculateButtonSize()
        {
            CalculateButtonSize(new Size(ActualWidth, ActualHeight));
        }

        /// <summary>
        /// Does nothing when Devices is null or empty, which keeps the last size. The width is the
        /// smaller of the six-button width and the width for the real device count, so buttons
        /// never grow past the six-button size.
        /// </summary>
        private void CalculateButtonSize(Size availableSpace)
        {
            if (Devices != null && Devices.Count > 0)
            {
                ButtonWidth = Math.Min(CalculateButtonWidth(availableSpace, 6), CalculateButtonWidth(availableSpace, Devices.Count));
                ButtonHeight = ButtonWidth;
            }
        }

        private double CalculateButtonWidth(Size availableSpace, int buttonCount)
        {
            // Splits the width into buttonCount + 1 equal parts after removing 4 units of margin
            // per button. For a width of 700, six buttons give (700 - 24) / 7 ≈ 96.6 and three
            // give (700 - 12) / 4 = 172, so three devices still get 96.6.
            var width = (availableSpace.Width - buttonCount * 2 * buttonMargin) / (buttonCount + 1);
            return width;
        }

        private void HandleSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Recomputes the button size from the event's new size on every resize.
            CalculateButtonSize(e.NewSize);
        }

        /// <summary>
        /// Raises an IsSelected change for every wrapped device so bindings read the current
        /// selection once the control is loaded.
        /// </summary>
        private void HandleLoaded(object sender, RoutedEventArgs e)
        {
            if (DevicesList != null)
            {
                foreach (var item in DevicesList)
                {
                    item.Device.ReportPropertyChanged("IsSelected");
                }
            }
        }
    }

    public class DevicePresenterWrapper : NotifyPropertyBase
    {
        /// <summary>
        /// Set at the end of SetProfiles from the new entries and headers it built.
        /// </summary>
        public bool HasNew { get; private set; }

        private ProfilesSelectorControl.ProfileSelectedHandler Handler { get; set; }
        public ObservableCollection<ProfilePresenterWrapper> Profiles { get; private set; }

        public DevicePresenter Device { get; private set; }

        public DevicePresenterWrapper(DevicePresenter device, ProfilesSelectorControl.ProfileSelectedHandler handler)
        {
            this.Handler = handler;
            Device = device;
            // Any change to the device's Profiles property rebuilds the whole tree.
            Device.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == "Profiles")
                    {
                        SetProfiles();
                    }
                };
            SetProfiles();
        }

        /// <summary>
        /// With recent profiles enabled, the tree is rebuilt first so the profile the entry's
        /// command just recorded shows in the recent section; the choice then goes on to the
        /// control.
        /// </summary>
        private void HandleProfileSelected(ProfilePresenter profile)
        {
            if (Locator.Options.DevicesAndProfilesOptions.RecentProfiles.IsRecentProfilesEnabled)
            {
                SetProfiles();
            }
            Handler(profile);
        }

        /// <summary>
        /// Builds a fresh collection in this order: an optional recent section, a universal
        /// section, an optional legacy section with an All header, then the remaining non-universal
        /// profiles nested by menu path. The Profiles setter raises nothing, so
        /// ReportPropertyChanged at the end tells bindings about the new collection.
        /// </summary>
        private void SetProfiles()
        {
            Profiles = new ObservableCollection<ProfilePresenterWrapper>();

            var isLegacy = Device != null && Device.UseUniversalLayout;
            var isUniversal = Device.Profiles.Any(i => i.ProfileInfo != null && i.ProfileInfo.IsUniversal);

            // The recent section appears only when the feature is on, the device has more profiles
            // than the recent limit and at least one recent name is stored for it. With a limit of
            // 5, for example, a device with 5 profiles never shows it.
            if (Locator.Options.DevicesAndProfilesOptions.RecentProfiles.IsRecentProfilesEnabled &&
                Device.Profiles.Count > Locator.Options.DevicesAndProfilesOptions.RecentProfiles.MaxRecentProfiles &&
                Locator.Options.DevicesAndProfilesOptions.RecentProfiles.GetProfiles(Device.Name).Any())
            {
                // This is the only heading built with isRecent true.
                Profiles.Add(new ProfilePresenterWrapper(StringLoader.Load("idsRecentlyUsed"), true, true));

                var items = from i in Device.Profiles
                            where Locator.Options.DevicesAndProfilesOptions.RecentProfiles.GetProfiles(Device.Name).Contains(i.Name)
                            orderby i.Name
                            select new ProfilePresenterWrapper_Profile(Device, i, new ProfilesSelectorControl.ProfileSelectedHandler(HandleProfileSelected));

                foreach (ProfilePresenterWrapper_Profile item in items)
                {
                    Profiles.Add(item);
                }
                // Legacy devices skip this All heading because the legacy section adds its own All
                // header later.
                if (!isLegacy)
                {
                    Profiles.Add(new ProfilePresenterWrapper(StringLoader.Load("idsAll"), true));
                }
            }

            // Universal profiles are listed flat and sorted by name, and they are left out of the
            // menu-path tree below.
            if (isUniversal)
            {
                Profiles.Add(new ProfilePresenterWrapper(StringLoader.Load("idsUniversal"), true));

                var items = from i in Device.Profiles
                    where i.ProfileInfo != null && i.ProfileInfo.IsUniversal
                    orderby i.Name
                    select new ProfilePresenterWrapper_Profile(Device, i, HandleProfileSelected);

                foreach (ProfilePresenterWrapper_Profile item in items)
                {
                    Profiles.Add(item);
                }
            }

            var currProfiles = Profiles;
            ProfilePresenterWrapper_Header legacyHeader = null;
            // For legacy devices every remaining profile goes inside one All header instead of the
            // top level, by retargeting currProfiles.
            if (isLegacy)
            {
                Profiles.Add(new ProfilePresenterWrapper(StringLoader.Load("idsLegacyProfiles"), true));
                legacyHeader = new ProfilePresenterWrapper_Header("All", StringLoader.Load("idsAll"));
                legacyHeader.Profiles = new ObservableCollection<ProfilePresenterWrapper>();
                Profiles.Add(legacyHeader);
                currProfiles = legacyHeader.Profiles;
            }

            List<ProfilePresenterWrapper_Header> headers = new List<ProfilePresenterWrapper_Header>();
            bool legacyHeaderHasNew = false;
            // Sorted by display name, which is the profile name, so headers appear in the order
            // their first profile is reached.
            foreach (var profileWrapper in from i in Device.Profiles
                                           where i.ProfileInfo == null || !i.ProfileInfo.IsUniversal
                                           select new ProfilePresenterWrapper_Profile(Device, i, new ProfilesSelectorControl.ProfileSelectedHandler(HandleProfileSelected))
                                               into i
                                               orderby i.DisplayName
                                               select i)
            {
                string menuItemPath = string.Empty;
                bool hasNew = false;
                if (profileWrapper != null && profileWrapper.Profile != null && profileWrapper.Profile.ProfileInfo != null)
                {
                    menuItemPath = profileWrapper.Profile.ProfileInfo.MenuItemPath;
                    hasNew = profileWrapper.Profile.ProfileInfo.IsNew;
                }
                ObservableCollection<ProfilePresenterWrapper> tmpProfiles = currProfiles;
                // A path such as Video->HD puts the profile under a Video header and, nested in
                // it, a Video->HD header. Headers are looked up case-insensitively by the full
                // path walked so far, so a later profile with video->HD reuses both.
                if (!string.IsNullOrEmpty(menuItemPath))
                {
                    List<string> tmpSubItemNameList = ProfilePresenterWrapper_Header.GetSubMenuItemName(menuItemPath);
                    int COUNT = tmpSubItemNameList.Count;
                    string parentPath = string.Empty;
                    for (int i = 0; i < COUNT; i++)
                    {
                        string tmpName = tmpSubItemNameList[i];
                        parentPath = ProfilePresenterWrapper_Header.MergeMenuItemPath(parentPath, tmpName);
                        int index = ProfilePresenterWrapper_Header.FindIndex(headers, parentPath);
                        ProfilePresenterWrapper_Header tmpHeader = index >= 0 ? headers[index] : new ProfilePresenterWrapper_Header(parentPath, tmpName);
                        if (index < 0)
                        {
                            tmpHeader.Profiles = new ObservableCollection<ProfilePresenterWrapper>();
                            headers.Add(tmpHeader);
                            // A new header is placed in the list the walk is currently in, so the
                            // first profile that uses a path decides where its header sits.
                            tmpProfiles.Add(tmpHeader);
                        }
                        // A new profile marks every header along its path and sets
                        // legacyHeaderHasNew, which also feeds HasNew when there is no legacy
                        // header.
                        if (hasNew)
                        {
                            legacyHeaderHasNew = true;
                            tmpHeader.HasNew = hasNew;
                        }
                        tmpProfiles = tmpHeader.Profiles;
                    }
                }
                // Profiles with no path, or with a path made only of empty segments, land directly
                // in currProfiles.
                tmpProfiles.Add(profileWrapper);
            }
            if (legacyHeader != null)
            {
                legacyHeader.HasNew = legacyHeaderHasNew;
            }
            // Only top-level profile entries and nested headers count here, so a new profile
            // listed only under recent or universal is counted directly. A top-level profile
            // with a null ProfileInfo counts as not new.
            HasNew = Profiles.Any(i => i is ProfilePresenterWrapper_Profile && ((ProfilePresenterWrapper_Profile)i).Profile.ProfileInfo != null && ((ProfilePresenterWrapper_Profile)i).Profile.ProfileInfo.IsNew) || legacyHeaderHasNew;

            ReportPropertyChanged("Profiles");
        }
    }

    /// <summary>
    /// Base entry of a profile tree. A plain instance is a text heading, and the subclasses add
    /// nested headers and selectable profiles. Only headers use Profiles, to hold their children.
    /// </summary>
    public class ProfilePresenterWrapper
    {
        public bool IsRecent { get; private set; }
        public bool IsCategory { get; private set; }
        public string DisplayName { get; private set; }

        public ObservableCollection<ProfilePresenterWrapper> Profiles { get; set; }

        public ProfilePresenterWrapper(string displayName, bool isCategory = false, bool isRecent = false)
        {
            DisplayName = displayName;
            IsCategory = isCategory;
            IsRecent = isRecent;
        }
    }

    public class ProfilePresenterWrapper_Header : ProfilePresenterWrapper
    {
        /// <summary>
        /// Separator between the levels of a menu path.
        /// </summary>
        public const string SpliteMenuItemHeader = "->";

        public bool HasNew { get; set; }
        private string _menuItemPath = string.Empty;
        public string MenuItemPath { get { return _menuItemPath; } }

        public ProfilePresenterWrapper_Header(string menuItemPath, string displayName, bool hasNew = false)
            : base(displayName)
        {
            this._menuItemPath = menuItemPath;
            this.HasNew = hasNew;
        }

        /// <summary>
        /// Compares paths by current culture rules, ignoring case.
        /// </summary>
        public bool IsSamePath(string menuItemPath)
        {
            return string.Compare(this.MenuItemPath, menuItemPath, StringComparison.CurrentCultureIgnoreCase) == 0;
        }

        /// <summary>
        /// Returns the index of the last header whose path matches, or -1 for a null list or when
        /// nothing matches.
        /// </summary>
        public static int FindIndex(List<ProfilePresenterWrapper_Header> listProfilePresenterWrapper_Header, string menuItemPath)
        {
            if (listProfilePresenterWrapper_Header != null)
            {
                for (int i = listProfilePresenterWrapper_Header.Count - 1; i >= 0; i--)
                {
                    if (listProfilePresenterWrapper_Header[i].IsSamePath(menuItemPath))
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Splits on the separator and drops empty or whitespace-only segments. Kept segments are
        /// not trimmed, so "A-&gt; B" yields "A" and " B". Null or empty input gives an empty list.
        /// </summary>
        public static List<string> GetSubMenuItemName(string path)
        {
            List<string> subNameList = new List<string>();
            if (!string.IsNullOrEmpty(path))
            {
                string[] subNames = path.Split(new string[] { ProfilePresenterWrapper_Header.SpliteMenuItemHeader }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var subName in subNames)
                {
                    if (subName != null && !string.IsNullOrEmpty(subName.Trim()))
                    {
                        subNameList.Add(subName);
                    }
                }
            }
            return subNameList;
        }

        /// <summary>
        /// Joins the two parts with the separator unless parent is empty: ("", "A") gives "A", and
        /// ("A", "B") gives "A-&gt;B".
        /// </summary>
        public static string MergeMenuItemPath(string parent, string child)
        {
            if (string.IsNullOrEmpty(parent))
            {
                return child;
            }
            return parent + SpliteMenuItemHeader + child;
        }
    }

    /// <summary>
    /// Selectable entry for one profile of one device, displayed under the profile's name.
    /// </summary>
    public class ProfilePresenterWrapper_Profile : ProfilePresenterWrapper
    {
        public ProfilePresenter Profile { get; private set; }

        private string DeviceName { get; set; }

        public ProfilePresenterWrapper_Profile(DevicePresenter device, ProfilePresenter profile, ProfilesSelectorControl.ProfileSelectedHandler handler)
            : base(profile.Name)
        {
            DeviceName = device.Name;
            Profile = profile;
            OnProfileSelected += handler;
        }

        /// <summary>
        /// Starts with an empty handler so raising it never meets a null delegate.
        /// </summary>
        private event ProfilesSelectorControl.ProfileSelectedHandler OnProfileSelected = (a) => { };
        private RelayCommand _selectCommand;
        /// <summary>
        /// Built on first access and then reused; it can always execute. Running it applies the 4K
        /// licence gate, records the profile as recent for this device, then raises
        /// OnProfileSelected. A refused licence stops it before the recent list changes.
        /// </summary>
        public System.Windows.Input.ICommand SelectCommand
        {
            get
            {
                if (_selectCommand == null)
                {
                    _selectCommand = new RelayCommand((a) =>
                            {
                                if (JobListVMBase.Is4KProfile(Profile.ProfileInfo.GUID, Profile.ProfileInfo.ParentGUID))
                                {
                                    if (!LicenseHelper.ConsumeLicenseLimitation(LicenseLimitationId.Profile_MPEG_HEVC_4K))
                                        return;
                                }

                                Locator.Options.DevicesAndProfilesOptions.RecentProfiles.AddRecent(this.DeviceName, Profile.Name);
                                OnProfileSelected(Profile);
                            }, (a) => true);
                }
                return _selectCommand;
            }
        }
    }
}
