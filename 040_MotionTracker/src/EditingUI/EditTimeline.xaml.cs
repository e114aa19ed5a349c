/*
 * Shows the current timeline and reveals its time-related visuals only while a file is loaded. The
 * constructor binds to the manager's current timeline and subscribes to the import and clear
 * events, whose handlers toggle the tick grid, top line and cursor marker together.
 */
using MotionTracker.EditingView;
using SelleVan.Assets;
using SelleVan.Assets.Interface;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using SelleVan.Common;
using SelleVan.Editing;

namespace MotionTracker.EditingUI
{
    public partial class EditTimeline : UserControl
    {
        public EditTimeline()
        {
            InitializeComponent();
            DataContext = EditingViewSolution.Manager.CurrentTimeline;
            EditingSolution.GetEvent<FileImportedEvent>().Subscribe(FileImported);
            EditingSolution.GetEvent<FileClearedEvent>().Subscribe(FileCleared);
            ShowTimeRelatedControl(false);
        }
        void FileImported(FileImportedEventArgs args)
        {
            ShowTimeRelatedControl(true);
        }
        void FileCleared(FileClearedEventArgs args)
        {
            ShowTimeRelatedControl(false);
        }
        void ShowTimeRelatedControl(bool bShow)
        {
            // Hidden rather than Collapsed keeps the space reserved, so the layout does not shift
            // when a file is imported or cleared.
            Visibility visible = bShow ? Visibility.Visible : Visibility.Hidden;
            TimeTickGrid.Visibility = visible;
            TimeTickTopLine.Visibility = visible;
            CursorMarker.Visibility = visible;
        }
    }
}
