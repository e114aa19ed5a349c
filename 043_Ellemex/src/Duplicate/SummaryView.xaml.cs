/*
 * Shows the statistics after a duplicate cleanup and sends the user on to detail views from there.
 * When the control loads, it first checks deleted items against the disk and the recycle bin. It
 * then copies per-category results from DuplicateResultsManager into dependency properties, works
 * out the show/hide flags the XAML binds to, and picks a ViewMode. Changing ViewMode swaps between
 * two child summary views that share this control as DataContext, and points ExactResult and its
 * labels at image, audio or video. The check commands rebuild the Duplicate's Items from its
 * SourceItems, keeping only members not deleted, before opening a SimilarView or ToDeleteView.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using Ellemex.Duplicate.Controls;
using Ellemex.Duplicate.Helper;
using Ellemex.Duplicate.Properties;
using Ellemex.Duplicate.Views;
using System.Threading;
using System.Threading.Tasks;

namespace Ellemex.Duplicate
{
    /// <summary>
    /// SummaryView.xaml 的交互逻辑
    /// </summary>
    public partial class SummaryView : UserControl, IViewCommon
    {
        #region Constructor and Dependency Property
        /// <summary>
        /// The scan result every part of this view reads from. InitSummary, the recycle-bin check
        /// and InitializeRemainingDuplicate all work on this one instance, and the commands hand it
        /// on to the views they open.
        /// </summary>
        private Duplicate duplicate;

        /// <summary>
        /// The two child summary views are created once here and reused by ViewMode_Changed. All
        /// data loading waits for the Loaded handler, so no result property is set until the
        /// control is in the visual tree.
        /// </summary>
        public SummaryView(Duplicate dup)
        {
            this.duplicate = dup;

            InitializeComponent();

            // The same instances are swapped into contentView on every mode change instead of
            // being recreated.
            similarSummaryView = new SimilarSummaryView();
            exactSummaryView = new ExactSummaryView();
            this.Loaded += SummaryView_Loaded;
            Title = Ellemex.Duplicate.Resources.Strings.IDS_STATISTICS;
            // Binding root for the XAML. The child summary views also get this control as
            // DataContext when first shown, so they bind to the same result properties.
            this.DataContext = this;
            App.LiveGuide.Select(2, 2, 0, 0, 3, 0, "", "");
        }

        /// <summary>
        /// Order matters here. UpdateItemsAsync must finish before InitSummary so that items
        /// restored on disk are counted. InitSummary must run before ViewMode is assigned, because
        /// the mode choice reads ExactImageResult, ExactAudioResult and ExactVideoResult, and
        /// ViewMode_Changed reads ExactResult. Loaded can fire again when the control is reattached
        /// to the tree, so currentMode carries the earlier choice over.
        /// </summary>
        private async void SummaryView_Loaded(object sender, RoutedEventArgs e)
        {
            await UpdateItemsAsync();
            InitSummary();
            Locator.SetTitleBar(IsShowMainWindowTitleBar, Title, IsShowMainWindowBackButton, IsShowRefreshButton, IsZoomVisible, IsZooming, ThumbnailSize, false, IsShowSimilarSettingCombox, IsShowViewTypeChangeButton);
            // With no exact duplicates, the similar summary is shown whatever mode was used
            // before.
            if (!duplicate.HasExactDuplicate)
            {
                currentMode = "Similar";
                this.ViewMode = currentMode;
            }
            else
            {
                // First load: pick the first scanned media type that removed files, checking
                // image, then audio, then video. Example: a scan of audio and video where only
                // videos were removed gives Exact.Video. If nothing was removed anywhere,
                // Exact.Exact is used.
                if (currentMode == string.Empty)
                {
                    if (ESScannerManager.Instance.IsScanImage && ExactImageResult.RemoveFileNum > 0)
                    {
                        currentMode = "Exact.Exact";
                    }
                    else if (ESScannerManager.Instance.IsScanAudio && ExactAudioResult.RemoveFileNum > 0)
                    {
                        currentMode = "Exact.Audio";
                    }
                    else if (ESScannerManager.Instance.IsScanVideo && ExactVideoResult.RemoveFileNum > 0)
                    {
                        currentMode = "Exact.Video";
                    }
                    else
                    {
                        currentMode = "Exact.Exact";
                    }
                    this.ViewMode = currentMode;
                }
                else
                {
                    // Reuse the mode from the previous load. WPF only calls the ViewMode change
                    // callback when the value differs, so if ViewMode already holds this value,
                    // ViewMode_Changed does not run again here.
                    this.ViewMode = currentMode;
                }
            }

            // Analytics events are sent on every Loaded, after the mode has been set.
            GAnalyticsHelper.TrackPageView("Exact Statistics view", null);
            GAnalyticsHelper.TrackLevelOneEvent("Exact Statistics view", "General", "Statistics");
        }

        /// <summary>
        /// Result shown by the exact summary. It points at one of the three media results below, is
        /// reassigned by InitSummary and ViewMode_Changed, and is what ExactRemovedCheckCommand
        /// passes to ToDeleteView.
        /// </summary>
        public static readonly DependencyProperty ExactResultProperty =
            DependencyProperty.Register("ExactResult", typeof(ItemResultTemplate), typeof(SummaryView));

        public ItemResultTemplate ExactResult
        {
            get { return (ItemResultTemplate)GetValue(ExactResultProperty); }
            set { SetValue(ExactResultProperty, value); }
        }

        /// <summary>
        /// The image, audio and video exact results are copied from DuplicateResultsManager in
        /// InitSummary. Loaded also reads their RemoveFileNum to pick the first mode.
        /// </summary>
        public static readonly DependencyProperty ExactImageResultProperty =
            DependencyProperty.Register("ExactImageResult", typeof(ItemResultTemplate), typeof(SummaryView));

        public ItemResultTemplate ExactImageResult
        {
            get { return (ItemResultTemplate)GetValue(ExactImageResultProperty); }
            set { SetValue(ExactImageResultProperty, value); }
        }

        public static readonly DependencyProperty ExactAudioResultProperty =
            DependencyProperty.Register("ExactAudioResult", typeof(ItemResultTemplate), typeof(SummaryView));

        public ItemResultTemplate ExactAudioResult
        {
            get { return (ItemResultTemplate)GetValue(ExactAudioResultProperty); }
            set { SetValue(ExactAudioResultProperty, value); }
        }

        public static readonly DependencyProperty ExactVideoResultProperty =
            DependencyProperty.Register("ExactVideoResult", typeof(ItemResultTemplate), typeof(SummaryView));

        public ItemResultTemplate ExactVideoResult
        {
            get { return (ItemResultTemplate)GetValue(ExactVideoResultProperty); }
            set { SetValue(ExactVideoResultProperty, value); }
        }

        /// <summary>
        /// Kept sizes and counts of the six similar categories added together in InitSummary; it
        /// carries no removed values.
        /// </summary>
        public static readonly DependencyProperty SimilarKeptResultProperty =
            DependencyProperty.Register("SimilarKeptResult", typeof(ItemResultTemplate), typeof(SummaryView));

        public ItemResultTemplate SimilarKeptResult
        {
            get { return (ItemResultTemplate)GetValue(SimilarKeptResultProperty); }
            set { SetValue(SimilarKeptResultProperty, value); }
        }

        /// <summary>
        /// Removed sizes and counts of the six similar categories added together, plus their
        /// removed items joined into one list. Built in InitSummary and passed to ToDeleteView by
        /// SimilarRemovedCheckCommand.
        /// </summary>
        public static readonly DependencyProperty SimilarRemovedResultProperty =
            DependencyProperty.Register("SimilarRemovedResult", typeof(ItemResultTemplate), typeof(SummaryView));

        public ItemResultTemplate SimilarRemovedResult
        {
            get { return (ItemResultTemplate)GetValue(SimilarRemovedResultProperty); }
            set { SetValue(SimilarRemovedResultProperty, value); }
        }

        /// <summary>
        /// Each similar category result is taken straight from DuplicateResultsManager in
        /// InitSummary. Their sizes drive the IsShowSimilar flags and the two combined results
        /// above.
        /// </summary>
        public static readonly DependencyProperty LocationResultProperty =
            DependencyProperty.Register("LocationResult", typeof(ItemResultTemplate), typeof(SummaryView));

        public ItemResultTemplate LocationResult
        {
            get { return (ItemResultTemplate)GetValue(LocationResultProperty); }
            set { SetValue(LocationResultProperty, value); }
        }

        public static readonly DependencyProperty MotiveResultProperty =
            DependencyProperty.Register("MotiveResult", typeof(ItemResultTemplate), typeof(SummaryView));

        public ItemResultTemplate MotiveResult
        {
            get { return (ItemResultTemplate)GetValue(MotiveResultProperty); }
            set { SetValue(MotiveResultProperty, value); }
        }

        public static readonly DependencyProperty OtherResultProperty =
            DependencyProperty.Register("OtherResult", typeof(ItemResultTemplate), typeof(SummaryView));

        public ItemResultTemplate OtherResult
        {
            get { return (ItemResultTemplate)GetValue(OtherResultProperty); }
            set { SetValue(OtherResultProperty, value); }
        }

        public static readonly DependencyProperty ResizedResultProperty =
            DependencyProperty.Register("ResizedResult", typeof(ItemResultTemplate), typeof(SummaryView));

        public ItemResultTemplate ResizedResult
        {
            get { return (ItemResultTemplate)GetValue(ResizedResultProperty); }
            set { SetValue(ResizedResultProperty, value); }
        }

        public static readonly DependencyProperty SeriesResultProperty =
            DependencyProperty.Register("SeriesResult", typeof(ItemResultTemplate), typeof(SummaryView));

        public ItemResultTemplate SeriesResult
        {
            get { return (ItemResultTemplate)GetValue(SeriesResultProperty); }
            set { SetValue(SeriesResultProperty, value); }
        }

        public static readonly DependencyProperty FormatsResultProperty =
            DependencyProperty.Register("FormatsResult", typeof(ItemResultTemplate), typeof(SummaryView));

        public ItemResultTemplate FormatsResult
        {
            get { return (ItemResultTemplate)GetValue(FormatsResultProperty); }
            set { SetValue(FormatsResultProperty, value); }
        }

        /// <summary>
        /// Visibility flags bound by the XAML. All start false and are set only in InitSummary and,
        /// for the exact ones, again in ViewMode_Changed, so every section stays hidden before the
        /// first load.
        /// </summary>
        public static readonly DependencyProperty IsShowExactSummaryProperty =
            DependencyProperty.Register("IsShowExactSummary", typeof(bool), typeof(SummaryView), new PropertyMetadata(false));

        public bool IsShowExactSummary
        {
            get { return (bool)GetValue(IsShowExactSummaryProperty); }
            set { SetValue(IsShowExactSummaryProperty, value); }
        }

        public static readonly DependencyProperty IsShowSimilarSummaryProperty =
            DependencyProperty.Register("IsShowSimilarSummary", typeof(bool), typeof(SummaryView), new PropertyMetadata(false));

        public bool IsShowSimilarSummary
        {
            get { return (bool)GetValue(IsShowSimilarSummaryProperty); }
            set { SetValue(IsShowSimilarSummaryProperty, value); }
        }

        /// <summary>
        /// Also the CanExecute source of ExactRemovedCheckCommand, so the removed-files link is
        /// disabled when the shown exact result removed zero bytes.
        /// </summary>
        public static readonly DependencyProperty IsShowExactRemoveProperty =
            DependencyProperty.Register("IsShowExactRemove", typeof(bool), typeof(SummaryView), new PropertyMetadata(false));

        public bool IsShowExactRemove
        {
            get { return (bool)GetValue(IsShowExactRemoveProperty); }
            set { SetValue(IsShowExactRemoveProperty, value); }
        }

        public static readonly DependencyProperty IsShowExactKeptProperty =
            DependencyProperty.Register("IsShowExactKept", typeof(bool), typeof(SummaryView), new PropertyMetadata(false));

        public bool IsShowExactKept
        {
            get { return (bool)GetValue(IsShowExactKeptProperty); }
            set { SetValue(IsShowExactKeptProperty, value); }
        }

        public static readonly DependencyProperty IsShowExactRemainingProperty =
            DependencyProperty.Register("IsShowExactRemaining", typeof(bool), typeof(SummaryView), new PropertyMetadata(false));

        public bool IsShowExactRemaining
        {
            get { return (bool)GetValue(IsShowExactRemainingProperty); }
            set { SetValue(IsShowExactRemainingProperty, value); }
        }

        /// <summary>
        /// Also the CanExecute source of SimilarRemovedCheckCommand.
        /// </summary>
        public static readonly DependencyProperty IsShowSimilarRemoveProperty =
            DependencyProperty.Register("IsShowSimilarRemove", typeof(bool), typeof(SummaryView), new PropertyMetadata(false));

        public bool IsShowSimilarRemove
        {
            get { return (bool)GetValue(IsShowSimilarRemoveProperty); }
            set { SetValue(IsShowSimilarRemoveProperty, value); }
        }

        public static readonly DependencyProperty IsShowSimilarLocationProperty =
            DependencyProperty.Register("IsShowSimilarLocation", typeof(bool), typeof(SummaryView), new PropertyMetadata(false));

        public bool IsShowSimilarLocation
        {
            get { return (bool)GetValue(IsShowSimilarLocationProperty); }
            set { SetValue(IsShowSimilarLocationProperty, value); }
        }

        public static readonly DependencyProperty IsShowSimilarMotiveProperty =
            DependencyProperty.Register("IsShowSimilarMotive", typeof(bool), typeof(SummaryView), new PropertyMetadata(false));

        public bool IsShowSimilarMotive
        {
            get { return (bool)GetValue(IsShowSimilarMotiveProperty); }
            set { SetValue(IsShowSimilarMotiveProperty, value); }
        }

        public static readonly DependencyProperty IsShowSimilarResizedProperty =
            DependencyProperty.Register("IsShowSimilarResized", typeof(bool), typeof(SummaryView), new PropertyMetadata(false));

        public bool IsShowSimilarResized
        {
            get { return (bool)GetValue(IsShowSimilarResizedProperty); }
            set { SetValue(IsShowSimilarResizedProperty, value); }
        }

        public static readonly DependencyProperty IsShowSimilarFormatsProperty =
            DependencyProperty.Register("IsShowSimilarFormats", typeof(bool), typeof(SummaryView), new PropertyMetadata(false));

        public bool IsShowSimilarFormats
        {
            get { return (bool)GetValue(IsShowSimilarFormatsProperty); }
            set { SetValue(IsShowSimilarFormatsProperty, value); }
        }

        public static readonly DependencyProperty IsShowSimilarSeriesProperty =
            DependencyProperty.Register("IsShowSimilarSeries", typeof(bool), typeof(SummaryView), new PropertyMetadata(false));

        public bool IsShowSimilarSeries
        {
            get { return (bool)GetValue(IsShowSimilarSeriesProperty); }
            set { SetValue(IsShowSimilarSeriesProperty, value); }
        }

        public static readonly DependencyProperty IsShowSimilarOtherProperty =
            DependencyProperty.Register("IsShowSimilarOther", typeof(bool), typeof(SummaryView), new PropertyMetadata(false));

        public bool IsShowSimilarOther
        {
            get { return (bool)GetValue(IsShowSimilarOtherProperty); }
            set { SetValue(IsShowSimilarOtherProperty, value); }
        }

        /// <summary>
        /// Heading of the exact summary. ViewMode_Changed sets it together with KeepDuplicateString
        /// and RemoveDuplicateString from the resource strings for the chosen media type. In
        /// Similar mode all three keep whatever they held before.
        /// </summary>
        public static readonly DependencyProperty SummaryTitleProperty =
           DependencyProperty.Register("SummaryTitle", typeof(string), typeof(SummaryView));

        public string SummaryTitle
        {
            get { return (string)GetValue(SummaryTitleProperty); }
            set { SetValue(SummaryTitleProperty, value); }
        }

        public static readonly DependencyProperty KeepDuplicateStringProperty =
           DependencyProperty.Register("KeepDuplicateString", typeof(string), typeof(SummaryView), new PropertyMetadata(string.Empty));

        public string KeepDuplicateString
        {
            get { return (string)GetValue(KeepDuplicateStringProperty); }
            set { SetValue(KeepDuplicateStringProperty, value); }
        }

        public static readonly DependencyProperty RemoveDuplicateStringProperty =
           DependencyProperty.Register("RemoveDuplicateString", typeof(string), typeof(SummaryView), new PropertyMetadata(string.Empty));

        public string RemoveDuplicateString
        {
            get { return (string)GetValue(RemoveDuplicateStringProperty); }
            set { SetValue(RemoveDuplicateStringProperty, value); }
        }

        /// <summary>
        /// True when at least one source group of the matching similar mode still has duplicates.
        /// Unlike the IsShowSimilar flags, which look at kept sizes, these are computed from the
        /// groups in InitSummary.
        /// </summary>
        public static readonly DependencyProperty IsLocationHasDuplicateProperty =
           DependencyProperty.Register("IsLocationHasDuplicate", typeof(bool), typeof(SummaryView), new PropertyMetadata(false));

        public bool IsLocationHasDuplicate
        {
            get { return (bool)GetValue(IsLocationHasDuplicateProperty); }
            set { SetValue(IsLocationHasDuplicateProperty, value); }
        }

        public static readonly DependencyProperty IsFormatsHasDuplicateProperty =
           DependencyProperty.Register("IsFormatsHasDuplicate", typeof(bool), typeof(SummaryView), new PropertyMetadata(false));

        public bool IsFormatsHasDuplicate
        {
            get { return (bool)GetValue(IsFormatsHasDuplicateProperty); }
            set { SetValue(IsFormatsHasDuplicateProperty, value); }
        }

        public static readonly DependencyProperty IsResizedHasDuplicateProperty =
           DependencyProperty.Register("IsResizedHasDuplicate", typeof(bool), typeof(SummaryView), new PropertyMetadata(false));

        public bool IsResizedHasDuplicate
        {
            get { return (bool)GetValue(IsResizedHasDuplicateProperty); }
            set { SetValue(IsResizedHasDuplicateProperty, value); }
        }

        public static readonly DependencyProperty IsMotiveHasDuplicateProperty =
           DependencyProperty.Register("IsMotiveHasDuplicate", typeof(bool), typeof(SummaryView), new PropertyMetadata(false));

        public bool IsMotiveHasDuplicate
        {
            get { return (bool)GetValue(IsMotiveHasDuplicateProperty); }
            set { SetValue(IsMotiveHasDuplicateProperty, value); }
        }

        public static readonly DependencyProperty IsSeriesHasDuplicateProperty =
           DependencyProperty.Register("IsSeriesHasDuplicate", typeof(bool), typeof(SummaryView), new PropertyMetadata(false));

        public bool IsSeriesHasDuplicate
        {
            get { return (bool)GetValue(IsSeriesHasDuplicateProperty); }
            set { SetValue(IsSeriesHasDuplicateProperty, value); }
        }

        public static readonly DependencyProperty IsOtherHasDuplicateProperty =
           DependencyProperty.Register("IsOtherHasDuplicate", typeof(bool), typeof(SummaryView), new PropertyMetadata(false));

        public bool IsOtherHasDuplicate
        {
            get { return (bool)GetValue(IsOtherHasDuplicateProperty); }
            set { SetValue(IsOtherHasDuplicateProperty, value); }
        }

        /// <summary>
        /// OR of the six per-category HasDuplicate flags.
        /// </summary>
        public static readonly DependencyProperty IsSimilarHasDuplicateProperty =
           DependencyProperty.Register("IsSimilarHasDuplicate", typeof(bool), typeof(SummaryView), new PropertyMetadata(false));

        public bool IsSimilarHasDuplicate
        {
            get { return (bool)GetValue(IsSimilarHasDuplicateProperty); }
            set { SetValue(IsSimilarHasDuplicateProperty, value); }
        }

        /// <summary>
        /// Every command getter builds a new GenericCommand each time it is read. The callbacks
        /// capture this view and read its state when they run, not when they are created. This one
        /// opens the deletion list for whichever media result ExactResult points at.
        /// </summary>
        public ICommand ExactRemovedCheckCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = a => IsShowExactRemove,
                    ExecuteCallback = parameter =>
                    {
                        App.LiveGuide.Select(2, 2, 8, 0, 4, 0, "", "");
                        Locator.setMainView(new ToDeleteView(duplicate, ExactResult));
                    }
                };
            }
        }

        /// <summary>
        /// Opens the deletion list for the combined similar removals built in InitSummary.
        /// </summary>
        public ICommand SimilarRemovedCheckCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = a => IsShowSimilarRemove,
                    ExecuteCallback = parameter =>
                    {
                        App.LiveGuide.Select(2, 2, 10, 0, 4, 0, "", "");
                        Locator.setMainView(new ToDeleteView(duplicate, SimilarRemovedResult));
                    }
                };
            }
        }

        /// <summary>
        /// Unlike ExactRemainingCheckCommand, this picks the SimilarView mode from the scan
        /// settings, not from ViewMode. Image is used if scanned, then audio, and video in every
        /// other case.
        /// </summary>
        public ICommand ExactKeepCheckCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = a => true,
                    ExecuteCallback = parameter =>
                    {
                        // Rebuilds duplicate.Items from the members not deleted before navigating,
                        // since SimilarView is given the same Duplicate instance.
                        InitializeRemainingDuplicate(duplicate);
                        if (ESScannerManager.Instance.IsScanImage)
                        {
                            Locator.setMainView(new SimilarView(duplicate, "Exact.Exact"));
                        }
                        else if (ESScannerManager.Instance.IsScanAudio)
                        {
                            Locator.setMainView(new SimilarView(duplicate, "Exact.Audio"));
                        }
                        else
                        {
                            Locator.setMainView(new SimilarView(duplicate, "Exact.Video"));
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Opens the remaining duplicates for the media type now shown. Any ViewMode other than
        /// Exact.Exact or Exact.Audio, Similar included, opens the video mode.
        /// </summary>
        public ICommand ExactRemainingCheckCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = a => true,
                    ExecuteCallback = parameter =>
                    {
                        App.LiveGuide.Select(2, 2, 9, 0, 1, 0, "", "");
                        InitializeRemainingDuplicate(duplicate);
                        if (ViewMode == "Exact.Exact")
                        {
                            Locator.setMainView(new SimilarView(duplicate, "Exact.Exact"));
                        }
                        else if (ViewMode == "Exact.Audio")
                        {
                            Locator.setMainView(new SimilarView(duplicate, "Exact.Audio"));
                        }
                        else
                        {
                            Locator.setMainView(new SimilarView(duplicate, "Exact.Video"));
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Replaces dup.Items with new groups, one for each source group that still has duplicates,
        /// each holding only members whose IsDeleted is false. Each new SimilarDupItem copies
        /// SimilarMode, Place, Position and Title from its source, which is read through an as-cast
        /// to SimilarDupItem. The members themselves are not copied: they are moved under the new
        /// group by reassigning SuperGroup, so SourceItems and Items share the same member objects
        /// afterwards.
        /// </summary>
        private void InitializeRemainingDuplicate(Duplicate dup)
        {
            // Refreshes IsDeleted from the disk and recycle bin first, so files that came back
            // since deletion are included in the rebuilt groups.
            UpdateItems();
            // Items is cleared and rebuilt from SourceItems on every call, so repeated navigations
            // do not pile up groups.
            dup.Items.Clear();
            foreach (DupItem src in dup.SourceItems)
            {
                if (src.HasDuplicate)
                {
                    // Deferred query over the source group's members; the loop below enumerates it
                    // once.
                    var temp = src.Items.Where(i => !i.IsDeleted);
                    SimilarDupItem item = src as SimilarDupItem;
                    var newItem = new SimilarDupItem
                    {
                        SimilarMode = item.SimilarMode,
                        Place = item.Place,
                        Position = item.Position
                    };
                    foreach (var tp in temp)
                    {
                        // SimilarFileItem is tested first, so it takes its own branch before the
                        // FileItem test.
                        if (tp is SimilarFileItem)
                        {
                            var si = tp as SimilarFileItem;
                            // A similar file is added as itself when its group has duplicates and
                            // it is not inside a duplicate folder. Inside a duplicate folder, it
                            // is added as itself if the folder's group or its own group has
                            // duplicates, and as its ItemToDisplay otherwise. Outside a folder,
                            // with a group that has no duplicates, its ItemToDisplay is added.
                            if (si.SuperGroup.HasDuplicate && !si.IsInDuplicateFolder)
                            {
                                newItem.Items.Add(tp);
                            }
                            else
                            {
                                if (si.IsInDuplicateFolder)
                                {
                                    if (si.DuplicateFolder.SuperGroup.HasDuplicate || si.SuperGroup.HasDuplicate)
                                    {
                                        newItem.Items.Add(si);
                                    }
                                    else
                                    {
                                        newItem.Items.Add(si.ItemToDisplay);
                                    }
                                }
                                else
                                {
                                    newItem.Items.Add(si.ItemToDisplay);
                                }
                            }
                        }
                        else if (tp is FileItem)
                        {
                            // A file inside a duplicate folder takes the folder's IsDelete value,
                            // so its mark matches the folder's.
                            if ((tp as FileItem).DuplicateFolder != null)
                            {
                                (tp as FileItem).IsDelete = (tp as FileItem).DuplicateFolder.IsDelete;
                            }
                            newItem.Items.Add(tp);
                        }
                        else if (tp is FolderItem)
                        {
                            newItem.Items.Add(tp);
                        }
                        // Runs after the checks above, which read the old SuperGroup. Every
                        // enumerated member is moved under the new group, including one whose
                        // ItemToDisplay was added in its place and any member of a type no branch
                        // adds.
                        tp.SuperGroup = newItem;
                    }
                    newItem.Title = src.Title;
                    dup.Items.Add(newItem);
                }
            }
        }

        /// <summary>
        /// Each similar category command rebuilds the remaining duplicates and opens SimilarView
        /// with that category's mode string. All of them are always enabled.
        /// </summary>
        public ICommand SimilarLocationCheckCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = a => true,
                    ExecuteCallback = parameter =>
                    {
                        App.LiveGuide.Select(2, 2, 11, 0, 1, 0, "", "");
                        InitializeRemainingDuplicate(duplicate);
                        Locator.setMainView(new SimilarView(duplicate, "Similar.Location"));
                    }
                };
            }
        }

        public ICommand SimilarResizedCheckCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = a => true,
                    ExecuteCallback = parameter =>
                    {
                        InitializeRemainingDuplicate(duplicate);
                        Locator.setMainView(new SimilarView(duplicate, "Similar.Resized"));
                    }
                };
            }
        }

        public ICommand SimilarFormatsCheckCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = a => true,
                    ExecuteCallback = parameter =>
                    {
                        InitializeRemainingDuplicate(duplicate);
                        Locator.setMainView(new SimilarView(duplicate, "Similar.Formats"));
                    }
                };
            }
        }

        public ICommand SimilarOtherCheckCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = a => true,
                    ExecuteCallback = parameter =>
                    {
                        InitializeRemainingDuplicate(duplicate);
                        Locator.setMainView(new SimilarView(duplicate, "Similar.Other"));
                    }
                };
            }
        }

        /// <summary>
        /// The series category uses the mode string Similar.SeriesImage, the same value InitSummary
        /// matches for IsSeriesHasDuplicate.
        /// </summary>
        public ICommand SimilarSeriesCheckCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = a => true,
                    ExecuteCallback = parameter =>
                    {
                        InitializeRemainingDuplicate(duplicate);
                        Locator.setMainView(new SimilarView(duplicate, "Similar.SeriesImage"));
                    }
                };
            }
        }

        public ICommand SimilarMotiveCheckCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = a => true,
                    ExecuteCallback = parameter =>
                    {
                        InitializeRemainingDuplicate(duplicate);
                        Locator.setMainView(new SimilarView(duplicate, "Similar.Motive"));
                    }
                };
            }
        }
        #endregion

        /// <summary>
        /// Fills every result property and flag from DuplicateResultsManager after UpdateESInfo
        /// recomputes them for the current Duplicate, and does nothing when duplicate is null.
        /// ExactResult is chosen from ViewMode. On the first load ViewMode is still null, so the
        /// image result is used until ViewMode_Changed points it elsewhere.
        /// </summary>
        private void InitSummary()
        {
            if (duplicate == null) return;
            DuplicateResultsManager.Instance.UpdateESInfo(duplicate);
            ExactImageResult = DuplicateResultsManager.Instance.ExactImageResult;
            ExactAudioResult = DuplicateResultsManager.Instance.ExactAudioResult;
            ExactVideoResult = DuplicateResultsManager.Instance.ExactVideoResult;
            if (ViewMode == "Exact.Audio")
            {
                ExactResult = ExactAudioResult;
            }
            else if (ViewMode == "Exact.Video")
            {
                ExactResult = ExactVideoResult;
            }
            else
            {
                ExactResult = ExactImageResult;
            }
            LocationResult = DuplicateResultsManager.Instance.SimilarLocationResult;
            MotiveResult = DuplicateResultsManager.Instance.SimilarMotiveResult;
            OtherResult = DuplicateResultsManager.Instance.SimilarOtherResult;
            ResizedResult = DuplicateResultsManager.Instance.SimilarResizedResult;
            SeriesResult = DuplicateResultsManager.Instance.SimilarSeriesResult;
            FormatsResult = DuplicateResultsManager.Instance.SimilarFormatsResult;
            // Example: Location removed 2 files of 10 MB and Motive 1 file of 5 MB, and the other
            // categories removed nothing. The result is 3 files and 15 MB. RemovedItems is joined
            // in the order Location, Motive, Formats, Resized, Series, Other.
            SimilarRemovedResult = new ItemResultTemplate
            {
                RemoveFileSize = LocationResult.RemoveFileSize + MotiveResult.RemoveFileSize + FormatsResult.RemoveFileSize
                                    + ResizedResult.RemoveFileSize + SeriesResult.RemoveFileSize + OtherResult.RemoveFileSize,
                RemoveFileNum = LocationResult.RemoveFileNum + MotiveResult.RemoveFileNum + FormatsResult.RemoveFileNum
                                    + ResizedResult.RemoveFileNum + SeriesResult.RemoveFileNum + OtherResult.RemoveFileNum,
                RemovedItems = LocationResult.RemovedItems.Concat(MotiveResult.RemovedItems).Concat(FormatsResult.RemovedItems).Concat(ResizedResult.RemovedItems).Concat(SeriesResult.RemovedItems).Concat(OtherResult.RemovedItems).ToList()
            };
            SimilarKeptResult = new ItemResultTemplate
            {
                KeptFileSize = LocationResult.KeptFileSize + MotiveResult.KeptFileSize + FormatsResult.KeptFileSize
                                    + ResizedResult.KeptFileSize + SeriesResult.KeptFileSize + OtherResult.KeptFileSize,
                KeptFileNum = LocationResult.KeptFileNum + MotiveResult.KeptFileNum + FormatsResult.KeptFileNum
                                    + ResizedResult.KeptFileNum + SeriesResult.KeptFileNum + OtherResult.KeptFileNum
            };
            // Flags test byte sizes, not counts, so a section whose files total zero bytes stays
            // hidden even when its file count is above zero. IsShowSimilarSummary is true when the
            // similar removed size plus the six kept sizes is above zero.
            IsShowExactSummary = ExactResult.KeptFileSize + ExactResult.RemainingFileSize + ExactResult.RemoveFileSize > 0;
            IsShowSimilarSummary = SimilarRemovedResult.RemoveFileSize + LocationResult.KeptFileSize + MotiveResult.KeptFileSize + FormatsResult.KeptFileSize
                                    + ResizedResult.KeptFileSize + SeriesResult.KeptFileSize + OtherResult.KeptFileSize > 0;
            IsShowExactKept = ExactResult.KeptFileSize > 0;
            IsShowExactRemove = ExactResult.RemoveFileSize > 0;
            IsShowExactRemaining = ExactResult.RemainingFileSize > 0;
            IsShowSimilarRemove = SimilarRemovedResult.RemoveFileSize > 0;
            IsShowSimilarLocation = LocationResult.KeptFileSize > 0;
            IsShowSimilarMotive = MotiveResult.KeptFileSize > 0;
            IsShowSimilarFormats = FormatsResult.KeptFileSize > 0;
            IsShowSimilarResized = ResizedResult.KeptFileSize > 0;
            IsShowSimilarSeries = SeriesResult.KeptFileSize > 0;
            IsShowSimilarOther = OtherResult.KeptFileSize > 0;
            // These look at the groups in SourceItems rather than at the results, matching each
            // SimilarDupItem by its SimilarMode string. OfType skips source items of other types.
            IsLocationHasDuplicate = duplicate.SourceItems.OfType<SimilarDupItem>().Where(i => i.SimilarMode == "Similar.Location").Any((j => j.HasDuplicate));
            IsFormatsHasDuplicate = duplicate.SourceItems.OfType<SimilarDupItem>().Where(i => i.SimilarMode == "Similar.Formats").Any((j => j.HasDuplicate));
            IsMotiveHasDuplicate = duplicate.SourceItems.OfType<SimilarDupItem>().Where(i => i.SimilarMode == "Similar.Motive").Any((j => j.HasDuplicate));
            IsResizedHasDuplicate = duplicate.SourceItems.OfType<SimilarDupItem>().Where(i => i.SimilarMode == "Similar.Resized").Any((j => j.HasDuplicate));
            IsSeriesHasDuplicate = duplicate.SourceItems.OfType<SimilarDupItem>().Where(i => i.SimilarMode == "Similar.SeriesImage").Any((j => j.HasDuplicate));
            IsOtherHasDuplicate = duplicate.SourceItems.OfType<SimilarDupItem>().Where(i => i.SimilarMode == "Similar.Other").Any((j => j.HasDuplicate));
            IsSimilarHasDuplicate = IsLocationHasDuplicate || IsFormatsHasDuplicate || IsMotiveHasDuplicate || IsResizedHasDuplicate || IsSeriesHasDuplicate || IsOtherHasDuplicate;
            // The field is typed FrameworkElement, so the chart refresh needs the type test and
            // cast.
            if (similarSummaryView is SimilarSummaryView)
            {
                (similarSummaryView as SimilarSummaryView).UpdateChart();
            }
        }

        /// <summary>
        /// Async form of UpdateItems used by Loaded. The disk checks and the recycle-bin listing
        /// run on the thread pool, and ApplyRecycleState runs after each await on the caller's
        /// context.
        /// </summary>
        private async Task UpdateItemsAsync()
        {
            // The paths are copied into a list on the calling thread before the background work
            // starts.
            List<string> paths = duplicate.DeletedItems.Select(item => item.Path).ToList();
            // anyNotExists is true when at least one deleted path is still found as a file or
            // directory. When none is found, nothing can be restored and the recycle-bin listing
            // is skipped.
            bool anyNotExists = await Task.Run(() => paths.Any((path) => File.Exists(path) || Directory.Exists(path)));
            if (!anyNotExists)
                return;
            // CancellationToken.None means this listing cannot be cancelled.
            var allRecycleItems = await Task.Run(() => RecycleRestoreManager.GetAllFiles(CancellationToken.None));
            ApplyRecycleState(allRecycleItems);
        }

        /// <summary>
        /// Synchronous form used by InitializeRemainingDuplicate. It does the same checks on the
        /// calling thread, so the recycle-bin listing blocks until it returns.
        /// </summary>
        private void UpdateItems()
        {
            bool anyNotExists = duplicate.DeletedItems.Any(item => File.Exists(item.Path) || Directory.Exists(item.Path));
            if (!anyNotExists)
                return;
            ApplyRecycleState(RecycleRestoreManager.GetAllFiles(CancellationToken.None));
        }

        /// <summary>
        /// Marks deleted items as present again when their path exists on disk and is not in the
        /// recycle-bin list. Example: deleted items A in the recycle bin, B still on disk and C
        /// gone. Only B has IsDeleted and IsOffline cleared, and B's path is added to AllFiles.
        /// </summary>
        private void ApplyRecycleState(IList<string> allRecycleItems)
        {
            // Hash sets give each path lookup constant time instead of a scan of the lists.
            var recycled = new HashSet<string>(allRecycleItems);
            var availableDeletedItems = duplicate.DeletedItems
                .Where(item => !recycled.Contains(item.Path))
                .ToList();
            var knownAllFiles = new HashSet<string>(duplicate.AllFiles);
            foreach (var deletedItem in availableDeletedItems)
            {
                if (File.Exists(deletedItem.Path) || Directory.Exists(deletedItem.Path))
                {
                    deletedItem.IsDeleted = false;
                    deletedItem.IsOffline = false;

                    // HashSet.Add returns false for a path already known, so AllFiles gets no
                    // repeated entry even if two deleted items share a path.
                    if (knownAllFiles.Add(deletedItem.Path))
                    {
                        duplicate.AllFiles.Add(deletedItem.Path);
                    }
                }
                // Runs for every folder not in the recycle bin, restored or not: its files not
                // deleted take the folder's IsDelete value.
                if (deletedItem is FolderItem)
                {
                    var folder = deletedItem as FolderItem;
                    folder.Files.Where(i => !i.IsDeleted).ForEach(i => i.IsDelete = folder.IsDelete);
                }
            }
        }

        #region Implementation of IViewCommon

        /// <summary>
        /// Fixed title-bar settings this view reports through IViewCommon; Loaded passes them to
        /// Locator.SetTitleBar.
        /// </summary>
        public bool IsShowMainWindowTitleBar
        {
            get { return true; }
        }


        /// <summary>
        /// Gets a value indicating whether this instance is show main window back button.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is show main window back button; otherwise, <c>false</c>.
        /// </value>
        public bool IsShowMainWindowBackButton
        {
            get { return false; }
        }

        public bool IsShowRefreshButton
        {
            get { return false; }
        }

        public string Title { get; set; }

        public bool IsZoomVisible
        {
            get { return false; }
        }

        public bool IsShowViewTypeChangeButton
        {
            get { return false; }
        }

        /// <summary>
        /// IsZooming and ThumbnailSize are not set in this class, so SetTitleBar receives false and
        /// 0 unless something else assigns them.
        /// </summary>
        public bool IsZooming { get; set; }

        public int ThumbnailSize { get; set; }

        public ICommand RefreshCommand { get; }

        public ViewType CurrentViewType
        {
            get { return ViewType.SummaryView; }
        }

        public bool IsInProgressing
        {
            get { return false; }
        }

        public bool IsShowSimilarSettingCombox
        {
            get { return false; }
        }

        /// <summary>
        /// Read from CommonSettings on every access, not cached.
        /// </summary>
        public bool IsSupportSimilar
        {
            get { return CommonSettings.Instance.IsSupportSimilar; }
        }

        public bool IsShowMarkButton
        {
            get
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Returns to the previous view without changing any scan state.
        /// </summary>
        private void btn_back_Click(object sender, RoutedEventArgs e)
        {
            Locator.goBackView();
        }


        /// <summary>
        /// Ends the flow: navigates back to the start, then writes the deleted-files log only when
        /// the IsSaveLogFile setting is on.
        /// </summary>
        private void btn_next_Click(object sender, RoutedEventArgs e)
        {
            App.LiveGuide.Select(1, 0, 0, 0, 1, 0, "", "");
            Locator.goBackBegining();
            if (Ellemex.Duplicate.Properties.Settings.Default.IsSaveLogFile)
            {
                Ellemex.DuplicateManager.SaveDeletedLogFile.Instance.SaveDeletedFiles();
            }
        }
        /// <summary>
        /// The change callback routes to ViewMode_Changed on the instance, so every real change of
        /// ViewMode swaps the content and repoints the exact result. The value starts as null.
        /// </summary>
        public static readonly DependencyProperty ViewModeProperty =
           DependencyProperty.Register("ViewMode", typeof(string), typeof(SummaryView),
                                       new UIPropertyMetadata((sender, e) => ((SummaryView)sender).ViewMode_Changed((string)(e.OldValue), (string)(e.NewValue))));
        /// <summary>
        /// The CLR setter is private; within this class ViewMode is assigned only by the Loaded
        /// handler.
        /// </summary>
        public string ViewMode
        {
            get { return (string)GetValue(ViewModeProperty); }
            private set { SetValue(ViewModeProperty, value); }
        }
        /// <summary>
        /// Last mode applied, kept so a later Loaded restores it; empty means no mode has been
        /// chosen yet.
        /// </summary>
        private string currentMode = string.Empty;
        /// <summary>
        /// Created once in the constructor and swapped into contentView by ViewMode_Changed.
        /// </summary>
        private FrameworkElement exactSummaryView, similarSummaryView;
        /// <summary>
        /// Swaps the content by prefix: Exact modes show exactSummaryView and Similar modes show
        /// similarSummaryView, and any other value leaves the content unchanged. Each child view
        /// gets this control as DataContext only if it has none. For the three exact modes,
        /// ExactResult and the three label strings are repointed; Similar leaves them as they were.
        /// </summary>
        private void ViewMode_Changed(string oldValue, string newValue)
        {
            if (newValue.ToString().StartsWith("Exact"))
            {
                contentView.Content = exactSummaryView;
                if (exactSummaryView.DataContext == null)
                    exactSummaryView.DataContext = this;
            }
            else if (newValue.ToString().StartsWith("Similar"))
            {
                contentView.Content = similarSummaryView;
                if (similarSummaryView.DataContext == null)
                    similarSummaryView.DataContext = this;
            }
            // Records the new mode even when neither prefix matched.
            currentMode = newValue;

            if (newValue == "Exact.Exact")
            {
                ExactResult = ExactImageResult;
                SummaryTitle = Ellemex.Duplicate.Resources.Strings.IDS_SUMMARY_VIEW_REMOVE_DUPLICATE_IMAGES;
                KeepDuplicateString = Ellemex.Duplicate.Resources.Strings.IDS_KEPT_DUPLICATE_IMAGES;
                RemoveDuplicateString = Ellemex.Duplicate.Resources.Strings.IDS_REMOVED_DUPLICATE_IMAGES;
            }
            else if (newValue == "Exact.Audio")
            {
                ExactResult = ExactAudioResult;
                SummaryTitle = Ellemex.Duplicate.Resources.Strings.IDS_SUMMARY_VIEW_REMOVE_DUPLICATE_AUDIOS;
                KeepDuplicateString = Ellemex.Duplicate.Resources.Strings.IDS_KEPT_DUPLICATE_AUDIOS;
                RemoveDuplicateString = Ellemex.Duplicate.Resources.Strings.IDS_REMOVED_DUPLICATE_AUDIOS;
            }
            else if (newValue == "Exact.Video")
            {
                ExactResult = ExactVideoResult;
                SummaryTitle = Ellemex.Duplicate.Resources.Strings.IDS_SUMMARY_VIEW_REMOVE_DUPLICATE_VIDEOS;
                KeepDuplicateString = Ellemex.Duplicate.Resources.Strings.IDS_KEPT_DUPLICATE_VIDEOS;
                RemoveDuplicateString = Ellemex.Duplicate.Resources.Strings.IDS_REMOVED_DUPLICATE_VIDEOS;
            }
            // Recomputed after ExactResult may have changed, so the summary, kept, remove and
            // remaining links match the selected media type.
            IsShowExactSummary = ExactResult.KeptFileSize + ExactResult.RemainingFileSize + ExactResult.RemoveFileSize > 0;
            IsShowExactKept = ExactResult.KeptFileSize > 0;
            IsShowExactRemove = ExactResult.RemoveFileSize > 0;
            IsShowExactRemaining = ExactResult.RemainingFileSize > 0;
        }
    }
}
