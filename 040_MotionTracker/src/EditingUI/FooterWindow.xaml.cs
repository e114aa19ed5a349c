/*
 * Provides the footer toolbar of the editing screen: tracking-method switching, open and save
 * menus, undo and redo, and video export. The control is its own DataContext, so XAML bindings
 * read SelectedTracking and the two save commands from it. Project-state events refresh the save
 * button and command availability, and undo-history events refresh the undo and redo buttons.
 * Export runs in two steps: SelectExportPath chooses and clears a target path into _exportPath,
 * then ExportButton_Click builds a timeline exporter for that path and shows the export dialog.
 */
using Microsoft.Win32;
using MotionTracker.EditingView;
using MotionTracker.MTResources;
using MotionTracker.Preview;
using MotionTracker.Preview.Views;
using SelleVan.Assets.Interface;
using SelleVan.Common;
using SelleVan.Editing;
using SelleVan.Utilities.UndoRedo;
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Interaction logic for FooterWindow.xaml
    /// </summary>
    public partial class FooterWindow : UserControl, INotifyPropertyChanged
    {
        public FooterWindow()
        {
            InitializeComponent();
            // Binding to this control itself is what lets XAML reach SelectedTracking,
            // SaveProjectCommand and SaveAsProjectCommand.
            DataContext = this;
            // The subscription is made here rather than on Loaded, so save state is tracked from
            // construction; it is not removed in UserControl_UnLoaded.
            EditingSolution.GetEvent<ProjectStateChangedEvent>().Subscribe(HandleProjectStateChangedEvent);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        private void switchTrackingButton_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs when the tracking ComboBox loads, to hook the Opened event of its template
            // popup; if the template has no PART_Popup, nothing is hooked.
            var combo = sender as ComboBox;
            var popup = combo?.Template?.FindName("PART_Popup", combo) as Popup;
            if (popup != null)
                popup.Opened += SwitchTrackingPopup_Opened;
        }
        private void SwitchTrackingPopup_Opened(object sender, EventArgs e)
        {
            var popup = sender as Popup;
            var popupChild = popup?.Child as FrameworkElement;
            if (popup == null || popupChild == null) return;
            // Without a presentation source there is no device-to-logical transform, so the offset
            // is left unchanged.
            var sourceVisual = PresentationSource.FromVisual(switchTrackingButton);
            if (sourceVisual?.CompositionTarget == null) return;

            // Calculate how much the popup exceeds the screen area
            var popupLocation = switchTrackingButton.PointToScreen(new Point(0, 0));
            // PointToScreen returns device pixels while WorkArea and ActualHeight are in
            // device-independent units, so the point is converted before comparing.
            popupLocation = sourceVisual.CompositionTarget.TransformFromDevice.Transform(popupLocation);
            // True when the space below the button is smaller than the popup's height. Example:
            // work area bottom 1040, button top 980, height 30 leaves 30 units; a 120-unit popup
            // gives true.
            var isPopupTop = SystemParameters.WorkArea.Bottom - (popupLocation.Y + switchTrackingButton.ActualHeight) < popupChild.ActualHeight;

            // Move the popup accordingly
            popup.VerticalOffset =  (isPopupTop ? -4 : 4);
        }

        TrackingMethod _selectedTracking;
        public TrackingMethod SelectedTracking
        {
            get { return _selectedTracking; }
            set
            {
                // Re-selecting the current method does nothing, so no dialog appears.
                if (_selectedTracking == value) return;

                var newValue = value;
                // The setter never stores the new value. Raising PropertyChanged after the binding
                // update finishes makes the ComboBox read back the old value, so the selection
                // reverts until ConfirmSwitchTracking commits it.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    OnPropertyChanged("SelectedTracking");

                    // newValue is captured in a local so the deferred action uses the value the
                    // user picked.
                    ConfirmSwitchTracking(newValue);
                }));
            }
        }

        private void ConfirmSwitchTracking(TrackingMethod newValue)
        {
            // Checked again because another path, such as UpdateTrackingMethod, may have set the
            // field before this deferred call runs.
            if (_selectedTracking == newValue) return;

            var message = Strings.GetString("idsSwitchingTrackingConfirm");
            var messageDialog = new MessageDialog(message, MessageDialogType.YesNoType, Strings.GetString("idsSwitchingTracking"), false, null);
            messageDialog.ShowDialog();
            // Cancel leaves the current method and page in place. Yes saves first, and any other
            // result switches without saving.
            if (messageDialog.Result == CustomMessageBoxResult.Cancel)
            {
                return;
            }
            // The switch is deferred again so the modal dialog has closed before saving and page
            // navigation start.
            Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
            {
                if (messageDialog.Result == CustomMessageBoxResult.Yes)
                {
                    // save the project
                    await ProjectManager.Instance.SaveProjectAsync(false);
                }
                // Only here is the selection committed, and PropertyChanged makes the ComboBox
                // show the new method.
                _selectedTracking = newValue;
                OnPropertyChanged("SelectedTracking");

                // The current video name is moved to ImportingVideoName before the file-cleared
                // event is published and CurVideoName is nulled, so the video name survives the
                // clear.
                ProjectManager.Instance.ImportingVideoName = ProjectManager.Instance.CurVideoName;
                EditingSolution.GetEvent<FileClearedEvent>().Publish(new FileClearedEventArgs { });
                ProjectManager.Instance.CurVideoName = null;
                // The editing session and the stored configuration both receive the new method.
                EditingSolution.TrackingMethod = _selectedTracking;
                AppSolution.Configuration.Editing.TrackingMethod = _selectedTracking;
                switch (_selectedTracking)
                {
                    case TrackingMethod.Segment:
                        MainWindow.SwitchPage(PageId.SegmentPage);
                        break;
                    case TrackingMethod.VideoZone:
                        MainWindow.SwitchPage(PageId.ZonePage);
                        break;
                    case TrackingMethod.Face:
                        MainWindow.SwitchPage(PageId.FacePage);
                        break;
                    // None changes no page; the file is still cleared and the method stored.
                    case TrackingMethod.None:
                        break;
                }
            }));
        }

        public System.Windows.Input.ICommand SaveProjectCommand
        {
            get
            {
                // Created lazily once and cached, so later RaiseCanExecuteChanged calls reach the
                // same instance that XAML bound to.
                if (_saveProjectCommand == null)
                {
                    _saveProjectCommand = new DelegateCommand<object>(
                        async (param) =>
                        {
                            // Passes true here, while the tracking switch passes false when saving
                            // before a switch.
                            await ProjectManager.Instance.SaveProjectAsync(true);
                        },
                        (param) =>
                        {
                            // Rechecked only when HandleProjectStateChangedEvent raises
                            // CanExecuteChanged.
                            return ProjectManager.Instance.CanSaveProject();
                        }
                    );
                }
                return _saveProjectCommand;
            }
        }
        public System.Windows.Input.ICommand SaveAsProjectCommand
        {
            get
            {
                // Same lazy caching as SaveProjectCommand.
                if (_saveAsProjectCommand == null)
                {
                    _saveAsProjectCommand = new DelegateCommand<object>(
                        async (param) =>
                        {
                            await ProjectManager.Instance.SaveAsProjectAsync();
                        },
                        (param) =>
                        {
                            return ProjectManager.Instance.CanSaveAsProject();
                        }
                    );
                }
                return _saveAsProjectCommand;
            }
        }

        private void OpenButton_Click(object sender, RoutedEventArgs e)
        {
            // The menu opens above the Open button on a left click; its horizontal centring is
            // handled in OpenContextMenu_SizeChanged.
            OpenContextMenu.PlacementTarget = OpenButton;
            OpenContextMenu.Placement = PlacementMode.Top;
            OpenContextMenu.IsOpen = true;
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            // Same placement as the Open menu, anchored to the Save button.
            SaveContextMenu.PlacementTarget = SaveButton;
            SaveContextMenu.Placement = PlacementMode.Top;
            SaveContextMenu.IsOpen = true;
        }
        /// <summary>
        /// Reports whether a file exists and cannot be opened for exclusive write. A missing file
        /// counts as not in use.
        /// </summary>
        private static bool FileIsUsed(string fileFullName)
        {
            bool result = false;

            if (!System.IO.File.Exists(fileFullName))
            {
                result = false;
            }
            else
            {
                System.IO.FileStream fileStream = null;
                try
                {
                    // FileShare.None fails if any other handle is open, and FileAccess.Write also
                    // fails for read-only files or missing permission.
                    fileStream = System.IO.File.Open(fileFullName, System.IO.FileMode.Open,
                        System.IO.FileAccess.Write, System.IO.FileShare.None);

                    result = false;
                }
                catch (System.IO.IOException)
                {
                    result = true;
                }
                catch (System.Exception)
                {
                    // Any other failure, such as access denied, is also reported as in use.
                    result = true;
                }
                finally
                {
                    // The probe handle is closed at once so the check itself does not hold the
                    // file.
                    if (fileStream != null)
                        fileStream.Close();
                }
            }
            return result;
        }
        /// <summary>
        /// Asks the user for an export path and stores it in _exportPath, returning OK or Cancel.
        /// </summary>
        private System.Windows.Forms.DialogResult SelectExportPath(string filePath)
        {
            string outPath;

            // The base name is taken between the last backslash and a four-character extension.
            // Example: "C:\v\clip.mp4" has idx 4 and length 13, giving Substring(5, 4) = "clip",
            // then "clip_MTExport".
            int idx = filePath.LastIndexOf('\\');
            string fileFileterString = ".mp4";
            string fileBaseName = filePath.Substring(idx + 1,
                filePath.Length - idx - fileFileterString.Length - 1) + "_MTExport";

            bool isWarningFile = false;

            var defaultDir = System.IO.Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.MyVideos), "Ellemex Motion Tracker");
            try
            {
                // If the default export folder cannot be created, the user's Videos folder is used
                // instead.
                if (!System.IO.Directory.Exists(defaultDir)) System.IO.Directory.CreateDirectory(defaultDir);
            }
            catch (Exception)
            {
                defaultDir = System.Environment.GetFolderPath(Environment.SpecialFolder.MyVideos);
            }
            String fileName = fileBaseName + fileFileterString;
            var filePath2 = System.IO.Path.Combine(defaultDir, fileName);
            var index = 1;
            // Finds the first free suggested name: clip_MTExport.mp4, then clip_MTExport_1.mp4,
            // clip_MTExport_2.mp4 and so on.
            while (System.IO.File.Exists(filePath2))
            {
                fileName = fileBaseName + "_" + index.ToString() + fileFileterString;
                filePath2 = System.IO.Path.Combine(defaultDir, fileName);
                index++;
            }

            // The dialog request is awaited synchronously with GetResult, so this method returns
            // only after the dialog closes.
            var client = DialogHostClient.TryShowAsync(new DialogHostClient.DialogRequest
            {
                Mode = DialogHostClient.DialogMode.Save,
                Filter = "MPEG-4 file (*.mp4)|*.mp4",
                InitialDirectory = defaultDir,
                FileName = fileName,
                DefaultExt = "mp4",
                Title = Strings.GetString("idsSelectExportLocation")
            }).GetAwaiter().GetResult();

            // A null client or a non-OK result both count as cancelled.
            if (client == null || !client.Ok)
            {
                return System.Windows.Forms.DialogResult.Cancel;
            }

            var selected = client.SelectedPaths;
            // Only the first selected path is used.
            outPath = selected != null && selected.Length > 0 ? selected[0] : null;
            if (string.IsNullOrEmpty(outPath))
            {
                return System.Windows.Forms.DialogResult.Cancel;
            }
            var file_result = System.Windows.Forms.DialogResult.OK;
            if (file_result == System.Windows.Forms.DialogResult.OK)
            {
                if (FileIsUsed(outPath))
                {
                    try
                    {
                        // An in-use target is deleted first; a failed delete is ignored and
                        // detected by the existence check below.
                        Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(outPath);
                    }
                    catch (Exception)
                    { //the file_temp may be is been using ! thus Cannot delete it ! In this Case prompt a warning
                    }
                    // The file is still there, so the export dialog is opened with no exporter to
                    // warn the user before asking again.
                    if (System.IO.File.Exists(outPath))
                    {
                        // not delete it
                        ExportDialog dialog = new ExportDialog(null, outPath, EditingViewSolution.EditViewModel.CurrentTimeline.MarkIn, EditingViewSolution.EditViewModel.CurrentTimeline.MarkOut, false);
                        dialog.ShowDialog();
                        isWarningFile = true;
                    }
                }
                // Set before any retry; a retry that succeeds overwrites it.
                _exportPath = outPath;
            }
            if (isWarningFile)
            {
                // Asks again, deriving the suggested name from the path just chosen.
                return SelectExportPath(outPath);
            }
            return file_result;
        }

        private void ExportButton_Click(object sender, RoutedEventArgs e)
        {
            // Free or expired licences on non-Segment methods see the limitation message, but the
            // export still continues.
            if (LicenseHelper.Instance.IsFreeOrExpired && EditingSolution.TrackingMethod != TrackingMethod.Segment)
            {
                GetProHelper.ShowLimitationMsg(GetProHelper.Limitations.RemoveWatermark.ToString());

            }
            // If the source video has gone, the timeline gets a chance to relink it; a false
            // result aborts before IsExporting is set.
            if (!File.Exists(EditingSolution.TrackerOption.video.path))
            {
                if (!EditingViewSolution.EditViewModel.CurrentTimeline.HandleMediaFileChanged())
                    return;
            }
            EditingViewSolution.EditViewModel.IsExporting = true;
            // Playback is paused so the preview does not run during export.
            if (EditingViewSolution.PreivewView.MainPlayback.State == PlaybackState.Playing)
                EditingViewSolution.PreivewView.MainPlayback.Pause();
            // Cleared so a cancelled dialog leaves no stale path from an earlier export.
            _exportPath = "";
            if (SelectExportPath(EditingSolution.TrackerOption.video.path) == System.Windows.Forms.DialogResult.OK)
            {
                if (EditingViewSolution.Current != null)
                {
                    NEEPro.ITimeline itimeline = null;
                    EditingSolution.ExportBeforeExit = true;
                    // The exporter writes to _exportPath; itimeline is passed by ref, and hardware
                    // acceleration follows the preview setting.
                    MFEditing.ITimelineExporter timelineExporter = (EditingViewSolution.Current.Movie as Timeline).InitTimelineExpoter(_exportPath, ref itimeline, EditingViewSolution.PreivewView.GetEnableHWA());
                    uint width = EditingSolution.TrackerOption.sourcefile.SourceWidth,
                        height = EditingSolution.TrackerOption.sourcefile.SourceHeight;
                    // Turns on the dialog's automatic option for 8K-class sources. Example:
                    // 7680x4320 gives true, 3840x2160 gives false since 3840 is below 7680 and
                    // 2160 is below 3840.
                    bool autoEnable = width >= 7680 || height >= 3840;
                    bool currnetStatus = false;
                    var timeline = EditingViewSolution.Current.Movie as Timeline;
                    // For Segment tracking the mask overlay is hidden during export and restored
                    // after the dialog closes.
                    if (EditingSolution.TrackingMethod == TrackingMethod.Segment)
                    {
                        timeline.ShowMaskEffect(false);
                        // In the FillinZoom step the next-step effects are shown for export;
                        // currnetStatus records this so they are hidden again afterwards.
                        if (timeline.TrackStep == TrackStep.FillinZoom)
                        {
                            currnetStatus = true;
                            timeline.BgNextStepEffects.RestoreVisibleForAllEffect();
                            foreach (var track in timeline.Tracks)
                            {
                                if (track is SegmentTrackingTrack)
                                {
                                    var vos = track as SegmentTrackingTrack;
                                    // Only tracks whose items are visible get their effects
                                    // restored, and the same test is used when hiding them.
                                    if (vos.IsItemsVisible) vos.VOSNextStepEffects.RestoreVisibleForAllEffect();
                                }
                            }
                        }
                    }
                    ExportDialog dialog = new ExportDialog(timelineExporter, _exportPath, (EditingViewSolution.Current.Movie as Timeline).MarkIn, (EditingViewSolution.Current.Movie as Timeline).MarkOut, autoEnable);
                    // Modal, so the export finishes or is cancelled before the restore steps below
                    // run.
                    dialog.ShowDialog();

                    // Free or expired Segment exports hide the engine watermark after the dialog
                    // closes.
                    if (LicenseHelper.Instance.IsFreeOrExpired && EditingSolution.TrackingMethod == TrackingMethod.Segment)
                        (EditingViewSolution.Current.Movie as Timeline).EngineTimeline.HideWaterMark();

                    if (EditingSolution.TrackingMethod == TrackingMethod.Segment)
                    {
                        (EditingViewSolution.Current.Movie as Timeline).ShowMaskEffect(true);
                        if (currnetStatus)
                        {
                            timeline.BgNextStepEffects.HideAllEffect();
                            foreach (var track in timeline.Tracks)
                            {
                                if (track is SegmentTrackingTrack)
                                {
                                    var vos = track as SegmentTrackingTrack;
                                    if (vos.IsItemsVisible) vos.VOSNextStepEffects.HideAllEffect();
                                }
                            }
                        }
                        GAnalyticsHelper.Instance.TrackEvent("Level 2", "Segment_Export", "Export", "Effect screen");
                    }

                    // The exporter is a COM object when built by the engine, so its reference is
                    // released explicitly rather than left to the garbage collector.
                    if (Marshal.IsComObject(timelineExporter)) Marshal.ReleaseComObject(timelineExporter);
                    timelineExporter = null;
                }
            }
            // Reset on both the exported and cancelled paths.
            EditingViewSolution.EditViewModel.IsExporting = false;
        }

        private void OpenButton_Initialized(object sender, EventArgs e)
        {
            // With no ContextMenu set, right-clicking the button opens nothing; the menu opens
            // only from OpenButton_Click.
            OpenButton.ContextMenu = null;
        }

        private void SaveButton_Initialized(object sender, EventArgs e)
        {
            SaveButton.ContextMenu = null;
        }

        private void OpenFileMenu_Click(object sender, RoutedEventArgs e)
        {
            // Browsing is deferred to ApplicationIdle so the menu has closed and rendering has
            // settled before the file dialog opens.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle,
            new Action(() =>
            {
                var preivewView = EditingViewSolution.PreivewView as PreviewViewModel;
                if (preivewView != null)
                    preivewView.BrowseFiles();
            }));
        }

        private void OpenProjectMenu_Click(object sender, RoutedEventArgs e)
        {
            // The returned task is not awaited, so this handler returns before loading finishes.
            ProjectManager.Instance.LoadProjectAsync();
        }
        private void HandleProjectStateChangedEvent(ProjectStateChangedEventArgs args)
        {

            // UI work is posted to the dispatcher so the save button and commands are updated on
            // the UI thread.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new Action(() =>
                {
                    UpateSaveButtonStatus();
                    (SaveProjectCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
                    (SaveAsProjectCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
                }));
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The field is set directly so the ComboBox starts on the current method without the
            // confirmation dialog.
            _selectedTracking = EditingSolution.TrackingMethod;
            OnPropertyChanged("SelectedTracking");
            // Paired with the unsubscribe in UserControl_UnLoaded, so history updates stop while
            // the control is unloaded.
            EditingSolution.GetEvent<UndoRedoChangedEvent>().Subscribe(OnUndoRedoChanged);

            // Called once by hand so the buttons match the history before any change event
            // arrives.
            OnUndoRedoChanged(EventArgs.Empty);
            UpateSaveButtonStatus();

            // Undo and redo handlers are registered on the shared composite commands, keyed by
            // this instance's hash code; they always report executable, and the click handlers
            // check for history.
            PageToolBarCommands.UndoCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<object>(
                       (param) => UndoButton_Click(null, null), (param) => true));
            PageToolBarCommands.RedoCommand.RegisterOnlyCommand(this.GetHashCode(), new DelegateCommand<object>(
                       (param) => RedoButton_Click(null, null), (param) => true));
        }
        /// <summary>
        /// Syncs the ComboBox to a method changed elsewhere without prompting or switching pages.
        /// </summary>
        public void UpdateTrackingMethod()
        {
            _selectedTracking = EditingSolution.TrackingMethod;
            OnPropertyChanged("SelectedTracking");
        }

        private void UserControl_UnLoaded(object sender, RoutedEventArgs e)
        {
            EditingSolution.GetEvent<UndoRedoChangedEvent>().Unsubscribe(OnUndoRedoChanged);
        }

        public void OnUndoRedoChanged(EventArgs args)
        {
            // With no current project or history both buttons are disabled.
            if (EditingViewSolution.Current == null || EditingViewSolution.Current.History == null)
            {
                UndoButton.IsEnabled = false;
                RedoButton.IsEnabled = false;
            }
            else
            {
                UndoButton.IsEnabled = EditingViewSolution.Current.History.CanUndo;
                RedoButton.IsEnabled = EditingViewSolution.Current.History.CanRedo;
            }
        }
        public void UpateSaveButtonStatus()
        {
            // The button opens a menu with both save options, so it stays enabled while either one
            // is possible.
            if (!ProjectManager.Instance.CanSaveProject() && !ProjectManager.Instance.CanSaveAsProject())
                SaveButton.IsEnabled = false;
            else SaveButton.IsEnabled = true;
        }

        private void OpenContextMenu_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Centres the menu over the button. Example: button 100 wide and menu 160 wide give an
            // offset of -30.
            OpenContextMenu.HorizontalOffset = (OpenButton.ActualWidth - OpenContextMenu.ActualWidth) / 2;
        }

        private void SaveContextMenu_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SaveContextMenu.HorizontalOffset = (SaveButton.ActualWidth - SaveContextMenu.ActualWidth) / 2;
        }

        private void UndoButton_Click(object sender, RoutedEventArgs e)
        {
            // Also reached from the shared UndoCommand with null arguments, so the null checks
            // guard keyboard and toolbar invocation too.
            if (EditingViewSolution.Current == null || EditingViewSolution.Current.History == null)
                return;
            EditingViewSolution.Current.History.Undo();
        }

        private void RedoButton_Click(object sender, RoutedEventArgs e)
        {
            if (EditingViewSolution.Current == null || EditingViewSolution.Current.History == null)
                return;
            EditingViewSolution.Current.History.Redo();
        }

        private DelegateCommand<object> _saveProjectCommand;
        private DelegateCommand<object> _saveAsProjectCommand;
        /// <summary>
        /// Written by SelectExportPath and read by ExportButton_Click when building the exporter.
        /// </summary>
        private String _exportPath = "";
    }
    /// <summary>
    /// Shared static commands that pages register undo and redo handlers into.
    /// </summary>
    public static class PageToolBarCommands
    {
        public static readonly CompositeCommand UndoCommand = new CompositeCommand();
        public static readonly CompositeCommand RedoCommand = new CompositeCommand();
    }

    /// <summary>
    /// A Freezable that holds one bound Data value; Freezables inherit the DataContext, so elements
    /// outside the visual tree, such as context menus, can reach the control's data through it.
    /// </summary>
    public class BindingProxy : Freezable
    {
        /// <summary>
        /// Freezable requires this override to create new instances when it is cloned.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }
        public object Data
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Data.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));

    }
}
