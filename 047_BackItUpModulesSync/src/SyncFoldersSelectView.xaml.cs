/*
 * Code-behind for the screen where a sync job's two folders are chosen. It builds tooltips for the
 * two browse buttons, records a page view on Loaded, and forwards Loaded and Unloaded to its view
 * model. It also passes Cleanup on to that view model. The view model is injected through the
 * imported ViewModel property, which stores it as the DataContext.
 */
namespace BackItUp.Modules.Sync
{
    using System;
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Controls;
    using BackItUp.Infrastructure.Interface;
    using BackItUp.Theme;
    using BackItUp.Theme.CustomControl;
    using BIUCore.Models;
    using Utilities.Common;
    
    [ExportAttribute]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class SyncFoldersSelectView : UserControl, ICleanup
    {
        #region LifeTime
        #region Constructor
        public SyncFoldersSelectView()
        {
            this.InitializeComponent();
            // This runs after InitializeComponent because the browse buttons it fills are created
            // there.
            this.LoadToolTips();
        }
        #endregion

        [ImportAttribute]
        public SyncFoldersSelectViewModel ViewModel
        {
            // The getter returns null whenever DataContext holds anything other than a
            // SyncFoldersSelectViewModel, so the event handlers below rely on the import having
            // set it.
            get { return DataContext as SyncFoldersSelectViewModel; }
            set { DataContext = value; }
        }

        #endregion

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            AnalyticsHelper.TrackPageView(AnalyticsHelper.Screens.SyncFolderSelection);
            this.ViewModel.Loaded(sender, e);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            this.ViewModel.Unloaded(sender, e);
        }

        private void LoadToolTips()
        {
            buttonFolderA.ToolTip = ToolTipHelper.CreateTooltip(new ToolTipData("IDS_TOOLTIP_BROWSE_FOR_LEFT_FOLDER"));
            buttonFolderB.ToolTip = ToolTipHelper.CreateTooltip(new ToolTipData("IDS_TOOLTIP_BROWSE_FOR_RIGHT_FOLDER"));
        }

        #region ICleanup Support
        public void Cleanup()
        {
            this.Cleanup(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// isCleanup is true only when called from the public Cleanup, so the view model is left
        /// alone on the finalizer path. After the flag is set, any repeated call returns at once.
        /// </summary>
        protected virtual void Cleanup(bool isCleanup)
        {
            if (this._alreadyDisposed)
            {
                return;
            }

            if (isCleanup)
            {
                if (this.ViewModel != null)
                {
                    this.ViewModel.Cleanup();
                }
            }

            this._alreadyDisposed = true;
        }

        ~SyncFoldersSelectView()
        {
            this.Cleanup(false);
        }

        private bool _alreadyDisposed = false;
        #endregion
    }
}
