/*
 * Hosts the editing page. It reacts to the app-wide page-switch event by loading or unloading the
 * editing views, and uses the isLoad flag so the WPF Loaded and Unloaded handlers subscribe or
 * unsubscribe the editing events only after such a switch. As the toolbar helper it reports
 * default button states and runs Save, Save As, Undo, Redo, Export, MultiExport and Next.
 * OnUndoRedoChanged keeps the buttons' enablement in step with the undo history and project state.
 * Save, Save As, Export, MultiExport and Next call SyncToTitle, which writes the current title
 * back through AMCMethods.ExpressFunc before a file command or page jump.
 */
using System;
using System.Linq;
using System.Windows;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Input;
using System.Runtime.InteropServices;

using Ellemex.License;
using SelleVan.NVResources;
using SelleVan.Common;
using SelleVan.Movie.Interface;
using SelleVan.EditingUI;
using SelleVan.Editing;
using SelleVan.Editing.Interface;
using SelleVan.AssetsManager;
using SelleVan.Utilities;
using SelleVan.Utilities.UndoRedo;

namespace SelleVan
{
    /// <summary>
    /// PageEditing.xaml 的交互逻辑
    /// </summary>
    public partial class PageEditing : UserControl, IToolBarHelper
    {
        /// <summary>
        /// Set by OnSwitchPage whenever this page is entered or left, and cleared by the next
        /// Loaded or Unloaded handler, so those handlers do their subscription work once per page
        /// switch rather than on every visual-tree load.
        /// </summary>
        private bool isLoad;

        public PageId PageId
        {
            get { return PageId.EditingPage; }
        }

        public PageEditing()
        {
            // Runs before InitializeComponent, so effect setup, the memory setting and the
            // background category initialization start before any XAML-defined control is created.
            this.Preload();

            this.InitializeComponent();

            // The subscription is made once per instance and is not removed in this class, so the
            // page keeps receiving switch notifications while it is not shown.
            AppSolution.GetEvent<NotifySwitchPageEvent>().Subscribe(this.OnSwitchPage);
        }

        /// <summary>
        /// Handles both directions of a page switch. Entering this page preloads the title and
        /// builds the editing views; leaving it pauses playback and tears them down. A switch
        /// between two other pages does nothing.
        /// </summary>
        private void OnSwitchPage(NotifySwitchPageEventArgs args)
        {
            if (args.NewPage == (Int32)this.PageId)
            {
                // Arms UserControl_Loaded to subscribe the editing events and start the movie
                // load.
                this.isLoad = true;

                // The wait cursor stays until the ContextIdle work queued in UserControl_Loaded
                // sets it back to the arrow.
                Mouse.SetCursor(Cursors.Wait);
                TitleLoadInfo info = AMCMethods.ExpressFunc.GetTitleInfo();
                // The title info is read from AMCMethods and handed to the loader before
                // LoadEditUI builds the views.
                EditingSolution.Manager.Loader.PreLoad(info);

                this.LoadEditUI();

                // Queued at ApplicationIdle, so favorites are added to the library only after
                // pending higher-priority work. CurrentItem or its Library may still be null at
                // that point, in which case nothing is added.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                {
                    EditItem item = EditingSolution.Manager.CurrentItem;
                    if (item != null && item.Library != null)
                    {
                        item.Library.AddFavoriteFiles();
                    }
                }));

                int index = 0;
                String empty = "";
                int level1 = EllemexGuideHelper.Instance.GetLevelValue(EllemexGuideHelper.OperationLevelHelp.Level1);
                int level2 = EllemexGuideHelper.Instance.GetLevelValue(EllemexGuideHelper.OperationLevelHelp.Level2);
                int level3 = EllemexGuideHelper.Instance.GetLevelValue(EllemexGuideHelper.OperationLevelHelp.Level3);
                int level4 = EllemexGuideHelper.Instance.GetLevelValue(EllemexGuideHelper.OperationLevelHelp.Level4);
                int level5 = EllemexGuideHelper.Instance.GetLevelValue(EllemexGuideHelper.OperationLevelHelp.Level5);
                int level6 = EllemexGuideHelper.Instance.GetLevelValue(EllemexGuideHelper.OperationLevelHelp.Level6);
                // When the stored guide levels are 6 and 2, the current selection is reselected as
                // is. Otherwise a fixed selection is picked by project kind, with portrait checked
                // first, so a portrait project in DraftIntelligent mode gets the portrait
                // selection (2, 1, 0, 0, 1, 0).
                if (level1 == 6 && level2 == 2)
                {
                    EllemexGuideHelper.Instance.Select(level1, level2, level3, level4, level5, level6, empty, empty);
                }
                else if(TimelineSettingHelper.IsPortraitVideoProject)
                {
                    EllemexGuideHelper.Instance.Select(2, 1, index, index, 1, index, empty, empty);
                }
                else if (EditingViewSolution.CurrentMovieMode == MovieMode.DraftIntelligent)
                {
                    EllemexGuideHelper.Instance.Select(2, 2, index, index, 2, index, empty, empty);
                }
                else
                {
                    EllemexGuideHelper.Instance.Select(2, 3, index, index, 3, index, empty, empty);
                }

