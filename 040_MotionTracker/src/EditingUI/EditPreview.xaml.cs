/*
 * Code-behind for the preview panel, driven by editing events for imported, cleared and ready
 * files. Each handler first compares the global tracking method with the one held by this
 * control's PreviewViewModel, and ignores events meant for another method. Importing swaps the
 * browse panel for the time and playback controls, and clearing swaps them back. A ready file
 * shows vosGraph, qualityBtn and cutBtn only under the VOS tracker. The quality menu works as a
 * radio group, and the chosen index is passed to the view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using SelleVan.Common;
using SelleVan.Assets.Interface;
using MotionTracker.EditingView;
using NEEPro;
using SelleVan.Editing;

namespace MotionTracker.EditingUI
{
    public partial class EditPreview : UserControl
    {
        public EditPreview()
        {
            InitializeComponent();
            // Uses the shared preview view model; the handlers below cast it back to
            // PreviewViewModel.
            this.DataContext = EditingViewSolution.EditViewModel.PreviewViewModel;
            // Each event is forwarded to the handler of the same name.
            EditingSolution.GetEvent<FileImportedEvent>().Subscribe((args) => FileImported(args));
            EditingSolution.GetEvent<FileClearedEvent>().Subscribe((args) => FileCleared(args));
            EditingSolution.GetEvent<FileReadyEvent>().Subscribe((args) => FileReady(args));

            // Starts with the browse panel visible and the playback controls hidden until a file
            // is imported.
            ShowRelatedControl(false);
        }

        void PreViewControl_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        void FileCleared(FileClearedEventArgs args)
        {
            if (EditingSolution.TrackingMethod != (this.DataContext as PreviewViewModel).TrackingMethod)
                return;

            ShowRelatedControl(false);

            // Under the VOS tracker, clearing also stops the graph and empties the cache folder
            // through MemUsageHelper.
            if (EditingSolution.TrackingMethod == TrackingMethod.VOSTracker)
            {
                vosGraph.Stop();
                vosGraph.Visibility = Visibility.Collapsed;
                qualityBtn.Visibility = Visibility.Collapsed;
                cutBtn.Visibility = Visibility.Collapsed;
                MemUsageHelper.ClearCacheFolder();
            }
        }

        void FileImported(FileImportedEventArgs args)
        {
            if (EditingSolution.TrackingMethod != (this.DataContext as PreviewViewModel).TrackingMethod)
                return;

            ShowRelatedControl(true);
            // Copies the configured minimum face-tracking box into the tracker view model on each
            // import.
            EditingViewSolution.EditViewModel.TrackerViewModel.MinFaceTrackingBox = EditingSolution.Configuration.Editing.MinFaceTrackingBox;
        }

        void FileReady(FileReadyEventArgs args)
        {
            if (EditingSolution.TrackingMethod != (this.DataContext as PreviewViewModel).TrackingMethod)
                return;

            if (EditingSolution.TrackingMethod == TrackingMethod.VOSTracker)
            {
                // Queued on the application dispatcher. OutOfCache is reset before the graph
                // starts, and the quality menu returns to the Original item.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    qualityBtn.Visibility = Visibility.Visible;
                    cutBtn.Visibility = Visibility.Visible;
                    ResetQualitySelection();
                    MemUsageHelper.OutOfCache = false;
                    vosGraph.Visibility = Visibility.Visible;
                    vosGraph.Start();
                }));
            }
            else
            {
                vosGraph.Visibility = Visibility.Collapsed;
                qualityBtn.Visibility = Visibility.Collapsed;
                cutBtn.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Hidden keeps the layout space of the time and playback panels, while a collapsed browse
        /// panel takes none. The two groups always show opposite states.
        /// </summary>
        private void ShowRelatedControl(bool bShow)
        {
            System.Windows.Visibility visibilityFlag = bShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            TimeShow.Visibility = visibilityFlag;
            PlaybcakPanel.Visibility = visibilityFlag;

            BrowseFilePanel.Visibility = bShow ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
        }

        private void qualityBtn_Click(object sender, RoutedEventArgs e)
        {
            PopupMenu.IsOpen = true;
        }

        private void ResetQualitySelection()
        {
            QualityOriginalItem.IsChecked = true;
            QualityMediumItem.IsChecked = false;
            QualityLowItem.IsChecked = false;
        }

        private void QualityMenuItem_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.MenuItem[] items = {
            QualityOriginalItem,
            QualityMediumItem,
            QualityLowItem
            };

            // The sender's position in this array is the index passed on: 0 for
            // QualityOriginalItem, 1 for QualityMediumItem, 2 for QualityLowItem. A sender not in
            // the array is ignored, and otherwise exactly one item ends up checked.
            int idx = Array.IndexOf(items, sender);
            if (idx < 0) return;

            for (int i = 0; i < items.Length; i++)
                items[i].IsChecked = (i == idx);

            // The popup closes before the view model is told of the choice.
            PopupMenu.IsOpen = false;

            // ✅ 通知播放器使用該解析度
            if (this.DataContext != null)
                (this.DataContext as PreviewViewModel).SetVosPlayResolution(idx);
        }
    }
}
