/*
 * Shows the groups of a duplicate scan result and lets the user mark each entry to keep or remove,
 * select entries with plain, Ctrl and Shift clicks, and then remove the marked files from disk.
 * Loaded flattens every group's items into itemsSequence. That flat list sets the Shift-click
 * ranges and feeds the CanExecute checks of the marking commands. The commands change IsDelete
 * through SetKeepItems, then refresh group counts and the summary. The Next button queues the
 * removal on the engine dispatcher while a modal ProgressDialog polls the shared counters with a
 * timer. Closing that dialog sets isDeleteStoped, which makes the worker loops break, and
 * Dialog_Closed moves on to the summary view.
 */
using Microsoft.VisualBasic.FileIO;
using Ellemex.Duplicate.Controls;
using Ellemex.Duplicate.Helper;
using Ellemex.Duplicate.Models;
using Ellemex.Duplicate.Properties;
using Ellemex.Duplicate.Resources;
using Ellemex.DuplicateManager;
using Ellemex.Framework.UXLibrary.Controls;
using Ellemex.Framework.UXLibrary.Dialogs;
using TorsaLia;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;


namespace Ellemex.Duplicate
{
  /// <summary>
  /// Interaction logic for DuplicateView.xaml
  /// </summary>
  public partial class DuplicateView : UserControl, Ellemex.Duplicate.Views.IViewCommon
  {
    /// <summary>
    /// Default false; Loaded turns it on at its end and Unloaded turns it off, so it is true only
    /// while the view is on screen. As a dependency property it can be followed by XAML bindings.
    /// </summary>
    public static readonly DependencyProperty IsSelectionBoxEnableProperty =
      DependencyProperty.Register("IsSelectionBoxEnable", typeof(bool), typeof(DuplicateView), new UIPropertyMetadata(false));

    /// <summary>
    /// Created fresh for each removal run in btn_next_Click; Dialog_Closed detaches the three
    /// handlers that were attached to it.
    /// </summary>
    private ProgressDialog dialog;
		/// <summary>
		/// Shown behind the progress dialog with the main window as owner; Dialog_Closed closes it
		/// and clears the field.
		/// </summary>
		private Ellemex.Duplicate.Views.ShadowWindow2 shadowWindow;
    /// <summary>
    /// Files the worker has attempted in the current run, whether or not the removal succeeded. It
    /// is incremented in finally blocks so progress always advances, and UpdateTimerProc reads it
    /// from the UI thread.
    /// </summary>
    private int deletedCount;
    /// <summary>
    /// Files the current run expects to handle, worked out by the worker's first pass; progress is
    /// deletedCount divided by this value.
    /// </summary>
    private int count;
    private DispatcherTimer updateTimer;
    /// <summary>
    /// Set by the worker at the very end of its queued work. The timer closes the dialog only when
    /// this is true and deletedCount has reached count.
    /// </summary>
    private bool isFinished;
    /// <summary>
    /// Starts true so IsInProgressing reads false before any run. A run sets it false; closing the
    /// dialog or a folder handover sets it back to true, and every worker loop checks it before
    /// each item.
    /// </summary>
    private bool isDeleteStoped = true;
		/// <summary>
		/// Anchor for Shift-click ranges; set by plain clicks, Ctrl clicks and right clicks, but
		/// not by Shift clicks.
		/// </summary>
		private ItemBase lastSelectedItem;
    /// <summary>
    /// Every item of every group in group order, rebuilt on each Loaded. Index positions in this
    /// list define Shift ranges, and the selection counts behind the commands are taken from it.
    /// </summary>
    private ObservableCollection<ItemBase> itemsSequence = new ObservableCollection<ItemBase>();
    private Duplicate duplicate;
    /// <summary>
    /// Raised just before a deferred ScrollIntoView so that dupListBox_RequestBringIntoView lets
    /// exactly one bring-into-view request through.
    /// </summary>
    private bool isLinkButtonClicked;
    /// <summary>
    /// The constructor swaps a null argument for an empty Duplicate, so the view starts with a
    /// usable result.
    /// </summary>
    public Duplicate Duplicate {
      get {
        return this.duplicate;
      }
      set {
        this.duplicate = value;
      }
    }
    /// <summary>
    /// These fixed answers, with Title, IsZooming and ThumbnailSize, are passed to
    /// Locator.SetTitleBar in Loaded: the title bar is shown and the back, refresh, zoom and
    /// view-type buttons are hidden.
    /// </summary>
    public bool IsShowMainWindowTitleBar {
			get {
				return true;
			}
		}
		public bool IsShowMainWindowBackButton {
			get {
				return false;
			}
		}
		public bool IsShowMarkButton {
			get {
				return true;
			}
		}
		public bool IsShowRefreshButton {
			get {
				return false;
			}
		}
		public string Title{ get; set; }
		public bool IsZoomVisible {
			get {
				return false;
			}
		}
		public bool IsShowViewTypeChangeButton {
			get {
				return false;
			}
		}
		public bool IsZooming{ get; set; }
		public int ThumbnailSize{ get; set; }
		public System.Windows.Input.ICommand RefreshCommand{ get; private set;}
		public Ellemex.Duplicate.Views.ViewType CurrentViewType {
      get { return Ellemex.Duplicate.Views.ViewType.DuplicateView; }
    }
    /// <summary>
    /// True from the start of a removal run until the dialog closes or a folder handover cancels
    /// it.
    /// </summary>
    public bool IsInProgressing {
      get {
        return !isDeleteStoped;
      }
    }

    public bool IsSelectionBoxEnable {
      get { return (bool)GetValue(IsSelectionBoxEnableProperty); }
      set {
        SetValue(IsSelectionBoxEnableProperty, value);
      }
    }

    /// <summary>
    /// The inverse of the same license check that btn_next_Click uses to choose between removing
    /// files and opening the purchase page.
    /// </summary>
    public bool IsTrialVersion {
      get {
        return !EllemexLicenseWrap.License_Check(415, 568);
      }
    }

    /// <summary>
    /// Setup that must repeat each time the view is shown is done in the Loaded handler and not
    /// here. Setting DataContext to the view itself lets the XAML bind to the commands and
    /// properties declared in this class.
    /// </summary>
    public DuplicateView(Duplicate dup)
      {
            InitializeComponent();
            this.duplicate = dup;
            if (dup == null)
            {
                this.duplicate = new Duplicate();
            }
            this.Title = Ellemex.Duplicate.Resources.Strings.IDS_VIEW_AND_CHECK_RESULT;
            this.DataContext = this;
            this.Loaded += DuplicateView_Loaded;
            this.Unloaded += DuplicateView_Unloaded;
        }

        private void DuplicateView_Unloaded(object sender, RoutedEventArgs e)
        {
            //hide selection box when leaving
            this.IsSelectionBoxEnable = false;
        }