                return;
            }

            // Leaving the page runs in this order: pause playback, stop any running file import,
            // close modeless dialogs, then unload the views.
            if (args.OldPage == (Int32)this.PageId)
            {
                // Arms UserControl_Unloaded to unsubscribe the editing events.
                this.isLoad = true;

                EditingMethods.Instance.Pause();

                if (MediaAssetManager.Instant.IsAddingFiles())
                {
                    MediaAssetManager.Instant.CancelAsync();
                }

                //quit model dialog in case user quit page by windows cosole command
                AppSolution.GetEvent<NotifyCloseModelessDialogEvent>().Publish(EventArgs.Empty);

                this.UnloadEditUI();
            }
        }

        /// <summary>
        /// Runs the second half of entering the page once the control is in the visual tree.
        /// Without a preceding switch to this page, isLoad is false and nothing here runs.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.isLoad)
            {
                this.isLoad = false;

                // OnUndoRedoChanged and OnMovieLoaded receive events only between this point and
                // UserControl_Unloaded.
                EditingSolution.GetEvent<UndoRedoChangedEvent>().Subscribe(this.OnUndoRedoChanged);
                EditingSolution.GetEvent<EditingLoadedEvent>().Subscribe(this.OnMovieLoaded);

                // The limitation message is shown only when the music-sample value is zero or
                // below and GetLimitation reports a positive value. The value is then read again,
                // and samples are loaded only if it has become positive while the message was
                // shown.
                if (LicenseHelper.GetLimitationValue(LicenseLimitationId.MusicSamples) <= 0
                    && LicenseHelper.GetLimitation(LicenseLimitationId.MusicSamples, 34) > 0)
                {
                    LicenseHelper.ShowLimitationMessage(LicenseLimitationId.MusicSamples, AppSolution.MainWindowHandle);
                    if (LicenseHelper.GetLimitationValue(LicenseLimitationId.MusicSamples) > 0)
                    {
                        CategoryManager.Instance.LoadMusicSample();
                    }
                }

                // Starts loading the movie; OnMovieLoaded, subscribed just above, handles
                // EditingLoadedEvent.
                EditingViewSolution.Manager.StartMovieLoad();

                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
                {
                    // Deferred to ContextIdle. It sends DirectionFlag with 1, which
                    // UserControl_Unloaded sets back to 0, and restores the arrow cursor that
                    // OnSwitchPage set to wait.
                    AMCMethods.CommandHandler(AMCCommandId.DirectionFlag, new IntPtr(1), IntPtr.Zero);
                    Mouse.SetCursor(Cursors.Arrow);
                }));
            }
        }

        /// <summary>
        /// Unsubscribes only after a switch has armed isLoad, but always queues DirectionFlag 0, so
        /// the flag is reset on every unload.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (this.isLoad)
            {
                this.isLoad = false;

                EditingSolution.GetEvent<UndoRedoChangedEvent>().Unsubscribe(this.OnUndoRedoChanged);
                EditingSolution.GetEvent<EditingLoadedEvent>().Unsubscribe(this.OnMovieLoaded);
            }

            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
            {
                AMCMethods.CommandHandler(AMCCommandId.DirectionFlag, IntPtr.Zero, IntPtr.Zero);
            }));
        }

        /// <summary>
        /// Gives the initial toolbar state for this page. Save As and Next are shown enabled;
        /// Export, Undo, Redo and Save are shown disabled until OnUndoRedoChanged enables them.
        /// Every other button, MultiExport included, starts hidden.
        /// </summary>
        public void GetButtonDefaultStatus(
            ToolBarButtonId buttonId,
            out Boolean isShow,
            out Boolean isEnable)
        {
            switch (buttonId)
            {
                case ToolBarButtonId.SaveAs:
                    isShow = true;
                    isEnable = true;
                    break;

                case ToolBarButtonId.Export:
                case ToolBarButtonId.Undo:
                case ToolBarButtonId.Redo:
                case ToolBarButtonId.Save:
                    isShow = true;
                    isEnable = false;
                    break;

                case ToolBarButtonId.Next:
                    isShow = true;
                    isEnable = true;
                    break;

                default:
                    isShow = false;
                    isEnable = false;
                    break;
            }
        }

        /// <summary>
        /// Runs the toolbar action. LeaveEditingPage is set true only by Export, MultiExport and
        /// Next, and is reset to false after the switch completes.
        /// </summary>
        public void DoButtonClick(ToolBarButtonId buttonId)
        {
            switch (buttonId)
            {
                case ToolBarButtonId.Export:
                    {
                        // Fills empty intro and outro placeholders before the title is synced
                        // below.
                        this.AutoFillEmptyIntroOutroPlaceHold();
                        EditingSolution.Manager.LeaveEditingPage = true;

                        // Two analytics events record whether background rendering is on as the
                        // project leaves the editor.
                        if (EditingSolution.Configuration.BGRendering.IsEnabled)
                        {
                            GAnalyticsHelper.Instance.TrackEvent("Level 2",
                                "Editing project closed with BR on",
                                "Background Rendering", "Editing screen");

                            GAnalyticsHelper.Instance.TrackEvent("Level 1",
                               "Background Rendering Used",
                                "Background Rendering", "Editing screen");
                        }
                        else
                        {
                            GAnalyticsHelper.Instance.TrackEvent("Level 2",
                                "Editing project closed with BR off",
                                "Background Rendering", "Editing screen");

                            GAnalyticsHelper.Instance.TrackEvent("Level 1",
                                "Background Rendering Not Used",
                                "Background Rendering", "Editing screen");
                        }

                        // synced is set by the Background-priority delegate and read only after
                        // ShowProgressDialog returns. The jump to the export page happens only if
                        // the sync finished without throwing by then; the finally block closes the
                        // progress dialog either way.
                        bool synced = false;
                        Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(delegate ()
                        {
                            try
                            {
                                this.SyncToTitle(false, true);
                                synced = true;
                            }
                            finally
                            {
                                EditingViewSolution.Manager.CloseProgressDialog();
                            }
                        }));

                        // Opened with both flags false; the queued sync delegate is what closes
                        // it.
                        EditingViewSolution.Manager.ShowProgressDialog(false, false);

                        if (synced)
                        {
                            AMCMethods.CommandHandler(AMCCommandId.JumpExportPage, IntPtr.Zero, IntPtr.Zero);
                        }
                    }
                    break;

                case ToolBarButtonId.MultiExport:
                {
                    this.AutoFillEmptyIntroOutroPlaceHold();
                    EditingSolution.Manager.LeaveEditingPage = true;

                    if (EditingSolution.Configuration.BGRendering.IsEnabled)
                    {
                        GAnalyticsHelper.Instance.TrackEvent("Level 2",
                            "Editing project closed with BR on",
                            "Background Rendering", "Editing screen");

                        GAnalyticsHelper.Instance.TrackEvent("Level 1",
                           "Background Rendering Used",
                            "Background Rendering", "Editing screen");
                    }
                    else
                    {
                        GAnalyticsHelper.Instance.TrackEvent("Level 2",
                            "Editing project closed with BR off",
                            "Background Rendering", "Editing screen");

                        GAnalyticsHelper.Instance.TrackEvent("Level 1",
                            "Background Rendering Not Used",
                            "Background Rendering", "Editing screen");
                    }

                    // Syncs and jumps when there are no other items, or when the user accepts the
                    // Query2Wof query; otherwise the click does nothing more. SyncToTitle(true)
                    // passes the selection flag to SaveTitle.
                    if (!EditingMethods.Instance.HasOtherItems()
                        || ContinueQueryHelper.GetQueryResult(QueryType.Query2Wof))
                    {
                        this.SyncToTitle(true);

                        TitleLoadInfo info = AMCMethods.ExpressFunc.GetTitleInfo();
                        AMCMethods.CommandHandler(AMCCommandId.JumpExportPage, IntPtr.Zero, IntPtr.Zero);
                    }
                }
                break;

                case ToolBarButtonId.Save:
                    {
                        EditingSolution.Manager.LeaveEditingPage = false;

                        // The title is synced before the file command runs.
                        this.SyncToTitle();

                        // A non-empty IsTemplateProject holds the template's path, and saving then
                        // renames the project instead of doing a plain FileSave.
                        if (EditingSolution.Manager.IsTemplateProject.Length > 0)
                        {
                            //template -> nvc
                            string path = EditingSolution.Manager.IsTemplateProject;
                            // Replaces the last four characters with ".nvc", so "clip.abc" becomes
                            // "clip.nvc". The path must have at least four characters for
                            // Substring.
                            path = path.Substring(0, path.Length - 4) + ".nvc";
                            if (AMCMethods.CommandHandler(AMCCommandId.FileRename, IntPtr.Zero, Marshal.StringToHGlobalUni(path)))
                            {
                                // Clearing the path after a successful rename makes later saves
                                // take the FileSave branch.
                                EditingSolution.Manager.IsTemplateProject = "";
                                // Save stays shown and is enabled only for a non-empty project
                                // with unsaved changes.
                                PageToolBar.UpdateToolBarButton(ToolBarButtonId.Save, true, !EditingMethods.Instance.IsEmpty && EditingMethods.Instance.IsChanged(false));
                            }
                        }
                        else
                        {
                            if (AMCMethods.CommandHandler(AMCCommandId.FileSave, IntPtr.Zero, IntPtr.Zero))
                            {
                                PageToolBar.UpdateToolBarButton(ToolBarButtonId.Save, true, !EditingMethods.Instance.IsEmpty && EditingMethods.Instance.IsChanged(false));
                            }
                        }
                    }
                    break;

                case ToolBarButtonId.SaveAs:
                    {
                        EditingSolution.Manager.LeaveEditingPage = false;

                        this.SyncToTitle();

                        // Unlike the template branch, FileRename here is given a zero lParam, so
                        // no target path is passed.
                        if (AMCMethods.CommandHandler(AMCCommandId.FileRename, IntPtr.Zero, IntPtr.Zero))
                        {
                            PageToolBar.UpdateToolBarButton(ToolBarButtonId.Save, true, !EditingMethods.Instance.IsEmpty && EditingMethods.Instance.IsChanged(false));
                        }
                    }
                    break;

                case ToolBarButtonId.Undo:
                    {
                        EditingSolution.Manager.LeaveEditingPage = false;

                        // Without a current view or history the click is ignored. The early return
                        // skips the reset at the end of the method, which has no effect because
                        // the flag was just set to false.
                        if (EditingViewSolution.Current == null || EditingViewSolution.Current.History == null)
                        {
                            return;
                        }

                        //undo
                        EditingViewSolution.Current.History.Undo();
                    }
                    break;

                case ToolBarButtonId.Redo:
                    {
                        EditingSolution.Manager.LeaveEditingPage = false;

                        if (EditingViewSolution.Current == null || EditingViewSolution.Current.History == null)
                        {
                            return;
                        }

                        //redo
                        EditingViewSolution.Current.History.Redo();
                    }
                    break;

                case ToolBarButtonId.Next:
                    {
                        EditingSolution.Manager.LeaveEditingPage = true;

                        this.AutoFillEmptyIntroOutroPlaceHold();

                        if (EditingSolution.Configuration.BGRendering.IsEnabled)
                        {
                            GAnalyticsHelper.Instance.TrackEvent("Level 2",
                                "Editing project closed with BR on",
                                "Background Rendering", "Editing screen");

                            GAnalyticsHelper.Instance.TrackEvent("Level 1",
                                "Background Rendering Used",
                                "Background Rendering", "Editing screen");
                        }
                        else
                        {
                            GAnalyticsHelper.Instance.TrackEvent("Level 2",
                                "Editing project closed with BR off",
                                "Background Rendering",
                                "Editing screen");

                            GAnalyticsHelper.Instance.TrackEvent("Level 1",
                                "Background Rendering Not Used",
                                "Background Rendering",
                                "Editing screen");
                        }

                        // An empty project opens the title wizard dialog before the sync and the
                        // page change.
                        if (EditingMethods.Instance.IsEmpty)
                        {
                            AMCMethods.DialogHandler(AMCDialogId.TitleWizardDialog, IntPtr.Zero, IntPtr.Zero);
                        }

                        this.SyncToTitle();
                        MainWindow.NextPage();
                    }
                    break;
            }
            EditingSolution.Manager.LeaveEditingPage = false;
        }

        /// <summary>
        /// Refreshes the toolbar for the loaded movie, then consumes a pending external theme id
        /// once. The id is parsed as a GUID (the Guid constructor throws on a malformed string),
        /// cleared so later loads skip it, stored as the theme, and the movie wizard is shown.
        /// </summary>
        private void OnMovieLoaded(EditingLoadedEventArgs args)
        {
            this.OnUndoRedoChanged(EventArgs.Empty);

            if (!string.IsNullOrEmpty(MainWindow.ExternalThemeId))
            {
                Guid themeGuid = new Guid(MainWindow.ExternalThemeId);
                MainWindow.ExternalThemeId = string.Empty;
                EditingSolution.ConfigurationThemeGuid = themeGuid;
                MovieWizardHelper.DiaplayMovieWizard(true);
            }
        }

        /// <summary>
        /// Recomputes toolbar states after each history change. With no view or history, every
        /// button is disabled and MultiExport is hidden.
        /// </summary>
        public void OnUndoRedoChanged(EventArgs args)
        {
            EditingViewSolution.EditViewModel.CheckTimelineSetting();

            if (EditingViewSolution.Current == null || EditingViewSolution.Current.History == null)
            {
                PageToolBar.UpdateToolBarButton(ToolBarButtonId.Undo, true, false);
                PageToolBar.UpdateToolBarButton(ToolBarButtonId.Redo, true, false);
                PageToolBar.UpdateToolBarButton(ToolBarButtonId.Save, true, false);
                PageToolBar.UpdateToolBarButton(ToolBarButtonId.Export, true, false);
                PageToolBar.UpdateToolBarButton(ToolBarButtonId.MultiExport, false, false);
            }
            else
            {
                PageToolBar.UpdateToolBarButton(ToolBarButtonId.Undo, true, EditingViewSolution.Current.History.CanUndo);
                PageToolBar.UpdateToolBarButton(ToolBarButtonId.Redo, true, EditingViewSolution.Current.History.CanRedo);
                PageToolBar.UpdateToolBarButton(ToolBarButtonId.Save, true, !EditingMethods.Instance.IsEmpty && EditingMethods.Instance.IsChanged(false));
                PageToolBar.UpdateToolBarButton(ToolBarButtonId.Export, true, !EditingMethods.Instance.IsEmpty);
                // MultiExport is shown only in DraftIntelligent mode, and is enabled when the
                // project is not empty and has a main video item.
                PageToolBar.UpdateToolBarButton(ToolBarButtonId.MultiExport, EditingSolution.Manager.CurrentTitle.ActiveMode == MovieMode.DraftIntelligent, !EditingMethods.Instance.IsEmpty && EditingMethods.Instance.HasMainVideoItem());
            }

        }

        /// <summary>
        /// Closes modeless dialogs, saves the current title into a fresh TitleLoadInfo, and pushes
        /// it back only when SaveTitle succeeds. selection is passed to SaveTitle and quiet to
        /// SetTitleInfo.
        /// </summary>
        public void SyncToTitle(bool selection = false, bool quiet = false)
        {
            AppSolution.GetEvent<NotifyCloseModelessDialogEvent>().Publish(EventArgs.Empty);

            TitleLoadInfo info = new TitleLoadInfo();
            if (EditingSolution.Manager.Saver.SaveTitle(EditingSolution.Manager.CurrentTitleId, ref info, selection))
            {
                AMCMethods.ExpressFunc.SetTitleInfo(info, quiet);
            }
        }

        /// <summary>
        /// Called from the constructor. CategoryManager.Initialize runs on a thread-pool thread, so
        /// it may still be running when the page is first shown.
        /// </summary>
        private void Preload()
        {
            EditingSolution.Manager.InitEffect();

            AppSolution.SetRemainMemory(EditingSolution.Configuration.Editing.NEEOOPRemainMemory);

            ThreadPool.QueueUserWorkItem(delegate (Object obj)
            {
                String title = Strings.Unknown;
                CategoryManager.Instance.Initialize();
            });
        }
        /// <summary>
        /// Builds the editing views inside ControlHostElement.
        /// </summary>
        private void LoadEditUI()
        {
            NVTrace.TraceOutput("Enter Editing Page.");

            //load views into tab
            EditingViewSolution.Manager.LoadEditingView(this.ControlHostElement);
        }

        /// <summary>
        /// Pauses the main preview before the views are removed.
        /// </summary>
        private void UnloadEditUI()
        {
            EditingViewSolution.PreivewView.MainPlayback.Pause();

            //unload views in tab
            EditingViewSolution.Manager.UnloadEditingView();
            NVTrace.TraceOutput("Exit Editing Page.");
        }
        /// <summary>
        /// Returns the filler's result, which the callers in this class ignore.
        /// </summary>
        private Boolean AutoFillEmptyIntroOutroPlaceHold()
        {
            IntroOutroAutoFiller autoFiller = new IntroOutroAutoFiller();

            return autoFiller.Fill();
        }
    }
}
