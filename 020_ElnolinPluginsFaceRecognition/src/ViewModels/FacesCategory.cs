/*
 * Shows face recognition in the image sidebar. FacesSidebarCategory mirrors the face groups held
 * by the shared FacesBrowsingViewModel as child items sorted by title. When licensed, it starts
 * the face scanner on a worker thread and, if the library configuration asks for it, schedules a
 * face upgrade task. FacesGroupSidebarItem and FacesGroupCategory wrap the browsing view model's
 * commands so that each passes its own group context or group key. FacesGroupCategory also loads a
 * group's face previews on the media library thread and publishes them on the UI dispatcher.
 * FacesPersonItem reference-counts rendering so that a person's key face is started and stopped
 * exactly once per transition.
 */
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.Library.Helper;
using Ellemex.MediaLibrary;
using Elnolin.Plugin.FaceScannerLib;
using Elnolin.Plugins.FaceRecognition.Helpers;
using Elnolin.Plugins.FaceRecognition.Plugin;
using Elnolin.Plugins.FaceRecognition.Properties;
using Elnolin.Plugins.FaceRecognition.Resources;
using Elnolin.Plugins.FaceRecognition.Views;
using Elnolin.Sdk;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Properties;
using Elnolin.Sdk.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ellemex.MediaLibrary.DataObjects;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using System.Windows.Media;

namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    /// <summary>
    /// Exported to the composition container and registered as a sidebar item in the image sidebar
    /// category at the person-group priority.
    /// </summary>
    [Export]
    [Elnolin.Sdk.Attributes.ExportSidebarItem(SidebarValues.ImageSidebarCategory, SidebarValues.IVPersonGroupPriority)]
    public sealed class FacesSidebarCategory : SidebarCategory, IDisposable
    {
        /// <summary>
        /// Passed to the base constructor as the category identifier; it holds the same text as
        /// AutomationIdString.
        /// </summary>
        public const string CategoryId = "Sidebar.Faces";

        public const string AutomationIdString = "Sidebar.Faces";

        /// <summary>
        /// The browsing view model is resolved from the container only on the first read of Value;
        /// every class in this file keeps its own Lazy from the same container.
        /// </summary>
        private readonly Lazy<FacesBrowsingViewModel> lazyFacesBrowsingViewModel = CompositionHelper.Default.Container.GetExport<FacesBrowsingViewModel>();

        /// <summary>
        /// Created only when the library configuration reports that the face upgrade has not been
        /// done; released and nulled in Dispose.
        /// </summary>
        private FaceUpgradeTask faceUpgradeTask;

        public FacesSidebarCategory()
        : base(CategoryId, Strings.IDS_PLUGIN_FACES_FACES, string.Empty, "MainViewMode.FaceBrowsing")
        {
            // Runs before the license check, so user settings are migrated whether or not the
            // plugin is licensed.
            UpgradeSettings();
            EntryPoint.AppShutdown += EntryPoint_AppShutdown;

            // A licensed plugin makes the category visible. Without a license, IsVisible is left
            // untouched, the category is flagged as blocked, and the upgrade and scanner start-up
            // below are skipped.
            if (FaceLicenseHelper.CheckFaceRecognitionLicense())
            {
                IsVisible = true;
            }
            else
            {
                IsBlockedByLicense = true;
            }

            ContextMenu = new FacesSidebarContextMenu();

            HasButton = true;
            // Reading CreateFaceGroupCommand forces the lazy browsing view model to be created
            // here, during construction.
            ButtonCommand = CreateFaceGroupCommand;
            // The same icon is used for both the normal and the hover state.
            ButtonIcon = ImageProvider.CreateImageSource(new Uri("pack://application:,,,/FaceRecognition;Component/Resources/Icons/creategroup_16.png"), false);
            ButtonIconHover = ImageProvider.CreateImageSource(new Uri("pack://application:,,,/FaceRecognition;Component/Resources/Icons/creategroup_16.png"), false);
            ButtonToolTip = Strings.IDS_PLUGIN_FACES_CREATEGROUP;
            // A static event subscription; it is removed in EntryPoint_AppShutdown, not in
            // Dispose.
            FacesBrowsingViewModel.FacesGroupChanged += FacesBrowsingViewModel_FacesGroupChanged;

            if (!IsBlockedByLicense)
            {
                FaceUpgradeProgressInfoViewModel.Instance.Init();
                // Runs against the local library at Normal dispatcher priority. A missing
                // configuration key means no upgrade, and only the exact value "false" starts one.
                MediaLibraries.LocalLibrary.Invoke(mediaLibrary =>
                {
                    var faceUpgradeConfig = mediaLibrary.Entities.Configuration.FirstOrDefault(item => item.Key == "LibraryUpgrade.FaceUpgradeConfig.Bool");
                    if (faceUpgradeConfig == null)
                    {
                        return;
                    }

                    if (faceUpgradeConfig.Value == "false")
                    {
                        faceUpgradeTask = new FaceUpgradeTask();
                        faceUpgradeTask.StateChanged += faceUpgradeTask_StateChanged;
                        // The view is put into upgrading state before the task is queued;
                        // faceUpgradeTask_StateChanged clears it when the task reports Finished.
                        lazyFacesBrowsingViewModel.Value.IsFaceUpgrading = true;
                        PowerManagementHelper.SetPowerManagementMode();
                        MediaLibraries.LocalLibrary.TaskScheduler.Add(faceUpgradeTask);
                    }
                }, System.Windows.Threading.DispatcherPriority.Normal);
                // Scanner start-up and group loading run on a worker from the custom thread pool,
                // not on the thread running the constructor.
                CustomThreadPool.QueueUserWorkItem(() =>
                {
                    // Subscribing before Initialize ensures that a scanner state change raised
                    // during initialization already reaches IsFaceDetecting.
                    FaceRecognitionController.Instance.FaceScannerStateChanged += FaceRecognitionController_FaceScannerStateChanged;
                    FaceRecognitionController.Instance.Initialize();
                    var groupViewModel = lazyFacesBrowsingViewModel.Value;
                    // If the view model has already loaded its groups, its current FaceGroups are
                    // copied into the sidebar. Otherwise LoadGroup is called and nothing is copied
                    // here.
                    if (groupViewModel.IsLoadGroupCalledOnce)
                    {
                        // AddGroup changes CustomItems, so the loop is posted to the application
                        // dispatcher at Background priority instead of running on the worker
                        // thread.
                        Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                        {
                            foreach (var f in groupViewModel.FaceGroups)
                            {
                                AddGroup(f);
                            };
                        }));
                    }
                    else
                    {
                        groupViewModel.LoadGroup();
                    }
                });
            }
        }

        /// <summary>
        /// Migrates user settings once, on the user-config thread. The SettingsUpgraded flag is
        /// saved after the migration, so later runs skip this block.
        /// </summary>
        private void UpgradeSettings()
        {
            try
            {
                UserConfigThreadWithDispatcher.Instance.Invoke(() =>
                {
                    if (!Settings.Default.SettingsUpgraded)
                    {
                        // ApplicationSettingsBase.Upgrade copies values from the previous
                        // application version's settings before the flag is set and saved.
                        Settings.Default.Upgrade();
                        Settings.Default.SettingsUpgraded = true;
                        Settings.Default.Save();

                        // When automatic detection is not disabled, the face instruction is marked
                        // as already displayed in the shared settings.
                        if (!Settings.Default.IsDisableAutoDetection)
                        {
                            CommonSettings.Instance.IsFaceInstructionDisplayed = true;
                            CommonSettings.Instance.Save();
                        }
                    }
                });
            }
            catch (ConfigurationErrorsException ex)
            {
                // If a corrupt configuration file is detected, it deletes the file named by the
                // inner ConfigurationErrorsException if there is one, otherwise the file named by
                // the outer exception. The error is then traced and swallowed, so the constructor
                // carries on.
                UserConfigValidation.RemoveConfigFile((ex.InnerException as ConfigurationErrorsException ?? ex).Filename);
                Trace.TraceError(ex.Message);
                Trace.TraceInformation(ex.ToString());
                MHStackTrace.Instance.Trace(ex);
            }
        }

        /// <summary>
        /// Raised on the UI dispatcher with a null sender for every state change of the upgrade
        /// task.
        /// </summary>
        public static event EventHandler<TaskStateChangedEventArgs> FaceUpgradeTaskStateChanged;

        /// <summary>
        /// Called from the task's side and posted to the dispatcher. It forwards the event first.
        /// On Finished, it resolves the view model from the container, clears IsFaceUpgrading and
        /// asks the view model to switch to the correct view.
        /// </summary>
        private static void faceUpgradeTask_StateChanged(object sender, TaskStateChangedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (FaceUpgradeTaskStateChanged != null)
                    {
                        FaceUpgradeTaskStateChanged(null, e);
                    }

                    if (e.TaskState == TaskSate.Finished)
                    {
                        var viewModel = CompositionHelper.Default.Container.GetExportedValue<FacesBrowsingViewModel>();
                        viewModel.IsFaceUpgrading = false;
                        viewModel.SwitchToCorrectView();
                    }
                }));
        }

        /// <summary>
        /// At application shutdown it stops the recognition controller and detaches from the static
        /// group event, so no further group changes reach this category.
        /// </summary>
        private void EntryPoint_AppShutdown(object sender, EventArgs args)
        {
            FaceRecognitionController.Instance.Shutdown();
            FacesBrowsingViewModel.FacesGroupChanged -= FacesBrowsingViewModel_FacesGroupChanged;
        }

        /// <summary>
        /// Dispatches on the group action; Add, Remove and Rename are handled, and any other value
        /// is ignored.
        /// </summary>
        private void FacesBrowsingViewModel_FacesGroupChanged(object sender, FacesGroupEventArgs e)
        {
            if (e.GroupAction == FacesGroupAction.Add)
            {
                AddGroup(e);
                return;
            }

            if (e.GroupAction == FacesGroupAction.Remove)
            {
                RemoveGroup(e);
                return;
            }

            if (e.GroupAction == FacesGroupAction.Rename)
            {
                RenameGroup(e);
            }
        }

        /// <summary>
        /// Null arguments are ignored; otherwise the scanner's started state drives
        /// IsFaceDetecting, which gates CancelFaceDetectingCommand.
        /// </summary>
        private void FaceRecognitionController_FaceScannerStateChanged(object sender, FaceScannerStateChangedEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            IsFaceDetecting = e.IsStarted;
        }

        private bool isFaceDetecting = false;

        /// <summary>
        /// A change notification is raised only when the value actually changes.
        /// </summary>
        public bool IsFaceDetecting
        {
            get
            {
                return isFaceDetecting;
            }
            set
            {
                if (isFaceDetecting != value)
                {
                    isFaceDetecting = value;
                    this.ReportPropertyChanged("IsFaceDetecting");
                }
            }
        }

        public override string AutomationId
        {
            get { return AutomationIdString; }
        }

        public override void OnClick()
        {
            base.OnClick();
        }

        /// <summary>
        /// Sorted insert. The index is the number of items whose title compares less than or equal
        /// to the new title in the current culture. For example, with "Anna" and "Carl", inserting
        /// "Bob" counts 1 and goes to index 1. An equal title lands after the existing one.
        /// </summary>
        private void AddItem(FacesGroupSidebarItem item)
        {
            int index = CustomItems.Count(customItem => string.Compare(customItem.SidebarTitle, item.SidebarTitle, StringComparison.CurrentCulture) <= 0);
            CustomItems.Insert(index, item);
        }

        private void AddGroup(FacesGroupEventArgs e)
        {
            AddGroup(e.GroupItem);
        }

        /// <summary>
        /// Groups with a null or empty name never get a sidebar item.
        /// </summary>
        private void AddGroup(FacesGroupViewModel group)
        {
            if (!string.IsNullOrEmpty(group.GroupName))
            {
                AddItem(new FacesGroupSidebarItem(group.GroupName, "MainViewMode.FaceBrowsing", group));
            }
        }

        /// <summary>
        /// Matches items by ItemContext.Equals against the group view model and removes only the
        /// first match. The break ends the loop right after the removal, before the enumerator
        /// would move on over the changed collection.
        /// </summary>
        private void RemoveGroup(FacesGroupEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.GroupItem.GroupName))
            {
                foreach (var item in CustomItems)
                {
                    if (item.ItemContext.Equals(e.GroupItem))
                    {
                        CustomItems.Remove(item);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Moves a renamed group's item to its sorted place. Only items whose context is a
        /// FacesGroupViewModel are compared, by current-culture GroupName against the name carried
        /// by the event.
        /// </summary>
        private void RenameGroup(FacesGroupEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.GroupItem.GroupName))
            {
                int sourceItemIndex = CustomItems.FindIndex(item => item.ItemContext is FacesGroupViewModel &&
                    string.Compare((item.ItemContext as FacesGroupViewModel).GroupName, e.GroupItem.GroupName, StringComparison.CurrentCulture) == 0);

                int nextItemIndex = CustomItems.FindIndex(item => item.ItemContext is FacesGroupViewModel &&
                    string.Compare((item.ItemContext as FacesGroupViewModel).GroupName, e.GroupItem.GroupName, StringComparison.CurrentCulture) > 0);

                // Skips the move when the item already sits in the right place. Take items Anna,
                // Bob and Dan, with the item at index 1 now named "Carl": the source is 1 and the
                // next greater name is Dan at 2, so nothing moves. Renamed "Eve": the next index
                // is -1 and the source is not last, so the move goes ahead.
                if (nextItemIndex == sourceItemIndex + 1 || (nextItemIndex < 0 && sourceItemIndex == CustomItems.Count - 1))
                {
                    return;
                }

                // The same lookup as sourceItemIndex, this time fetching the item itself.
                var item = CustomItems.FirstOrDefault(item1 => item1.ItemContext is FacesGroupViewModel &&
                                                               string.Compare((item1.ItemContext as FacesGroupViewModel).GroupName, e.GroupItem.GroupName, StringComparison.CurrentCulture) == 0);

                if (item != null)
                {
                    CustomItems.Remove(item);
                }
                // Recomputed after the removal because items behind the removed one shift down by
                // one. In the "Eve" case the list becomes Anna and Dan, nothing sorts after Eve,
                // and the item is appended, giving Anna, Dan, Eve.
                nextItemIndex = CustomItems.FindIndex(item1 => item1.ItemContext is FacesGroupViewModel
                    && string.Compare((item1.ItemContext as FacesGroupViewModel).GroupName, e.GroupItem.GroupName, StringComparison.CurrentCulture) > 0);
                if (item != null && nextItemIndex >= 0)
                {
                    CustomItems.Insert(nextItemIndex, item);
                }
                else if (item != null && nextItemIndex < 0)
                {
                    CustomItems.Insert(CustomItems.Count, item);
                }

                if (item != null && item.ItemContext != null)
                {
                    // Reselects the view for the moved item so the selection follows the renamed
                    // group.
                    MainView.TrySelectView(item.ViewMode, item.ItemContext);
                }
            }
        }

        /// <summary>
        /// Each read builds a new command. It can run only while detection is active. Running it
        /// stops the scan and clears the flag at once, without waiting for the scanner's state
        /// event.
        /// </summary>
        public ICommand CancelFaceDetectingCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = e =>
                    {
                        return IsFaceDetecting;
                    },
                    ExecuteCallback = e =>
                    {
                        FaceRecognitionController.Instance.StopScan();
                        IsFaceDetecting = false;
                    }
                };
            }
        }

        public ICommand CreateFaceGroupCommand
        {
            get
            {
                return lazyFacesBrowsingViewModel.Value.CreateEmptyFaceGroupCommand;
            }
        }

        public ICommand RemoveGroupPersonCommand
        {
            get
            {
                return lazyFacesBrowsingViewModel.Value.RemoveGroupPersonCommand;
            }
        }

        /// <summary>
        /// Releases only the upgrade task. It is called solely from Dispose with true, since this
        /// class has no finalizer.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing && faceUpgradeTask != null)
            {
                faceUpgradeTask.Dispose();
                faceUpgradeTask = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Sidebar child item for one face group, whose ItemContext is the group view model. Its
    /// wrapper commands ignore their own parameter and pass ItemContext to the matching browsing
    /// view model command.
    /// </summary>
    public class FacesGroupSidebarItem : SidebarItem
    {
        private readonly Lazy<FacesBrowsingViewModel> lazyFacesBrowsingViewModel = CompositionHelper.Default.Container.GetExport<FacesBrowsingViewModel>();
        public FacesGroupSidebarItem(string sidebarTitle, string viewMode, Object itemContext)
            : base("pack://application:,,,/FaceRecognition;Component/Resources/Icons/creategroup_16.png", viewMode, itemContext)
        {
            ContextMenu = new GroupSidebarContextMenu();
            SidebarTitle = sidebarTitle;
        }

        public static bool AllowInvalidFileNameChar { get { return false; } }

        /// <summary>
        /// A new wrapper is built on each read; both callbacks delegate to the view model's quick
        /// slideshow command with this item's group.
        /// </summary>
        public ICommand PlaySlideshowCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = parameter =>
                    {
                        return lazyFacesBrowsingViewModel.Value.QuickSlideshowCommand.CanExecute(this.ItemContext);
                    },
                    ExecuteCallback = parameter =>
                    {
                        lazyFacesBrowsingViewModel.Value.QuickSlideshowCommand.Execute(this.ItemContext);
                    }
                };
            }
        }

        public ICommand PublishCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = parameter =>
                    {
                        return lazyFacesBrowsingViewModel.Value.PublishCommand.CanExecute(this.ItemContext);
                    },
                    ExecuteCallback = parameter =>
                    {
                        lazyFacesBrowsingViewModel.Value.PublishCommand.Execute(this.ItemContext);
                    }
                };
            }
        }

        /// <summary>
        /// Returned directly, unlike the other commands here, so the caller's parameter reaches the
        /// view model command unchanged.
        /// </summary>
        public ICommand RemoveGroupPersonCommand
        {
            get
            {
                return lazyFacesBrowsingViewModel.Value.RemoveGroupPersonCommand;
            }
        }

        public ICommand RenameFaceGroupCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = parameter =>
                    {
                        return lazyFacesBrowsingViewModel.Value.RenameFaceGroupCommand.CanExecute(this.ItemContext);
                    },
                    ExecuteCallback = parameter =>
                    {
                        lazyFacesBrowsingViewModel.Value.RenameFaceGroupCommand.Execute(this.ItemContext);
                    }
                };
            }
        }

        public ICommand DeleteFaceGroupCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = parameter =>
                    {
                        return lazyFacesBrowsingViewModel.Value.DeleteFaceGroupCommand.CanExecute(this.ItemContext);
                    },
                    ExecuteCallback = parameter =>
                    {
                        lazyFacesBrowsingViewModel.Value.DeleteFaceGroupCommand.Execute(this.ItemContext);
                    }
                };
            }
        }

        /// <summary>
        /// Gets AutomationId.
        /// </summary>
        public override string AutomationId
        {
            get
            {
                return "GroupName";
            }
        }

        /// <summary>
        /// invoke delete operation
        /// </summary>
        public override void DeleteAction()
        {
            // Passes null, but the wrapper substitutes ItemContext, so the view model command
            // still receives this group.
            if (DeleteFaceGroupCommand.CanExecute(null))
            {
                DeleteFaceGroupCommand.Execute(null);
            }
        }

    }

    /// <summary>
    /// Holds a group's key and name as they were at construction, plus its face previews. The first
    /// preview supplies DefaultThumbnail and is watched for thumbnail changes.
    /// </summary>
    public class FacesGroupCategory : ViewModelBase, IDisposable
    {
        public const string CategoryId = "Sidebar.FacesGroup";

        private const int PreviewsCount = 4;

        private readonly Lazy<FacesBrowsingViewModel> lazyFacesBrowsingViewModel = CompositionHelper.Default.Container.GetExport<FacesBrowsingViewModel>();

        private long groupKey;

        private ObservableCollection<FaceItemViewModel> facePreviews;

        public long GroupKey
        {
            get
            {
                return groupKey;
            }
        }

        /// <summary>
        /// Falls back to the shared default face when there are no previews; otherwise it uses the
        /// first preview's thumbnail.
        /// </summary>
        public ImageSource DefaultThumbnail
        {
            get
            {
                if (facePreviews.Count <= 0)
                {
                    return FaceItemViewModel.DefaultFaceThumbnail;
                }

                return facePreviews[0].FaceThumbnail;
            }
        }

        /// <summary>
        /// The name comes from the argument, and only GroupKey is taken from itemContext. Previews
        /// start loading asynchronously before the constructor returns.
        /// </summary>
        public FacesGroupCategory(string groupName, FacesGroupViewModel itemContext)
        {
            if (itemContext == null)
            {
                throw new ArgumentNullException("itemContext");
            }

            GroupName = groupName;
            groupKey = itemContext.GroupKey;
            facePreviews = new ObservableCollection<FaceItemViewModel>();
            UpdateFacePreviews();
        }

        /// <summary>
        /// Reaching the finalizer reports ObjectNotDisposedError through Dispose(false); calling
        /// Dispose suppresses this.
        /// </summary>
        ~FacesGroupCategory()
        {
            Dispose(false);
        }

        /// <summary>
        /// Only the first preview is ever subscribed, so only it is unsubscribed before the list is
        /// cleared.
        /// </summary>
        private void ClearFacePreviews()
        {
            if (facePreviews.Any())
            {
                facePreviews[0].PropertyChanged -= facePreviews0_PropertyChanged;
            }

            facePreviews.Clear();
        }

        private void facePreviews0_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "FaceThumbnail")
            {
                ReportPropertyChanged("DefaultThumbnail");
            }
        }

        /// <summary>
        /// Queues a query on the library thread. It joins this group's clusters with their pictures
        /// and excludes clusters that have a ClusterUhrs_FaceDet row. AsEnumerable switches to
        /// in-memory evaluation before the FaceItemViewModel objects are built, and ToList
        /// materializes them on that thread.
        /// </summary>
        public void UpdateFacePreviews()
        {
            MediaLibraries.LocalLibrary.BeginInvoke((Ellemex.Framework.MediaLibrary.MediaLibrary mediaLibrary) =>
            {
                var groupPersonKeyFaces = (from cluster in mediaLibrary.Entities.Clusters
                                           join pic in mediaLibrary.Entities.Pictures on cluster.PictureKey equals pic.Key
                                           where cluster.GroupKey == groupKey && !mediaLibrary.Entities.ClusterUhrs_FaceDet.Any(item => item.ClusterKey == cluster.Key)
                                           select new { pic, cluster }).AsEnumerable().Select(item => new FaceItemViewModel(item.pic, new FaceTag(item.cluster))).ToList();
                        
                // Dispatcher.Invoke is synchronous, so the library thread waits until the UI
                // thread has replaced the previews.
                Application.Current.Dispatcher.Invoke(new Action(() => 
                {
                    // Clearing unsubscribes the old first preview. The new first preview is then
                    // subscribed, and DefaultThumbnail is reported even when the list ends up
                    // empty.
                    ClearFacePreviews();
                    foreach (var item in groupPersonKeyFaces)
                    {
                        facePreviews.Add(item);
                    }

                    if (facePreviews.Any())
                    {
                        facePreviews[0].PropertyChanged += facePreviews0_PropertyChanged;
                    }

                    ReportPropertyChanged("DefaultThumbnail");
                }));
            });
        }

        public string GroupName { get; private set; }

        public ObservableCollection<FaceItemViewModel> FacePreviews { get { return facePreviews; } }

        /// <summary>
        /// CanExecute is asked with null, while Execute is given this category's group key.
        /// </summary>
        public ICommand AddPersonToGroupCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = e =>
                    {
                        return lazyFacesBrowsingViewModel.Value.AddPersonToGroupCommand.CanExecute(null);
                    },
                    ExecuteCallback = e =>
                    {
                        lazyFacesBrowsingViewModel.Value.AddPersonToGroupCommand.Execute(groupKey);
                    }
                };
            }
        }

        /// <summary>
        /// Follows the same pattern: CanExecute with null, Execute with the group key.
        /// </summary>
        public ICommand AddToGroupCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = e =>
                    {
                        return lazyFacesBrowsingViewModel.Value.AddToGroupCommand.CanExecute(null);
                    },
                    ExecuteCallback = e =>
                    {
                        lazyFacesBrowsingViewModel.Value.AddToGroupCommand.Execute(groupKey);
                    }
                };
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                ClearFacePreviews();
            }
            else
            {
                this.ObjectNotDisposedError();
            }
        }
    }

    /// <summary>
    /// Sidebar wrapper for a person that exposes the key face's thumbnail and tracks rendering of
    /// that face by reference count.
    /// </summary>
    public class FacesPersonItem : ViewModelBase, IVirtualizingAware, IDisposable
    {
        private readonly Lazy<FacesBrowsingViewModel> lazyFacesBrowsingViewModel = CompositionHelper.Default.Container.GetExport<FacesBrowsingViewModel>();

        private FaceItemViewModel keyItem;

        /// <summary>
        /// Counts the reference taken at creation plus the item containers currently rendering
        /// this person. Only the 0→1 and 1→0
        /// transitions are forwarded to the key face.
        /// </summary>
        private long referenceCount;

        /// <summary>
        /// Takes one rendering reference on the key face right away. For example: created gives
        /// count 1 and the face is started; a container starts, count 2; it stops, count 1, with no
        /// stop forwarded; Dispose then resets to 0 and stops the face.
        /// </summary>
        public FacesPersonItem(FacesPersonViewModel viewModel)
        {
            if (viewModel == null)
            {
                throw new ArgumentNullException("viewModel");
            }

            this.ViewModel = viewModel;

            // Copied once; the handler below reacts only to KeyItem changes.
            this.PersonName = viewModel.PersonName;

            this.keyItem = viewModel.KeyItem;
            if (this.keyItem != null)
            {
                this.keyItem.RenderingStarted(null);
                Interlocked.Increment(ref referenceCount);
                this.keyItem.PropertyChanged += keyItem_PropertyChanged;
            }
            viewModel.PropertyChanged += viewModel_PropertyChanged;
        }

        /// <summary>
        /// When KeyItem changes while a reference is held, the rendering reference moves from the
        /// old key face to the new one. Subscriptions are swapped, and FaceThumbnail is reported,
        /// which DisableThumbnail follows.
        /// </summary>
        private void viewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "KeyItem")
            {
                if (this.keyItem == this.ViewModel.KeyItem)
                {
                    return;
                }

                // Read once, so stopping the old face and starting the new one rest on the same
                // decision.
                bool renderRefernced = Interlocked.Read(ref referenceCount) > 0;
                if (this.keyItem != null)
                {
                    if (renderRefernced)
                    {
                        this.keyItem.RenderingStopped(null);
                    }
                    this.keyItem.PropertyChanged -= keyItem_PropertyChanged;
                }

                this.keyItem = this.ViewModel.KeyItem;
                if(this.keyItem != null)
                {
                    if (renderRefernced)
                    {
                        this.keyItem.RenderingStarted(null);
                    }
                    this.keyItem.PropertyChanged += keyItem_PropertyChanged;
                }

                this.ReportPropertyChanged("FaceThumbnail");
            }
        }

        /// <summary>
        /// Any property change on the key face is reported as a FaceThumbnail change.
        /// </summary>
        private void keyItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.ReportPropertyChanged("FaceThumbnail");
        }

        ~FacesPersonItem()
        {
            Dispose(false);
        }

        public string PersonName { get; private set; }

        private FacesPersonViewModel ViewModel { get; set; }

        public ImageSource FaceThumbnail { get { return this.keyItem == null ? FaceItemViewModel.DefaultFaceThumbnail : this.keyItem.FaceThumbnail; } }

        /// <summary>
        /// Returns the same image as FaceThumbnail and is declared as depending on it.
        /// </summary>
        [PropertyDependency("FaceThumbnail")]
        public ImageSource DisableThumbnail { get { return this.FaceThumbnail; } }

        /// <summary>
        /// Both callbacks pass this person's PersonKey to the view model command.
        /// </summary>
        public ICommand MoveFaceToPersonCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = e =>
                    {
                        return lazyFacesBrowsingViewModel.Value.MoveFaceToPersonCommand.CanExecute(this.ViewModel.PersonKey);
                    },
                    ExecuteCallback = e =>
                    {
                        lazyFacesBrowsingViewModel.Value.MoveFaceToPersonCommand.Execute(this.ViewModel.PersonKey);
                    }
                };
            }
        }

        public void RenderingStarted(FrameworkElement itemContainer)
        {
            // With no key face the count is left unchanged; otherwise only the step from 0 to 1
            // starts rendering.
            if (this.keyItem != null && Interlocked.Increment(ref referenceCount) == 1)
            {
                this.keyItem.RenderingStarted(null);
            }
        }

        public void RenderingStopped(FrameworkElement itemContainer)
        {
            // Only the step from 1 to 0 stops rendering on the key face.
            if (this.keyItem != null && Interlocked.Decrement(ref referenceCount) == 0)
            {
                this.keyItem.RenderingStopped(null);
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.ViewModel.PropertyChanged -= viewModel_PropertyChanged;
                if (this.keyItem != null)
                {
                    // Exchange resets the count to zero atomically, so the stop is forwarded
                    // exactly once and only if a reference was held.
                    if (Interlocked.Exchange(ref referenceCount, 0) > 0)
                    {
                        this.keyItem.RenderingStopped(null);
                    }
                    this.keyItem.PropertyChanged -= keyItem_PropertyChanged;
                }
            }
            else
            {
                // Reached only from the finalizer; it reports that Dispose was not called.
                this.ObjectNotDisposedError();
            }
        }
        #endregion
    }

    /// <summary>
    /// Event data carrying the face item being removed.
    /// </summary>
    public class DetailCollectionItemRemovingEventArgs : EventArgs
    {
        public FaceItemViewModel RemovingItem { get; set; }
    }
}