        /// <summary>
        /// Handles folders handed over by another application. It acts only when this view is
        /// current. On the UI thread it asks whether the current result may be dropped; on Yes it
        /// stops any running removal and returns to the start view.
        /// </summary>
        public void DuplicateView_NewArgsReceived(string[] Folders, string sourceApp)
        {
            if ((Locator.GetCurrentView() as Ellemex.Duplicate.Views.IViewCommon).CurrentViewType != Ellemex.Duplicate.Views.ViewType.DuplicateView)
            {
                return;
            }
			// Invoke blocks the calling thread until the user has answered the message box and
			// navigation is done.
			Locator.UIDispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal
				, new System.Action(
				() =>
				{

					string message = String.Format(Ellemex.Duplicate.Resources.Strings.IDS_DUP_HANDOVER_FOLDERS_BE_LOST, sourceApp);
					if (Controls.UXMessageBox.Show((Controls.NeverShowAgain)null, message, MessageBoxButton.YesNo) == MessageBoxResult.No)
					{
						return;
					}
					// Raising the stop flag before Close makes the worker leave its loops. Close
					// raises Closing and Closed, so Dialog_Closed still switches to the summary
					// view before goBackBegining runs.
					if (this.IsInProgressing)
					{
						isDeleteStoped = true;
						if (this.dialog != null)
						{
							this.dialog.Close();
						}   
					}

					Locator.goBackBegining();
				}));
		}

