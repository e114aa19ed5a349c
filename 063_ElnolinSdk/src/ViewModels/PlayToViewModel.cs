/*
 * Presents the play-to device list and the current selection to a WPF view, backed by the shared
 * PlayToModel singleton and a dual playback controller that is set later. The constructor queues a
 * Refresh on the Dispatcher. SetDualPlaybackController then subscribes to model and controller
 * changes, starts a device list update and switches to any selected device. ModelChanged turns
 * model notifications into queued Refresh or SelectPlaybackController calls. Every property
 * notification goes through MyReportPropertyChanged, which raises it later while
 * isInReportPropertyChanged is set, so the SelectedIndex setter ignores binding write-backs it
 * causes. Indices past the model's device count mean the appended help entries, which open links
 * instead of selecting a device.
 */
namespace Elnolin.Sdk.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Input;
    using MediaController.PlayTo;
    using Ellemex.Framework.SmmContracts.MediaLibrary;
    using Ellemex.Library;
    using Ellemex.Library.Extensions;
    using Elnolin.Sdk.Dialogs;
    using Elnolin.Sdk.Helper;
    using Elnolin.Sdk.Properties;
    using Elnolin.Sdk.Resources;

    public class PlayToViewModel : NotifyPropertyChangedImplementation
    {
        /// <summary>
        /// Bound device view, replaced as a whole each time Refresh sees a changed device set; its
        /// source list may hold four extra help entries beyond the model's items.
        /// </summary>
        private ListCollectionView availableCollectionView;
        private readonly PlayToModel playTo = PlayToModel.Instance;
        /// <summary>
        /// Stays null until SetDualPlaybackController runs. IsBusy and SelectPlaybackController
        /// check for that and skip the controller while it is null.
        /// </summary>
        private IDualPlaybackController myDuallPlaybackController;
        /// <summary>
        /// True only while a queued notification is being raised; the SelectedIndex setter ignores
        /// writes made in that window.
        /// </summary>
        private bool isInReportPropertyChanged;
        /// <summary>
        /// Last model list Refresh rebuilt from. It is compared as a set, so a mere reordering of
        /// the same devices does not rebuild the view.
        /// </summary>
        private List<PlayToDeviceItem> oldItems;
        private MainViewModelBase parent;

        /// <summary>
        /// Refresh is only queued here, so it runs after the constructor returns and parent is
        /// already assigned by then.
        /// </summary>
        public PlayToViewModel(MainViewModelBase parent, PropertyChangedEventHandler propertyChangedEventHandler)
        {
            PropertyChanged += propertyChangedEventHandler;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                Refresh();
            }));
            this.parent = parent;
        }

        public IDualPlaybackController DualPlaybackController
        {
            get { return myDuallPlaybackController; }
        }

        /// <summary>
        /// The controller must not be null; each call subscribes the handlers again.
        /// </summary>
        public void SetDualPlaybackController(IDualPlaybackController dualPlaybackController)
        {
            if (dualPlaybackController == null)
                throw new ArgumentNullException("dualPlaybackController");

            myDuallPlaybackController = dualPlaybackController;

            playTo.PropertyChanged += ModelChanged;
            dualPlaybackController.PropertyChanged += DualControllerChanged;

            // Passes null arguments to ModelChanged, which queues a full Refresh rather than
            // running it now.
            UpdateDeviceList();
            SelectedItem = playTo.SelectedItem;
            // Switches immediately instead of waiting for the queued Refresh, so an existing model
            // selection takes effect as soon as a controller exists.
            if (SelectedItem != null)
            {
                dualPlaybackController.SwitchToDevice(new SwitchingContext(SelectedItem, parent.IsCurrent, null));
            }
        }

        public ListCollectionView AvailableDevicesCollectionView
        {
            get { return availableCollectionView; }
            set
            {
                availableCollectionView = value;
                MyReportPropertyChanged(nameof(AvailableDevicesCollectionView));
            }
        }

        /// <summary>
        /// The setter has three outcomes: a dialog for an IsNSP device, a help link for an index
        /// past the devices, or a switch attempt for a real device.
        /// </summary>
        public int SelectedIndex
        {
            get { return playTo.SelectedIndex; }
            set
            {
                if (isInReportPropertyChanged != true && playTo.SelectedIndex != value)
                {
                    // The model index stays unchanged, and the SelectedItem notification makes the
                    // view re-read the selection so its list snaps back.
                    if (value < playTo.Items.Count && playTo.Items[value].IsNSP)
                    {
                        EllemexStreamingPlayerDialog msg = new EllemexStreamingPlayerDialog() { Title = Strings.IDS_APP_TITLE, Owner = ApplicationExtensions.FindActiveWindow(Application.Current), IsHideNeverShowMeAgain = true };
                        msg.ShowDialog();
                        MyReportPropertyChanged(nameof(SelectedItem));
                        return;
                    }

                    // Help entries follow the devices, so subtracting the device count gives 0 to
                    // 3. With two devices, index 3 becomes OpenUrl(1). The link opens in a later
                    // dispatcher callback.
                    if (value >= playTo.Items.Count)
                    {
                        MyReportPropertyChanged(nameof(SelectedItem));

                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            OpenUrl(value - playTo.Items.Count);
                        }));
                    }
                    else
                    {
                        // Only devices that can play the kind of item now playing are stored in
                        // the model; ModelChanged reacts to the model's SelectedIndex and
                        // SelectedItem notifications.
                        if (CanSwitchingToDevicePlayWhatIsCurrentlyPlayed(playTo.Items[value]))
                        {
                            playTo.SelectedIndex = value;
                            MyReportPropertyChanged(nameof(SelectedItem));
                        }
                        else
                        {
                            // The controller is not null on this path: without a controller the
                            // compatibility check returns true and the branch above runs.
                            DualPlaybackController.HandleCannotSwitchToDevice(playTo.Items[value]);
                            MyReportPropertyChanged(nameof(SelectedItem));
                        }
                    }
                }
            }
        }

        public IPlayToDeviceItem SelectedItem
        {
            get
            {
                // For these four external-device content types the view shows the model's
                // LocalItem. The setter still writes the model's SelectedItem.
                if (parent.PlayToContentType == "ContentType.ExternalDeviceImages" || parent.PlayToContentType == "ContentType.ExternalDeviceMusic" || parent.PlayToContentType == "ContentType.ExternalDeviceQuickSlideshow" || parent.PlayToContentType == "ContentType.ExternalDeviceVideo")
                {
                    return playTo.LocalItem;
                }
                else
                {
                    return playTo.SelectedItem;
                }
            }
            set
            {
                // Writes only on a real change: null to null or an equal item does nothing, while
                // null replacing a selection counts as a change.
                if ((playTo.SelectedItem == null && value != null) ||
                    (playTo.SelectedItem != null && !playTo.SelectedItem.Equals(value)))
                {
                    playTo.SelectedItem = value;
                    MyReportPropertyChanged(nameof(SelectedItem));
                }
            }
        }

        public bool IsPlayToPossible
        {
            get { return playTo.IsPlayToPossible; }
        }

        public bool IsPlayToDisabledTemporarily
        {
            get { return playTo.IsPlayToDisabledTemporarily; }
            set { playTo.IsPlayToDisabledTemporarily = value; }
        }

        /// <summary>
        /// True while the controller is switching or the model reports busy; no controller counts
        /// as not switching. DualControllerChanged and ModelChanged raise its notifications.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                bool result = false;

                if (DualPlaybackController != null)
                {
                    if (DualPlaybackController.IsSwitching)
                    {
                        result = true;
                    }
                }

                if (result == false)
                {
                    if (playTo.IsBusy)
                    {
                        result = true;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Index 0 to 3 matches the order of the help entries added in Refresh. Cases 0 to 2 choose
        /// a separate page when the UI culture is de-DE; any other index does nothing.
        /// </summary>
        private void OpenUrl(int index)
        {
            switch (index)
            {
                case 0:
                    if (System.Globalization.CultureInfo.CurrentUICulture.Name == "de-DE")
                        Process.Start("https://knowhow.example/?p=18761&lang=de");
                    else
                        Process.Start("https://knowhow.example/?p=18216");
                    break;
                case 1:
                    if (System.Globalization.CultureInfo.CurrentUICulture.Name == "de-DE")
                        Process.Start("https://knowhow.example/?p=18070&lang=de");
                    else
                        Process.Start("https://knowhow.example/?p=15176");
                    break;
                case 2:
                    if (System.Globalization.CultureInfo.CurrentUICulture.Name == "de-DE")
                        Process.Start("https://knowhow.example/?p=18759&lang=de");
                    else
                        Process.Start("https://knowhow.example/?p=18759");
                    break;
                case 3:
                    Process.Start(GetStreamingStickUrl());
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Maps the UI culture name to a link. Both Portuguese cultures share one entry, and
        /// unlisted cultures get the same link as en-US.
        /// </summary>
        private string GetStreamingStickUrl()
        {
            string url = null;
            switch (System.Globalization.CultureInfo.CurrentUICulture.Name)
            {
                case "en-US":
                    url = "https://www.vendor.example/enu/products/streaming-stick/?vlang=enu&ct=NMH&mt=8";
                    break;
                case "cs-CZ":
                    url = "https://www.vendor.example/enu/products/streaming-stick/?vlang=cs&ct=NMH&mt=8";
                    break;
                case "de-DE":
                    url = "https://www.vendor.example/enu/products/streaming-stick/?vlang=de&ct=NMH&mt=8";
                    break;
                case "es-ES":
                    url = "https://www.vendor.example/enu/products/streaming-stick/?vlang=es&ct=NMH&mt=8";
                    break;
                case "fr-FR":
                    url = "https://www.vendor.example/enu/products/streaming-stick/?vlang=fr&ct=NMH&mt=8";
                    break;
                case "it-IT":
                    url = "https://www.vendor.example/enu/products/streaming-stick/?vlang=it&ct=NMH&mt=8";
                    break;
                case "ja-JP":
                    url = "https://www.vendor.example/enu/products/streaming-stick/?vlang=ja&ct=NMH&mt=8";
                    break;
                case "ko-KR":
                    url = "https://www.vendor.example/enu/products/streaming-stick/?vlang=Kr&ct=NMH&mt=8";
                    break;
                case "nl-NL":
                    url = "https://www.vendor.example/enu/products/streaming-stick/?vlang=nl&ct=NMH&mt=8";
                    break;
                case "pl-PL":
                    url = "https://www.vendor.example/enu/products/streaming-stick/?vlang=pl&ct=NMH&mt=8";
                    break;
                case "pt-BR":
                case "pt-PT":
                    url = "https://www.vendor.example/enu/products/streaming-stick/?vlang=br&ct=NMH&mt=8";
                    break;
                case "ru-RU":
                    url = "https://www.vendor.example/enu/products/streaming-stick/?vlang=ru&ct=NMH&mt=8";
                    break;
                case "sv-SE":
                    url = "https://www.vendor.example/enu/products/streaming-stick/?vlang=se&ct=NMH&mt=8";
                    break;
                case "zh-CN":
                    url = "https://www.vendor.example/enu/products/streaming-stick/?vlang=cn&ct=NMH&mt=8";
                    break;
                case "zh-TW":
                    url = "https://www.vendor.example/enu/products/streaming-stick/?vlang=tw&ct=NMH&mt=8";
                    break;
                default:
                    url = "https://www.vendor.example/enu/products/streaming-stick/?vlang=enu&ct=NMH&mt=8";
                    break;
            }
            return url;
        }

        /// <summary>
        /// Returns true when there is no controller, no state or no current item; otherwise the
        /// device must support the current item's media kind.
        /// </summary>
        private bool CanSwitchingToDevicePlayWhatIsCurrentlyPlayed(IPlayToDeviceItem device)
        {
            bool result = true;
            IPlaybackControllerState currentState = DualPlaybackController?.TryGetCurrentState(true);

            if (currentState != null)
            {
                MediaKind? currentItemKind = null;
                if (currentState.CurrentItem != null)
                {
                    currentItemKind = currentState.CurrentItem.MediaKind;
                }

                result = CanSwitchingToDevicePlay(device, currentItemKind);
            }

            return result;
        }

        /// <summary>
        /// With nothing playing, any device passes. With a Video item playing, a device whose
        /// PlayableMediaKinds lacks Video returns false.
        /// </summary>
        private static bool CanSwitchingToDevicePlay(IPlayToDeviceItem device, MediaKind?currrentlyPlayed)
        {
            bool result = true;
            if (currrentlyPlayed.HasValue)
            {
                result = device.PlayableMediaKinds.Contains(currrentlyPlayed.Value);
            }

            return result;
        }

        /// <summary>
        /// Needs a controller and an available selected item; Refresh calls this each time, even
        /// when the device set is unchanged.
        /// </summary>
        public void SelectPlaybackController()
        {
            if (myDuallPlaybackController != null && SelectedItem != null && SelectedItem.IsAvailable)
            {
                myDuallPlaybackController.SwitchToDevice(new SwitchingContext(SelectedItem, parent.IsCurrent, null));
                MyReportPropertyChanged(nameof(SelectedItem));
            }
        }

        public override string ToString()
        {
            return "PlayToViewModel parent:" + parent.GetType().Name + " dpc:" + Ellemex.Framework.SmmBasics.Helper.DebugHelper.DebugString(this.myDuallPlaybackController);
        }

        #region DelegateCommands

        /// <summary>
        /// A new command object is built on each read of this property.
        /// </summary>
        public ICommand RefreshDeviceList => new GenericCommand
        {
            ExecuteCallback = (a) =>
            {
                // The flag is saved once it is set, so the notice shows at most once, and only
                // when one or no devices are known.
                if (Settings.Default.IsShowStreamInfoDialog != true)
                {
                    if (PlayToModel.Instance.Items.Count <= 1)
                        Elnolin.Sdk.Dialogs.UXMessageBox.Show(Strings.IDS_DLNA_SHOWSTREAMINFODIALOG);
                    Settings.Default.IsShowStreamInfoDialog = true;
                    Settings.Default.Save();
                }

                // A missing UPnP manager leaves the command with nothing further to do.
                var upnpManager = CompositionHelper.Default.Container.GetExportedValueOrDefault<IUPnPManager>();
                if (upnpManager != null)
                {
                    upnpManager.RefreshDeviceList();
                }
            }
        };
        #endregion

        /// <summary>
        /// Calls are removed from builds without DEBUG defined, and the body is empty anyway.
        /// </summary>
        [Conditional("DEBUG")]
        private void WL(string s)
        {
        }

        private void Refresh()
        {
            var newList = playTo.Items;
            // The first run always rebuilds; later runs rebuild only when either list holds an
            // item the other lacks.
            if (oldItems == null || oldItems.Except(newList).Any() || newList.Except(oldItems).Any())
            {
                // oldItems refers to the model's list; the help entries are appended to a copy below,
                // so the next comparison sees only the devices.
                oldItems = newList;
                // The copy keeps the help entries out of the model's own list.
                var viewList = new List<PlayToDeviceItem>(newList);
                var cv = new ListCollectionView(viewList);

                // With two or fewer devices, four help entries are appended to a copy of the model's
                // list. Their order must match the cases in OpenUrl.
                if (newList.Count <= 2)
                {
                    // Help entries list only MediaKind.None and carry the cannot-find-device
                    // category, so grouping puts them together.
                    PlayToDeviceItem dummyItem1 = new PlayToDeviceItem(Strings.IDS_IN_SAME_NETWORK, "", Strings.IDS_CANNOT_FIND_DEVICE, "", "", false, false, new List<MediaKind> { MediaKind.None }, false, false, false);
                    PlayToDeviceItem dummyItem2 = new PlayToDeviceItem(Strings.IDS_INSTALL_RECEIVER_ON_SMART_TV, "", Strings.IDS_CANNOT_FIND_DEVICE, "", "", false, false, new List<MediaKind> { MediaKind.None }, false, false, false);
                    PlayToDeviceItem dummyItem3 = new PlayToDeviceItem(Strings.IDS_INSTALL_RECEIVER_ON_APPLE_TV, "", Strings.IDS_CANNOT_FIND_DEVICE, "", "", false, false, new List<MediaKind> { MediaKind.None }, false, false, false);
                    PlayToDeviceItem dummyItem4 = new PlayToDeviceItem(Strings.IDS_TRY_ELLEMEX_STREAMING_HARDWARE, "", Strings.IDS_CANNOT_FIND_DEVICE, "", "", false, false, new List<MediaKind> { MediaKind.None }, false, false, false);
                    viewList.Add(dummyItem1);
                    viewList.Add(dummyItem2);
                    viewList.Add(dummyItem3);
                    viewList.Add(dummyItem4);
                }

                // Groups the view by each item's Category property.
                cv.GroupDescriptions.Add(new PropertyGroupDescription("Category"));


                // The setter queues the property notification.
                AvailableDevicesCollectionView = cv;
            }
            // Runs whether or not the list changed, so the controller follows the current
            // selection after every model update.
            SelectPlaybackController();
        }

        private void RefreshSelectedItem()
        {
            SelectPlaybackController();
        }

        /// <summary>
        /// Both switching properties feed IsBusy. Other property names and arguments of other types
        /// are ignored.
        /// </summary>
        private void DualControllerChanged(object sender, EventArgs args)
        {
            var newArgs = args as PropertyChangedEventArgs;
            if (newArgs != null)
            {
                if (newArgs.PropertyName == nameof(myDuallPlaybackController.IsSwitching))
                {
                    MyReportPropertyChanged(nameof(IsBusy));
                }
                else if (newArgs.PropertyName == nameof(myDuallPlaybackController.SwitchingToItem))
                {
                    MyReportPropertyChanged(nameof(IsBusy));
                }
            }
        }

        /// <summary>
        /// Selection and item changes are handled in dispatcher callbacks. Busy and availability
        /// changes are relayed at once, though MyReportPropertyChanged still raises them later.
        /// </summary>
        private void ModelChanged(object sender, EventArgs args)
        {
            var newArgs = args as PropertyChangedEventArgs;
            if (newArgs != null)
            {
                if (newArgs.PropertyName == nameof(playTo.SelectedIndex))
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        RefreshSelectedItem();
                    }));
                }
                else if (newArgs.PropertyName == nameof(playTo.SelectedItem))
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        RefreshSelectedItem();
                    }));
                }
                else if (newArgs.PropertyName == nameof(playTo.Items))
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Refresh();
                    }));
                }
                else if (newArgs.PropertyName == nameof(playTo.IsBusy))
                {
                    MyReportPropertyChanged(nameof(IsBusy));
                }
                else if (newArgs.PropertyName == nameof(playTo.IsPlayToPossible))
                {
                    MyReportPropertyChanged(nameof(IsPlayToPossible));
                }
                else if (newArgs.PropertyName == nameof(playTo.IsPlayToDisabledTemporarily))
                {
                    MyReportPropertyChanged(nameof(IsPlayToDisabledTemporarily));
                }
            }
            else
            {
                // Null or non-property arguments, as sent by UpdateDeviceList, cause a full
                // Refresh.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    Refresh();
                }));
            }
        }

        /// <summary>
        /// The flag is set only around the deferred raise, not when it is queued, so setter writes
        /// made between queueing and raising still count.
        /// </summary>
        private void MyReportPropertyChanged(string propertyName)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                isInReportPropertyChanged = true;
                ReportPropertyChanged(propertyName);
                isInReportPropertyChanged = false;
            }));
        }

        private void UpdateDeviceList()
        {
            ModelChanged(null, null);
        }
    }
}