    /// <summary>
    /// Runs on every visit to the view: it pushes the title bar setup, rebuilds the flat item list,
    /// refreshes the summary, focuses the first entry and restarts thumbnail loading if it was
    /// stopped.
    /// </summary>
    private void DuplicateView_Loaded(object sender, RoutedEventArgs e)
    {
			Locator.SetTitleBar(IsShowMainWindowTitleBar, Title, IsShowMainWindowBackButton, IsShowRefreshButton
				, IsZoomVisible, IsZooming, ThumbnailSize, false, false, IsShowViewTypeChangeButton);

			// Cleared first because Loaded fires again on each return to this view; without it
			// every item would be added once more.
			this.itemsSequence.Clear();
      this.Duplicate.Items.ForEach(i =>
      {
        i.Items.ForEach(j =>
        {
          itemsSequence.Add(j);
        });
      });
      this.Duplicate.UpdateSummaryInfo();

      //select first item after loaded
      if (this.dupListBox.Items.Count > 0)
      {
        // The container can still be null when the list has not generated it yet, and then
        // focusing is skipped.
        var lbi = this.dupListBox.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem;
        if (lbi != null)
        {
          lbi.Focus();
        }
      }
      //show selection box after loaded
      this.IsSelectionBoxEnable = true;
      //get cached thumbnails and update
      if (DuplicateHelper.StopGetThumbnail)
      {
        DuplicateHelper.StopGetThumbnail = false;
        Locator.ThumbnailDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
          {
            DuplicateHelper.BuildThumbnailProviderAsyc(this.Duplicate.AllFiles);
          }));
      }
    }
    /// <summary>
    /// Stops thumbnail loading before deciding anything. When the setting allows it and the
    /// previous view is not the summary, it asks for confirmation; answering No keeps the user on
    /// this view with thumbnails still stopped.
    /// </summary>
    private void btn_back_Click(object sender, RoutedEventArgs e)
    {
      DuplicateHelper.StopGetThumbnail = true;
      //filter the back history
      var previousView = Locator.GetPreviousView();
      if (Ellemex.Duplicate.Properties.Settings.Default.IsShowGoBackHomeViewWarning)
      {
        if (!(previousView is SummaryView))
        {
          //Back home warning
          Ellemex.Duplicate.Controls.NeverShowAgain nbw = new Ellemex.Duplicate.Controls.NeverShowAgain(
            () =>
            {
              // The dialog's checkbox means "never show again", so the getter and setter invert
              // the stored warning setting.
              return !Ellemex.Duplicate.Properties.Settings.Default.IsShowGoBackHomeViewWarning;
            },
            value =>
            {
              Ellemex.Duplicate.Properties.Settings.Default.IsShowGoBackHomeViewWarning = !value;
            }
            );
          string message = string.Format("{0}", Strings.IDS_DUP_RESULT_WILL_BE_CANCELED_1);
          if (
            Controls.UXMessageBox.Show(
              nbw, message, MessageBoxButton.YesNo)
            == MessageBoxResult.No)
          {
            return;
          }
        }
      }
      Locator.goBackView();
    }
    /// <summary>
    /// With a valid license: confirms the number of files to remove, resets the shared run state,
    /// queues the removal on the engine dispatcher, then shows the progress dialog modally while a
    /// timer polls the counters. Without a license it opens the purchase page.
    /// </summary>
    private void btn_next_Click(object sender, RoutedEventArgs e)
    {
			if (EllemexLicenseWrap.License_Check(415, 568))
			{
				// Same counting rule as the confirmation text: marked, not yet removed and not
				// inside a duplicate folder, with a folder counting its remaining files.
				int items = this.GetCurrentRemoveCount();
				var result = Ellemex.Duplicate.Controls.UXMessageBox.Show(string.Format(Strings.IDS_REMOVE_ITEMS_WARNING + "\n"
					+ string.Format(Strings.IDS_TOTAL_IMAGE_NUMBER, items))
					, Strings.IDS_REMOVE_IMAGES_DLG_TITLE_1, MessageBoxButton.YesNo);
				if (result == MessageBoxResult.No)
				{
					return;
				}
				List<string> foldersPath = new List<string>();
				// Thumbnail work is stopped and a full collection with finalizers is forced before
				// any file is touched.
				DuplicateHelper.StopGetThumbnail = true;
				GC.Collect();
				GC.WaitForPendingFinalizers();
				// Reports the number of keep/remove changes gathered by the Counter calls in the
				// marking handlers.
				GAForExactDetection.TrackItemChangedCount(Counter.Instance.GetCount("itemChangedCount"));
				// Reset before the work is queued so the timer never sees values left from an
				// earlier run; isDeleteStoped false also makes IsInProgressing true.
				this.deletedCount = 0;
				count = 0;
				this.isFinished = false;
				this.isDeleteStoped = false;

				// One setting decides for both files and folders whether they go to the Recycle
				// Bin or are removed permanently.
				RecycleOption deleteMethod = Settings.Default.IsPermanentlyDelete ? RecycleOption.DeletePermanently : RecycleOption.SendToRecycleBin;
				// Filled only by the worker and handed to the UI thread in one step at the end.
				var deletedItems = new List<ItemBase>();

				// BeginInvoke returns at once, so the dialog below is shown while this runs. The
				// work has three passes: count the files to remove, remove them, then remove
				// parent folders left empty.
				Locator.EngineDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
				{
					foreach (var item in this.Duplicate.Items)
					{
						if (this.isDeleteStoped)
						{
							break;
						}
						foreach (var subItem in item.Items)
						{
							if (this.isDeleteStoped)
							{
								break;
							}
							// Counting pass. Example: a marked FileItem adds 1, and a marked
							// FolderItem with 3 files of which 1 is already removed adds 2, giving
							// count 3.
							if (subItem.IsDelete && !subItem.IsInDuplicateFolderMode && !subItem.IsDeleted)
							{
								if (subItem is FileItem)
								{
									count++;
								}
								else if (subItem is FolderItem)
								{
									count += (subItem as FolderItem).Files.Count(i => !i.IsDeleted);
								}
							}
						}
					}
					foreach (var item in this.Duplicate.Items)
					{
						if (this.isDeleteStoped)
						{
							break;
						}
						foreach (var subItem in item.Items)
						{
							if (this.isDeleteStoped)
							{
								break;
							}
							// The item belongs to a duplicate folder whose group is still in the
							// result list; such items are passed over in this pass.
							bool exist = subItem.IsInDuplicateFolder
								&& subItem.DupFolderItem != null
								&& this.Duplicate.Items.Any(i => i.Title == subItem.DupFolderItem.Title);
							if (subItem.IsDelete && !exist && !subItem.IsDeleted)
							{
								if (subItem is FileItem)
								{
									try
									{
										// Each distinct parent folder is recorded once for the
										// empty-folder cleanup after the removal pass.
										if (!foldersPath.Contains(subItem.FolderPath))
										{
											foldersPath.Add(subItem.FolderPath);
										}
										// OnlyErrorDialogs lets the shell show its error dialogs
										// but no progress UI.
										FileSystem.DeleteFile(subItem.Path, UIOption.OnlyErrorDialogs, deleteMethod);
										subItem.IsDeleted = true;
										deletedItems.Add(subItem);
										this.Duplicate.AllFiles.Remove(subItem.Path);
									}
									catch (Exception ex)
									{
										MHStackTrace.Instance.Trace(ex);
										// A failed call still counts as removed when the file no
										// longer exists, so files already gone from disk are
										// dropped from the result too.
										if (!File.Exists(subItem.Path))
										{
											subItem.IsDeleted = true;
											deletedItems.Add(subItem);
											this.Duplicate.AllFiles.Remove(subItem.Path);
										}
									}
									finally
									{
										// Runs on success and failure alike, so the progress bar
										// can reach its end even when some removals fail.
										this.deletedCount++;
									}
								}
								else if (subItem is FolderItem)
								{
									var fi = subItem as FolderItem;
									// Files of a folder item are removed one by one, and the stop
									// flag is checked before each, so a cancel can stop partway
									// through a folder.
									foreach (var file in fi.Files)
									{
										if (this.isDeleteStoped)
										{
											break;
										}
										try
										{
											// Files removed in an earlier run are skipped without
											// counting toward deletedCount.
											if (file.IsDeleted)
											{
												continue;
											}
											Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(file.Path, Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs, deleteMethod);
											file.IsDeleted = true;
											deletedItems.Add(file);
											this.Duplicate.AllFiles.Remove(subItem.Path);
										}
										catch (Exception)
										{
											if (!File.Exists(file.Path))
											{
												file.IsDeleted = true;
												deletedItems.Add(file);
												this.Duplicate.AllFiles.Remove(subItem.Path);
											}
										}
										finally
										{
											this.deletedCount++;
										}
									}
									try
									{
										// The folder itself is removed only when it holds no files
										// any more, counting the files in its subfolders too.
										if (Directory.GetFiles(fi.Path, "*", System.IO.SearchOption.AllDirectories).Count() == 0)
										{
											// Uses the same recycle-or-permanent option as the
											// files; the folder is added to deletedItems only
											// after this call returns.
											Microsoft.VisualBasic.FileIO.FileSystem.DeleteDirectory(fi.Path, Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs, deleteMethod);
											deletedItems.Add(fi);
										}
									}
									catch (Exception ex)
									{
										MHStackTrace.Instance.Trace(ex);
									}
								}
							}
						}
					}
					//remove empty folder
					foreach (var path in foldersPath)
					{
						try
						{
							if (Directory.Exists(path)
								&& Directory.GetFiles(path).Count() == 0
								&& Directory.GetDirectories(path).Count() == 0)
							{
								Microsoft.VisualBasic.FileIO.FileSystem.DeleteDirectory(path, Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs, deleteMethod);
								deletedItems.Add(new FolderItem() { Path = path });
							}
						}
						catch (Exception)
						{

						}
					}
					// DeletedItems is filled on the UI dispatcher so the collection changes on the
					// thread that owns the view.
					Locator.UIDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
					{
						foreach (var item in deletedItems)
						{
							this.Duplicate.DeletedItems.Add(item);
						}
					}));
					// Set after the UI update is queued, so the timer may close the dialog before
					// DeletedItems has been filled.
					this.isFinished = true;
				}));

				// Skipped when the worker has already finished, which can happen when the engine
				// dispatcher completes the work before this check.
				if (!this.isFinished)
				{
					this.dialog = new ProgressDialog();
					this.dialog.Title = Strings.IDS_REMOVE_IMAGES_DLG_TITLE_1;
					// The progress text starts at 0; UpdateTimerProc replaces the same placeholder
					// with the running count.
					this.dialog.leftText.Text = Strings.IDS_REMOVE_DUPLICATE_PROGRESS_1.Replace("[NUMBER]", string.Empty + 0);
					this.dialog.progressBar.Value = 0;
					this.dialog.Closing += Dialog_Closing;
					this.dialog.Closed += Dialog_Closed;
					this.dialog.Loaded += Dialog_Loaded;
					this.shadowWindow = new Ellemex.Duplicate.Views.ShadowWindow2() { Owner = System.Windows.Application.Current.MainWindow };
					this.shadowWindow.Show(System.Windows.Application.Current.MainWindow);
					// Ticks every half second at Background priority on this thread. ShowDialog
					// blocks below, but its nested message loop keeps the timer firing.
					this.updateTimer = new DispatcherTimer(TimeSpan.FromSeconds(0.5), DispatcherPriority.Background,
						UpdateTimerProc, Dispatcher.CurrentDispatcher);
					this.updateTimer.IsEnabled = true;
					this.updateTimer.Start();
					// Returns only after the dialog closes, which happens either when the timer
					// sees the run complete or when the user closes it.
					this.dialog.ShowDialog();
				}
			}
			else
			{
				//Go to purchase page
				System.Diagnostics.Process.Start("https://www.vendor.example/redir.php?id=14187");
			}
    }

    /// <summary>
    /// Records a page view each time the removal dialog opens.
    /// </summary>
    void Dialog_Loaded(object sender, RoutedEventArgs e)
    {
      GAnalyticsHelper.TrackPageView("Remove duplicates", null);
    }

    /// <summary>
    /// Counts, over all groups, the items marked to remove that are not yet removed and not inside
    /// a duplicate folder. A FileItem counts 1 and a FolderItem counts its files not yet removed.
    /// Example: two marked files plus a marked folder with 4 of 5 files remaining gives 6.
    /// </summary>
    private int GetCurrentRemoveCount()
    {
      int removeCount = 0;
      this.duplicate.Items.ForEach(
        i =>
        {
          i.Items.ForEach(
            j =>
            {
              if (j.IsDelete && !j.IsDeleted)
              {
                if (j is FileItem)
                {
                  var item = j as FileItem;
                  if (item != null && !item.IsInDuplicateFolder)
                  {
                    removeCount++;
                  }
                }
                else if (j is FolderItem)
                {
                  var item = j as FolderItem;
                  if (item != null && !item.IsInDuplicateFolder)
                  {
                    removeCount += item.Files.Count(f => !f.IsDeleted);
                  }
                }
              }
            });
        });
      return removeCount;
    }

    /// <summary>
    /// Refreshes the count text and sets the bar to the fraction done. Example: 3 of 12 gives 0.25,
    /// so the bar's range is assumed to be 0 to 1. The division is skipped while count is 0. With
    /// count 0 and the worker finished, 0 &gt;= 0 closes the dialog at the first tick.
    /// </summary>
    private void UpdateTimerProc(object sender, EventArgs e)
    {
      string infomation = Strings.IDS_REMOVE_DUPLICATE_PROGRESS_1.Replace("[NUMBER]", string.Empty + deletedCount);
      this.dialog.leftText.Text = infomation;
      if (this.count != 0)
      {
        this.dialog.progressBar.Value = ((double)this.deletedCount / this.count);
      }
      if (this.deletedCount >= this.count && this.isFinished)
      {
        this.dialog.Close();
      }
    }

    /// <summary>
    /// Reached both when the user closes the dialog and when the timer closes it. Raising the flag
    /// stops the worker at its next item check; files already removed stay removed.
    /// </summary>
    private void Dialog_Closing(object sender, CancelEventArgs e)
    {
      this.isDeleteStoped = true;
      //stop job
    }

    /// <summary>
    /// Detaches the dialog handlers, closes the shadow window and shows a new summary view of the
    /// same result. It then brings the main window forward and stops and drops the timer.
    /// </summary>
    private void Dialog_Closed(object sender, EventArgs e)
    {
      this.dialog.Closing -= Dialog_Closing;
      this.dialog.Closed -= Dialog_Closed;
      this.dialog.Loaded -= Dialog_Loaded;

			if (this.shadowWindow != null)
			{
				this.shadowWindow.Close();
				this.shadowWindow = null;
			}

			//show summary
			var summary = new ExactSummary();
			summary.ResultDup = this.Duplicate;
			Locator.setMainView(new SummaryView(this.Duplicate));
      
			//error bundle main window not in front
      System.Windows.Application.Current.MainWindow.Activate();

      this.updateTimer.Stop();
      this.updateTimer = null;
    }

    /// <summary>
    /// Marks one entry for removal. If no other entry in the same group is still kept, it asks
    /// first, with a file or folder wording. Example: group of 3 with two already marked; clicking
    /// the third leaves showWarning true and shows the prompt. Without an application main window
    /// nothing changes.
    /// </summary>
    private void deleteButton_Click(object sender, RoutedEventArgs e)
    {
      DupItem dupItem = null;
      var button = sender as Button;
      if (button != null)
      {
        var item = button.DataContext as ItemBase;
        bool showWarning = true;
        //check if it's the last item to keep in in the dup folder view
        var origin = e.OriginalSource as DependencyObject;
        if (origin != null)
        {
          var listbox = origin.TryFindSelfOrAncestor<ListBox>();
          if (listbox != null)
          {
            // The enclosing ListBox's DataContext is the entry's group; when it is not a DupItem,
            // no check is possible and showWarning stays true.
            dupItem = listbox.DataContext as DupItem;
            if (dupItem != null)
            {
              foreach (var it in dupItem.Items)
              {
                if (it == item)
                {
                  continue;
                }
                if (!it.IsDelete)
                {
                  // Any other entry still kept means this removal cannot leave the group empty.
                  showWarning = false;
                }
              }
            }
          }
        }
        if (item != null && !showWarning)
        {
          Counter.Instance.Add("itemChangedCount", 1);
          item.IsDelete = true;
          this.Duplicate.UpdateSummaryInfo();
          if (dupItem != null)
          {
            // Refreshes this group and also every group holding an item whose DupFolderItem is
            // this group, since their counts depend on it.
            dupItem.UpdateCount();
            foreach (var i in this.Duplicate.Items)
            {
              if (i.Items.Any(it => it.DupFolderItem == dupItem))
              {
                i.UpdateCount();
              }
            }
          }
        }
        else
        {
          System.Windows.Window owner = System.Windows.Application.Current != null ? System.Windows.Application.Current.MainWindow : null;
          if (owner != null)
          {
            string message = string.Empty;
            if (item is FileItem)
            {
              message = Strings.IDS_ALL_MARKED_FILE_REMOVE_MESSAGE1;
            }
            else
            {
              message = Strings.IDS_ALL_MARKED_FOLDER_REMOVE_MESSAGE1;
            }
            var msgDlg = new Ellemex.Framework.UXLibrary.Dialogs.MessageBoxDlg(
              Strings.IDS_APP_NAME,
              message,
              UseButtons.YesNo,
              PredefinedButtonId.Yes)
            {
              Owner = owner
            };
            msgDlg.ShowDialog();
            // Any answer other than Yes, including closing the dialog, leaves the entry unchanged.
            if (msgDlg.Result != PredefinedButtonId.Yes)
            {
              return;
            }
            Counter.Instance.Add("itemChangedCount", 1);
          item.IsDelete = true;
          this.Duplicate.UpdateSummaryInfo();
          if (dupItem != null)
          {
            dupItem.UpdateCount();
            foreach (var i in this.Duplicate.Items)
            {
              if (i.Items.Any(it => it.DupFolderItem == dupItem))
              {
                i.UpdateCount();
              }
            }
          }
         }
        }
        
      }
    }
    /// <summary>
    /// Marks one entry to keep. No confirmation is needed, since keeping can never leave a group
    /// without a kept entry. The group found through the enclosing ListBox gets the same count
    /// refresh as in deleteButton_Click.
    /// </summary>
    private void keepButton_Click(object sender, RoutedEventArgs e)
    {
      DupItem dupItem = null;
      var button = sender as Button;
      if (button != null)
      {
        var origin = e.OriginalSource as DependencyObject;
        if (origin != null)
        {
          var listbox = origin.TryFindSelfOrAncestor<ListBox>();
          if (listbox != null)
          {
            dupItem = listbox.DataContext as DupItem;
          }
        }
        var item = button.DataContext as ItemBase;
        if (item != null)
        {
          Counter.Instance.Add("itemChangedCount", 1);
          item.IsDelete = false;
          this.Duplicate.UpdateSummaryInfo();
          if (dupItem != null)
          {
            dupItem.UpdateCount();
            foreach (var i in this.Duplicate.Items)
            {
              if (i.Items.Any(it => it.DupFolderItem == dupItem))
              {
                i.UpdateCount();
              }
            }
          }
        }
      }
    }
    /// <summary>
    /// Each inner list box gets the wheel hook when it loads, and itemListBox_Unloaded removes the
    /// same hook.
    /// </summary>
    private void itemListBox_Loaded(object sender, RoutedEventArgs e)
    {
      var listBox = sender as ListBox;
      if (listBox != null)
      {
        listBox.PreviewMouseWheel += List_PreviewMouseWheel;
      }
    }

    /// <summary>
    /// Re-raises the wheel as a MouseWheel event with the list box as source, carrying over the
    /// device, timestamp and delta, so MouseWheel handlers see the original scroll.
    /// </summary>
    private void List_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
      var args = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
      args.RoutedEvent = UIElement.MouseWheelEvent;
      args.Source = sender;
      var listBox = sender as ListBox;
      if (listBox != null)
      {
        listBox.RaiseEvent(args);
      }
    }

    private void itemListBox_Unloaded(object sender, RoutedEventArgs e)
    {
      var listBox = sender as ListBox;
      if (listBox != null)
      {
        listBox.PreviewMouseWheel -= List_PreviewMouseWheel;
      }
    }

    /// <summary>
    /// Opens the image detail view when the group contains any FileItem, otherwise the folder
    /// detail view with the whole result.
    /// </summary>
    private void btn_detail_Click(object sender, RoutedEventArgs e)
    {
      var listBox = sender as Button;
      if (listBox != null)
      {
        var dupItem = listBox.DataContext as DupItem;
        if (dupItem.Items.OfType<FileItem>().Count() != 0)
        {
          Locator.setMainView(
            new ImageDetailView(dupItem));
        }
        else
        {
          Locator.setMainView(new FolderDetailView(dupItem, this.Duplicate));
        }
      }
    }
    /// <summary>
    /// Exposes the flat item list built in Loaded; the same instance is reused, only cleared and
    /// refilled.
    /// </summary>
    public ObservableCollection<ItemBase> ItemsSequence
    {
      get
      {
        return this.itemsSequence;
      }
    }

    /// <summary>
    /// Selection state lives on the items themselves, so this reads it from the flat list in
    /// sequence order.
    /// </summary>
    private List<ItemBase> GetSelectedItems()
    {
      return this.itemsSequence.Where(i => i.IsItemSelected).ToList();
    }

    /// <summary>
    /// Sets IsDelete to the opposite of isKeep on every non-null item not in duplicate-folder mode.
    /// changed goes true only when an item actually flips (IsDelete equal to isKeep before), and
    /// the counter is bumped once per call, not per item. An exception is traced and swallowed,
    /// leaving earlier items already changed.
    /// </summary>
    private void SetKeepItems(List<ItemBase> selectItems, bool isKeep)
    {
      try
      {
        bool changed = false;
        foreach (var item in selectItems)
        {
          if (item != null)
          {
            if (!item.IsInDuplicateFolderMode)
            {
              changed |= item.IsDelete == isKeep;
              item.IsDelete = !isKeep;
              if (item.DupFolderItem != null)
              {
                // The owning duplicate-folder group's counts depend on this flag, so they are
                // refreshed right after it changes.
                item.DupFolderItem.UpdateCount();
              }
            }
          }
        }
        if (changed)
        {
          Counter.Instance.Add("itemChangedCount", 1);
        }
        
      }
      catch (Exception e)
      {
        MHStackTrace.Instance.Trace(e);
      }
    }

    /// <summary>
    /// Selects indexes start through end inclusive and clears all others. Example: 6 items with
    /// start 2 and end 4 leaves items 2, 3 and 4 selected. A start of -1 covers from index 0.
    /// </summary>
    private void SetItemSelected(int start, int end, bool isSelect)
    {
      try
      {
        for (int i = 0; i < itemsSequence.Count; i++)
        {
          if (i >= start && i <= end)
          {
            itemsSequence[i].IsItemSelected = isSelect;
          }
          else
          {
            itemsSequence[i].IsItemSelected = false;
          }
        }
      }
      catch (Exception e)
      {
        MHStackTrace.Instance.Trace(e);
      }
    }

    private void itemListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
    }

    /// <summary>
    /// Scrolls the main list to the group containing this item's duplicate folder. The scroll is
    /// deferred with BeginInvoke and the flag lets its bring-into-view request pass. Marking the
    /// press handled keeps the button from acting on it.
    /// </summary>
    private void folderLinkButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      var button = sender as Button;
      if (button != null)
      {
        var fileItem = button.DataContext as ItemBase;
        DupItem findItem = null;
        // Groups are matched by reference: the first group whose Items contains the
        // DuplicateFolder object wins.
        foreach (var item in duplicate.Items)
        {
          if (item.Items.Contains(fileItem.DuplicateFolder))
          {
            findItem = item;
            break;
          }
        }
        if (findItem == null)
        {
          return;
        }
        this.isLinkButtonClicked = true;
        this.Dispatcher.BeginInvoke(new Action(() =>
          {
            this.dupListBox.ScrollIntoView(findItem);
          }), new object[0]);
        e.Handled = true;
      }
    }

    /// <summary>
    /// Replaces default wheel scrolling with fixed steps of 251 units, clamped to 0 through
    /// ExtentHeight. Example: offset 100 and wheel up gives -151, which is clamped to 0. The event
    /// is always marked handled, so the default scroll never runs.
    /// </summary>
    private void itemListBox_MouseWheel(object sender, MouseWheelEventArgs e)
    {
      var parent = e.OriginalSource as DependencyObject;
      if (parent != null)
      {
        double v = 0;
        var viewer = parent.TryFindSelfOrAncestor<ScrollViewer>();
        if (viewer != null)
        {
          if (e.Delta < 0)
          {
            v = viewer.VerticalOffset + 251;
          }
          else if (e.Delta > 0)
          {
            v = viewer.VerticalOffset - 251;
          }
          if (v < 0)
          {
            v = 0;
          }
          else if (v > viewer.ExtentHeight)
          {
            v = viewer.ExtentHeight;
          }
        }
        // Both branches run the same command with the already clamped target; a zero delta runs
        // neither but still marks the event handled.
        if (e.Delta < 0)
        {
          ScrollBar.ScrollToVerticalOffsetCommand.Execute(v, e.OriginalSource as IInputElement);
        }
        if (e.Delta > 0)
        {
          ScrollBar.ScrollToVerticalOffsetCommand.Execute(v, e.OriginalSource as IInputElement);
        }
        e.Handled = true;
      }
    }

    /// <summary>
    /// Same stepped scrolling as itemListBox_MouseWheel, applied only when the pointer is over the
    /// outer list or outside any list box. Events over inner list boxes are left unhandled for
    /// their own handlers.
    /// </summary>
    private void dupListBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
      var parent = e.OriginalSource as DependencyObject;
      if (parent != null)
      {
        double v = 0;
        var viewer = parent.TryFindSelfOrAncestor<ScrollViewer>();
        if (viewer != null)
        {
          if (e.Delta < 0)
          {
            v = viewer.VerticalOffset + 251;
          }
          else if (e.Delta > 0)
          {
            v = viewer.VerticalOffset - 251;
          }
          if (v < 0)
          {
            v = 0;
          }
          else if (v > viewer.ExtentHeight)
          {
            v = viewer.ExtentHeight;
          }
        }
        var parentListBox = parent.TryFindSelfOrAncestor<ListBox>();
        if (parentListBox == null || parentListBox == dupListBox)
        {
          if (e.Delta < 0)
          {
            ScrollBar.ScrollToVerticalOffsetCommand.Execute(v, e.OriginalSource as IInputElement);
          }
          if (e.Delta > 0)
          {
            ScrollBar.ScrollToVerticalOffsetCommand.Execute(v, e.OriginalSource as IInputElement);
          }
          e.Handled = true;
        }
      }
    }

    /// <summary>
    /// Suppresses the automatic bring-into-view that focus and selection changes cause, so the list
    /// does not jump. The single request following a link click is let through and the flag is
    /// reset.
    /// </summary>
    private void dupListBox_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
    {
      if (isLinkButtonClicked)
      {
        isLinkButtonClicked = false;
        return;
      }
      e.Handled = true;
    }

    /// <summary>
    /// Double click outside any button opens a group. Folder groups open the folder detail view.
    /// Image groups open the preview at the group's SelectedItem, or show the offline message when
    /// that file is missing from disk.
    /// </summary>
    private void ListItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      var item = e.OriginalSource as FrameworkElement;
      if (item == null || item.TryFindAncestor<Button>() != null)
      {
        return;
      }
      var listBox = item.TryFindAncestor<ListBox>();
      if (listBox != null)
      {
        var fileItem = listBox.DataContext as DupItem;
        if (fileItem.Items.OfType<FolderItem>().Count() != 0)
        {
          Locator.setMainView(new FolderDetailView(fileItem, this.Duplicate));
          return;
        }
        if (!File.Exists(fileItem.SelectedItem.Path))
        {
          Controls.UXMessageBox.Show(Strings.IDS_OFFLINE_MESSAGE);
          return;
        }
        Locator.setMainView(new Ellemex.Duplicate.Views.ImagePreviewView(fileItem.SelectedItem as FileItem
          , new ListCollectionView(fileItem.Items), fileItem));
      }
    }

    /// <summary>
    /// Ctrl toggles the entry and makes it the anchor. Shift selects the range between the anchor
    /// and this entry in itemsSequence and clears the rest, leaving the anchor unchanged. A plain
    /// click selects only this entry. Example: no anchor yet gives IndexOf -1, so Shift on index 5
    /// selects 0 through 5.
    /// </summary>
    private void ListItem_MouseLeftButtonUp(object sender, RoutedEventArgs e)
    {
      var listBoxItem = sender as ListBoxItem;
      if (listBoxItem == null)
      {
        return;
      }
      var item = listBoxItem.DataContext as ItemBase;
      if (item == null)
      {
        return;
      }
      if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
      {
        this.lastSelectedItem = item;
        item.IsItemSelected = !item.IsItemSelected;
      }
      else if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
      {
        var start = itemsSequence.IndexOf(this.lastSelectedItem);
        var end = itemsSequence.IndexOf(item);
        var rangeStart = start >= end ? end : start;
        var rangeEnd = start < end ? end : start;
        SetItemSelected(rangeStart, rangeEnd, true);
      }
      else
      {
        this.Duplicate.Items.ForEach(i =>
        {
          i.Items.ForEach(j =>
          {
            j.IsItemSelected = false;
          });
        });
        item.IsItemSelected = true;
        this.lastSelectedItem = item;
      }
    }

    /// <summary>
    /// If the entry is already selected, the current selection is kept so context-menu commands act
    /// on it. Otherwise only this entry is selected and it becomes the Shift anchor.
    /// </summary>
    private void ListItem_MouseRightButtonUp(object sender, RoutedEventArgs e)
    {
      var listBoxItem = sender as ListBoxItem;
      if (listBoxItem == null)
      {
        return;
      }
      var item = listBoxItem.DataContext as ItemBase;
      if (item == null)
      {
        return;
      }
      if (item.IsItemSelected)
        return;
      this.Duplicate.Items.ForEach(i =>
      {
        i.Items.ForEach(j =>
        {
          j.IsItemSelected = false;
        });
      });
      item.IsItemSelected = true;
      this.lastSelectedItem = item;
    }

    /// <summary>
    /// Each read builds a new command object; it is always enabled and selects every item in the
    /// flat list.
    /// </summary>
    public ICommand SelectAll
    {
      get
      {
        return new Ellemex.Duplicate.Views.GenericCommand()
        {
          CanExecuteCallback = a => true,
          ExecuteCallback = new Action<object>(
                parameter =>
                {
                  this.itemsSequence.ForEach(i =>
                    {
                      i.IsItemSelected = true;
                    });
                })
        };
      }
    }
    /// <summary>
    /// Enabled only with more than one entry selected; keeps them all, then refreshes every group's
    /// counts and the summary.
    /// </summary>
    public ICommand MarkToKeepCommand
    {
      get
      {
        return new Ellemex.Duplicate.Views.GenericCommand()
        {
          CanExecuteCallback = a =>
            this.IsMultiSelected,
          ExecuteCallback = new Action<object>(
                parameter =>
                {
                  this.SetKeepItems(GetSelectedItems(), true);

                  this.Duplicate.Items.ForEach(i =>
                  {
                    if (i != null)
                    {
                      i.UpdateCount();
                    }
                  });
                  this.Duplicate.UpdateSummaryInfo();
                })
        };
      }
    }

    /// <summary>
    /// Looks only at the first group holding a selection. It returns false when every entry there
    /// is already marked. Otherwise it returns true unless a kept entry in duplicate-folder mode
    /// has its folder unselected. Other kept entries do not change the result.
    /// </summary>
    private bool CheckIfGroupAllDeletedBySetGroupToDelete()
    {
      //only check first group
      DupItem item = null;
      bool deleteAll = false;
      foreach (var i in this.Duplicate.Items)
      {
        if (i.Items.Any(it => it.IsItemSelected))
        {
          item = i;
          break;
        }
      }
      if (item == null)
      {
        return false;
      }
      //校验前先判断一下全部此前是否都已经是delete状态，
      if (item.Items.All(i => i.IsDelete))
      {
        return false;
      }

      deleteAll = true;
      foreach (ItemBase i in item.Items)
      {
        if (!i.IsDelete && i.IsInDuplicateFolderMode && !i.DuplicateFolder.IsItemSelected)
        {
          deleteAll = false;
          break;
        }
      }
      return deleteAll;
    }

    /// <summary>
    /// Returns true once any group with a selection would be left with every entry marked. Each
    /// kept entry must be selected, and one in duplicate-folder mode also needs its folder
    /// selected. Groups already all marked are skipped. Example: A marked, B and C both selected
    /// gives true; with C unselected, false.
    /// </summary>
    private bool CheckIfGroupAllDeleted()
    {
      var list = new List<DupItem>();
      bool deleteAll = false;
      foreach (var i in this.Duplicate.Items)
      {
        if (i.Items.Any(it => it.IsItemSelected))
        {
          list.Add(i);
        }
      }
      foreach (var group in list)
      {
        if (deleteAll)
        {
          break;
        }
        deleteAll = true;
        if (group.Items.All(item => item.IsDelete))
        {
          deleteAll = false;
          continue;
        }
        foreach (ItemBase i in group.Items)
        {
          if (i.IsDelete)
          {
            continue;
          }
          else if (i.IsInDuplicateFolderMode && !i.DuplicateFolder.IsItemSelected)
          {
            deleteAll = false;
          }
          else if (!i.IsItemSelected)
          {
            deleteAll = false;
          }
        }
      }
      return deleteAll;
    }

    /// <summary>
    /// Counts from the flat list, so a selection spanning several groups still counts every item.
    /// </summary>
    public bool IsMultiSelected
    {
      get
      {
        return this.itemsSequence.Count(i =>
          i.IsItemSelected) > 1;
      }
    }

    public bool IsOneSelected
    {
      get
      {
        return this.itemsSequence.Count(i => i.IsItemSelected) == 1;
      }
    }

    /// <summary>
    /// Also true for an empty list.
    /// </summary>
    public bool IsAllKeeped
    {
      get
      {
        foreach (ItemBase i in this.itemsSequence)
        {
          if (i.IsDelete)
          {
            return false;
          }
        }
        return true;
      }
    }

    /// <summary>
    /// Despite its name, it applies each item's IsRecommendedDelete: recommended items are marked
    /// to remove and all others to keep. Items in duplicate-folder mode are left alone by
    /// SetKeepItems. It is enabled with exactly one selection.
    /// </summary>
    public ICommand MarkAllToRemoveCommand
    {
      get
      {
        return new Ellemex.Duplicate.Views.GenericCommand()
        {
          CanExecuteCallback = a =>
            this.IsOneSelected,
          ExecuteCallback = new Action<object>(
                parameter =>
                {
                  var itemsToSetKeep = this.itemsSequence.Where(i => !i.IsRecommendedDelete).ToList();
                  var itemsToSetDelete = this.itemsSequence.Where(i => i.IsRecommendedDelete).ToList();
                  SetKeepItems(itemsToSetDelete, false);
                  SetKeepItems(itemsToSetKeep, true);
                  this.Duplicate.Items.ForEach(i =>
                  {
                    if (i != null)
                    {
                      i.UpdateCount();
                    }
                  });
                  this.Duplicate.UpdateSummaryInfo();
                })
        };
      }
    }

    /// <summary>
    /// Marks every item in every group to keep; enabled with exactly one selection.
    /// </summary>
    public ICommand MarkAllToKeepCommand
    {
      get
      {
        return new Ellemex.Duplicate.Views.GenericCommand()
        {
          CanExecuteCallback = a =>
            this.IsOneSelected,
          ExecuteCallback = new Action<object>(
                parameter =>
                {
                  var items = itemsSequence.ToList();
                  SetKeepItems(items, true);
                  this.Duplicate.Items.ForEach(i =>
                  {
                    if (i != null)
                    {
                      i.UpdateCount();
                    }
                  });
                  this.Duplicate.UpdateSummaryInfo();
                })
        };
      }
    }

    /// <summary>
    /// Asks for confirmation when the change would leave some group with nothing kept, and stops on
    /// No or Cancel. When there is no main window, it proceeds without asking.
    /// </summary>
    public ICommand MarkToRemoveCommand
    {
      get
      {
        return new Ellemex.Duplicate.Views.GenericCommand()
        {
          CanExecuteCallback = a =>
            this.IsMultiSelected,
          ExecuteCallback = new Action<object>(
                parameter =>
                {
                  // Captured before the prompt; the dialog does not change the selection.
                  var currentSelectedItems = this.GetSelectedItems();
                  //here check if all items are marked delete in one group
                  if (this.CheckIfGroupAllDeleted())
                  {
                    //show message and cancel operation
                    System.Windows.Window owner = System.Windows.Application.Current != null ? System.Windows.Application.Current.MainWindow : null;
                    if (owner != null)
                    {
                      string message = Strings.IDS_ALL_MARKED_FILE_REMOVE_MESSAGE1;
                      var msgDlg = new Ellemex.Framework.UXLibrary.Dialogs.MessageBoxDlg(
                        Strings.IDS_APP_NAME,
                        message,
                        UseButtons.YesNo,
                        PredefinedButtonId.Yes)
                      {
                        Owner = owner
                      };
                      msgDlg.ShowDialog();
                      if (msgDlg.Result == PredefinedButtonId.No || msgDlg.Result == PredefinedButtonId.Cancel)
                      {
                        return;
                      }
                    }
                  }
                  SetKeepItems(currentSelectedItems, false);

                  this.Duplicate.Items.ForEach(i =>
                  {
                    if (i != null)
                    {
                      i.UpdateCount();
                    }
                  });
                  this.Duplicate.UpdateSummaryInfo();
                })
        };
      }
    }

    /// <summary>
    /// Opens the location of the only selected item; the Count check repeats the CanExecute rule at
    /// run time.
    /// </summary>
    public ICommand OpenInExplorerCommand
    {
      get
      {
        return new Ellemex.Duplicate.Views.GenericCommand()
        {
          CanExecuteCallback = a =>
            this.IsOneSelected,
          ExecuteCallback = new Action<object>(
                parameter =>
                {
                  var currentSelectedItems = this.GetSelectedItems();
                  if (currentSelectedItems.Count == 1)
                  {
                    OpenFolderInExplorerHelper.OpenFolderInExplorer(currentSelectedItems.FirstOrDefault().Path);
                  }
                })
        };
      }
    }

    /// <summary>
    /// Enabled only when exactly one entry is selected and it is a file.
    /// </summary>
    public ICommand MarkThisImageToKeepCommand
    {
      get
      {
        return new Ellemex.Duplicate.Views.GenericCommand()
        {
          CanExecuteCallback = a =>
          {
            var selectedItems = this.itemsSequence.Where(i => i.IsItemSelected);
            if (selectedItems.Count() == 1 && selectedItems.FirstOrDefault() is FileItem)
            {
              return true;
            }
            return false;
          },
          ExecuteCallback = new Action<object>(
                parameter =>
                {
                  this.SetKeepItems(GetSelectedItems(), true);
                  this.Duplicate.Items.ForEach(i =>
                  {
                    if (i != null)
                    {
                      i.UpdateCount();
                    }
                  });
                  this.Duplicate.UpdateSummaryInfo();
                })
        };
      }
    }
    /// <summary>
    /// Enabled only when exactly one entry is selected and it is a folder.
    /// </summary>
    public ICommand MarkThisFolderToKeepCommand
    {
      get
      {
        return new Ellemex.Duplicate.Views.GenericCommand()
        {
          CanExecuteCallback = a =>
          {
            var selectedItems = this.itemsSequence.Where(i => i.IsItemSelected);
            if (selectedItems.Count() == 1 && selectedItems.FirstOrDefault() is FolderItem)
            {
              return true;
            }
            return false;
          },
          ExecuteCallback = new Action<object>(
                parameter =>
                {
                  this.SetKeepItems(GetSelectedItems(), true);
                  this.Duplicate.Items.ForEach(i =>
                  {
                    if (i != null)
                    {
                      i.UpdateCount();
                    }
                  });
                  this.Duplicate.UpdateSummaryInfo();
                })
        };
      }
    }
    /// <summary>
    /// Finds the group holding the selected entry by reference and keeps all of it; nothing happens
    /// if no group contains it.
    /// </summary>
    public ICommand MarkAllInThisGroupToKeepCommand
    {
      get
      {
        return new Ellemex.Duplicate.Views.GenericCommand()
        {
          CanExecuteCallback = a =>
            this.IsOneSelected,
          ExecuteCallback = new Action<object>(
                parameter =>
                {
                  var selectedItem = this.itemsSequence.Where(i => i.IsItemSelected).FirstOrDefault();
                  //find the group
                  DupItem selectedGroup = null;
                  foreach (var item in duplicate.Items)
                  {
                    if (item.Items.Contains(selectedItem))
                    {
                      selectedGroup = item;
                      break;
                    }
                  }
                  if (selectedGroup != null)
                  {
                    this.SetKeepItems(selectedGroup.Items.ToList(), true);
                    this.Duplicate.Items.ForEach(i =>
                    {
                      if (i != null)
                      {
                        i.UpdateCount();
                      }
                    });
                    this.Duplicate.UpdateSummaryInfo();
                  }
                })
        };
      }
    }
    /// <summary>
    /// Like MarkToRemoveCommand, but enabled only for a single selected file; it uses the same
    /// group-emptying prompt.
    /// </summary>
    public ICommand MarkThisImageToRemoveCommand
    {
      get
      {
        return new Ellemex.Duplicate.Views.GenericCommand()
        {
          CanExecuteCallback = a =>
          {
            var selectedItems = this.itemsSequence.Where(i => i.IsItemSelected);
            if (selectedItems.Count() == 1 && selectedItems.FirstOrDefault() is FileItem)
            {
              return true;
            }
            return false;
          },
          ExecuteCallback = new Action<object>(
                parameter =>
                {
                  //here check if all items are marked delete in one group
                  if (this.CheckIfGroupAllDeleted())
                  {
                    //show message and cancel operation
                    System.Windows.Window owner = System.Windows.Application.Current != null ? System.Windows.Application.Current.MainWindow : null;
                    if (owner != null)
                    {
                      string message = Strings.IDS_ALL_MARKED_FILE_REMOVE_MESSAGE1;
                      var msgDlg = new Ellemex.Framework.UXLibrary.Dialogs.MessageBoxDlg(
                        Strings.IDS_APP_NAME,
                        message,
                        UseButtons.YesNo,
                        PredefinedButtonId.Yes)
                      {
                        Owner = owner
                      };
                      msgDlg.ShowDialog();
                      if (msgDlg.Result == PredefinedButtonId.No || msgDlg.Result == PredefinedButtonId.Cancel)
                      {
                        return;
                      }
                    }
                  }
                  this.SetKeepItems(GetSelectedItems(), false);
                  this.Duplicate.Items.ForEach(i =>
                  {
                    if (i != null)
                    {
                      i.UpdateCount();
                    }
                  });
                  this.Duplicate.UpdateSummaryInfo();
                })
        };
      }
    }
    /// <summary>
    /// Like MarkThisImageToRemoveCommand, but for a single selected folder; the prompt text is the
    /// file wording.
    /// </summary>
    public ICommand MarkThisFolderToRemoveCommand
    {
      get
      {
        return new Ellemex.Duplicate.Views.GenericCommand()
        {
          CanExecuteCallback = a =>
          {
            var selectedItems = this.itemsSequence.Where(i => i.IsItemSelected);
            if (selectedItems.Count() == 1 && selectedItems.FirstOrDefault() is FolderItem)
            {
              return true;
            }
            return false;
          },
          ExecuteCallback = new Action<object>(
                parameter =>
                {
                  //here check if all items are marked delete in one group
                  if (this.CheckIfGroupAllDeleted())
                  {
                    //show message and cancel operation
                    System.Windows.Window owner = System.Windows.Application.Current != null ? System.Windows.Application.Current.MainWindow : null;
                    if (owner != null)
                    {
                      string message = Strings.IDS_ALL_MARKED_FILE_REMOVE_MESSAGE1;
                      var msgDlg = new Ellemex.Framework.UXLibrary.Dialogs.MessageBoxDlg(
                        Strings.IDS_APP_NAME,
                        message,
                        UseButtons.YesNo,
                        PredefinedButtonId.Yes)
                      {
                        Owner = owner
                      };
                      msgDlg.ShowDialog();
                      if (msgDlg.Result == PredefinedButtonId.No || msgDlg.Result == PredefinedButtonId.Cancel)
                      {
                        return;
                      }
                    }
                  }
                  this.SetKeepItems(GetSelectedItems(), false);
                  this.Duplicate.Items.ForEach(i =>
                  {
                    if (i != null)
                    {
                      i.UpdateCount();
                    }
                  });
                  this.Duplicate.UpdateSummaryInfo();
                })
        };
      }
    }
    /// <summary>
    /// Before marking the whole group of the selected entry, it asks when
    /// CheckIfGroupAllDeletedBySetGroupToDelete predicts the group would be emptied. A group
    /// already fully marked is re-marked without asking.
    /// </summary>
    public ICommand MarkAllInThisGroupToRemoveCommand
    {
      get
      {
        return new Ellemex.Duplicate.Views.GenericCommand()
        {
          CanExecuteCallback = a =>
          {
            if (this.itemsSequence.Where(i => i.IsItemSelected).Count() == 1)
            {
              return true;
            }
            return false;
          },
          ExecuteCallback = new Action<object>(
                parameter =>
                {
                  //校验前先判断一下全部此前是否已经是delete状态，如果此时点击all delete它传入的是false值。
                  if (this.CheckIfGroupAllDeletedBySetGroupToDelete())
                  {
                    //show message and cancel operation
                    System.Windows.Window owner = System.Windows.Application.Current != null ? System.Windows.Application.Current.MainWindow : null;
                    if (owner != null)
                    {
                      string message = Strings.IDS_ALL_MARKED_FILE_REMOVE_MESSAGE1;
                      var msgDlg = new Ellemex.Framework.UXLibrary.Dialogs.MessageBoxDlg(
                        Strings.IDS_APP_NAME,
                        message,
                        UseButtons.YesNo,
                        PredefinedButtonId.Yes)
                      {
                        Owner = owner
                      };
                      msgDlg.ShowDialog();
                      if (msgDlg.Result == PredefinedButtonId.No || msgDlg.Result == PredefinedButtonId.Cancel)
                      {
                        return;
                      }
                    }
                  }

                  var selectedItem = this.itemsSequence.Where(i => i.IsItemSelected).FirstOrDefault();
                  //find the group
                  DupItem selectedGroup = null;
                  foreach (var item in duplicate.Items)
                  {
                    if (item.Items.Contains(selectedItem))
                    {
                      selectedGroup = item;
                      break;
                    }
                  }
                  if (selectedGroup != null)
                  {
                    this.SetKeepItems(selectedGroup.Items.ToList(), false);
                    this.Duplicate.Items.ForEach(i =>
                    {
                      if (i != null)
                      {
                        i.UpdateCount();
                      }
                    });
                    this.Duplicate.UpdateSummaryInfo();
                  }
                })
        };
      }
    }
    /// <summary>
    /// Selects every item in all groups, but is enabled only when exactly one is selected.
    /// </summary>
    public ICommand MarkAllSelectedCommand
    {
      get
      {
        return new Ellemex.Duplicate.Views.GenericCommand()
        {
          CanExecuteCallback = a =>
            this.IsOneSelected,
          ExecuteCallback = new Action<object>(
                parameter =>
                {
                  this.itemsSequence.ForEach(i =>
                  {
                    i.IsItemSelected = true;
                  });
                })
        };
      }
    }
    /// <summary>
    /// Enabled for exactly one selected entry, which must not be a folder and must belong to a
    /// single group. Execute opens the preview on the first selected file, navigating the selection
    /// when it has several items and the whole group otherwise.
    /// </summary>
    public ICommand ImagePreviewCommand
    {
      get
      {
        return new Ellemex.Duplicate.Views.GenericCommand()
        {
          CanExecuteCallback = a =>
          {
            var list = new List<DupItem>();
            foreach (var i in this.Duplicate.Items)
            {
              if (i.Items.Any(it => it.IsItemSelected))
              {
                list.Add(i);
              }
            }
            if (list.Count > 1)
            {
              return false;
            }
            //bug #126429
            if (this.GetSelectedItems().Any(item => item is FolderItem))
            {
              return false;
            }
            return this.IsOneSelected;
          },
          ExecuteCallback = new Action<object>(
                parameter =>
                {
                  var items = GetSelectedItems();
                  var dupItem = this.Duplicate.Items.FirstOrDefault(dup => dup.Items.Any(item => item.IsItemSelected));
                  // Groups whose first entry is a folder have no image preview.
                  if (dupItem.Items.ElementAt(0) is FolderItem)
                  {
                    return;
                  }
                  //bug #124279
                  if (!File.Exists(items.First().Path))
                  {
                    Controls.UXMessageBox.Show(Strings.IDS_OFFLINE_MESSAGE);
                    return;
                  }
                  if (items.Count > 1)
                  {
                    Locator.setMainView(
                      new Ellemex.Duplicate.Views.ImagePreviewView(items.First() as FileItem
                        , new ListCollectionView(items), dupItem)
                      );
                  }
                  else
                  {
                    Locator.setMainView(
                      new Ellemex.Duplicate.Views.ImagePreviewView(items.First() as FileItem
                        , new ListCollectionView(dupItem.Items), dupItem)
                      );
                  }
                })
        };
      }
    }

    /// <summary>
    /// Same rule as IsOneSelected, read from the flat list.
    /// </summary>
    public bool IsInExplorerCommandEnable
    {
      get
      {
        return this.itemsSequence.Count(i => i.IsItemSelected) == 1;
      }
    }

    public bool IsShowSimilarSettingCombox
    {
      get
      {
        return false;
      }
    }
  }
}
