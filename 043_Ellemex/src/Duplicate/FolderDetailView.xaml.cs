/*
 * Shows one group of duplicate folders so the user can mark each folder or file to keep or remove,
 * preview files, and expand or collapse an information panel. The constructor takes the group and
 * its owning Duplicate, picks a selected folder and makes the view its own DataContext. XAML
 * therefore binds straight to the properties and commands defined here. Loaded fetches the expand
 * and collapse storyboards and hooks their events, and Unloaded detaches them again. Every change
 * to a delete mark ends by recounting this group and each group in duplicate.Items that holds a
 * FileItem whose DupFolderItem is this group.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Ellemex.Duplicate.Helper;
using Ellemex.Duplicate.Views;
using Ellemex.Duplicate.Controls;
using Ellemex.Duplicate.Resources;
using Ellemex.Duplicate.Properties;

namespace Ellemex.Duplicate
{
	/// <summary>
	/// FolderDetailView.xaml の相互作用ロジック
	/// </summary>
	public partial class FolderDetailView : UserControl, IViewCommon
	{
		/// <summary>
		/// The owning result set; after each mark change its Items are scanned for groups linked to
		/// this one, which are then recounted.
		/// </summary>
		private Duplicate duplicate;
		private Storyboard expandStoryboard;
		private Storyboard collapseStoryboard;
		/// <summary>
		/// Set when an expand or collapse starts and cleared only in ExpandCompleted or
		/// CollapseCompleted, so button clicks during an animation are ignored.
		/// </summary>
		private bool isAnimating;
		public bool IsShowMainWindowTitleBar
		{
			get { return true; }
		}
		public bool IsShowMainWindowBackButton
		{
			get { return true; }
		}
		public bool IsShowRefreshButton
		{
			get { return false; }
		}
		public string Title { get; set; }
		public bool IsZoomVisible
		{
			get { return true; }
		}
		public bool IsShowViewTypeChangeButton
		{
			get { return false; }
		}

		public bool IsZooming { get; set; }

		/// <summary>
		/// Default 186; each change recomputes ThumbnailHeight in ThumbnailSize_Changed.
		/// </summary>
		public static readonly DependencyProperty ThumbnailSizeProperty = DependencyProperty.Register(
												"ThumbnailSize",
												typeof(int),
												typeof(FolderDetailView),
												new UIPropertyMetadata(186,
												new PropertyChangedCallback(ThumbnailSize_Changed))
											);
		public int ThumbnailSize
		{
			get { return (int)GetValue(ThumbnailSizeProperty); }
			set { SetValue(ThumbnailSizeProperty, value); }
		}

		public ICommand RefreshCommand { get; }

		// DupItem プロパティ: 重複アイテムを格納するプロパティ
		public DupItem DupItem { get; set; }

		// ThumbnailHeight プロパティ: サムネイルの高さを指定するプロパティ
		public int ThumbnailHeight
		{
			get
			{
				return (int)GetValue(ThumbnailHeightProperty);
			}

			set
			{
				SetValue(ThumbnailHeightProperty, value);
			}
		}

		// 依存関係プロパティ: サムネイルの高さを指定するプロパティ
		public static readonly DependencyProperty ThumbnailHeightProperty = DependencyProperty.Register("ThumbnailHeight", typeof(int), typeof(FolderDetailView), new UIPropertyMetadata(146));


		// コンストラクタ: 重複アイテムとDuplicate インスタンスを初期化する
		public FolderDetailView(DupItem dupItem, Duplicate duplicate)
		{
			InitializeComponent();
			this.duplicate = duplicate;
			this.DupItem = dupItem;
			// 重複アイテムを選択状態にする
			if (this.DupItem.SelectedItem == null)
			{
				// A selection is filled only when none exists, using the first folder; an empty
				// Items list leaves it null.
				this.DupItem.SelectedItem = this.DupItem.Items.FirstOrDefault();
			}
			// Each folder's own SelectedItem is cleared, so no file inside a folder starts out
			// selected.
			foreach (var item in this.DupItem.Items)
			{
				((FolderItem)item).SelectedItem = null;
			}
			Title = dupItem.Title;
			// Setting this fires ThumbnailSize_Changed, so ThumbnailHeight follows the saved size
			// from the start.
			ThumbnailSize = Properties.Settings.Default.ThumbnailSize;
			// Binding to the view itself lets the XAML reach DupItem, the commands and the size
			// properties.
			DataContext = this;
			Loaded += self_Loaded;
			Unloaded += self_Unloaded;

			// ライブガイドを表示
			App.LiveGuide.Select(2, 1, 0, 0, 2, 0);
		}

		// self_Loaded 関数: ビューがロードされた際の処理を行う
		private void self_Loaded(object sender, RoutedEventArgs e)
		{
			Locator.SetTitleBar(IsShowMainWindowTitleBar,
								Title,
								IsShowMainWindowBackButton,
								IsShowRefreshButton,
								IsZoomVisible,
								IsZooming,
								ThumbnailSize,
								false,
								IsShowSimilarSettingCombox,
								IsShowViewTypeChangeButton);

			// Completed handlers are attached here and removed in self_Unloaded, so a view that
			// loads again has one handler per storyboard, not two.
			expandStoryboard = FindResource("ExpandAnimation") as Storyboard;
			if (expandStoryboard != null)
			{
				expandStoryboard.Completed += ExpandCompleted;
			}
			collapseStoryboard = FindResource("CollapseAnimation") as Storyboard;
			if (collapseStoryboard != null)
			{
				collapseStoryboard.Completed += CollapseCompleted;
			}

			// foldersView 上でマウスホイール操作を可能にする
			foldersView.PreviewMouseWheel += FoldersView_PreviewMouseWheel;

			// Google Analyticsにページビューとイベントを送信
			GAnalyticsHelper.TrackPageView("Exact Duplicate Detail View");
			GAnalyticsHelper.TrackLevelOneEvent("Exact Duplicate Detail View",
									"General",
									"Check duplicates in detail");
			GAnalyticsHelper.TrackLevelTwoEvent("Exact Duplicate Folders Detail View",
									"Check duplicates in detail",
									"Check Detail for duplicate folders");
		}

		// FoldersView_PreviewMouseWheel 関数: foldersview 上でマウスホイール操作が発生した場合の処理を行う
		private void FoldersView_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
		{
			// A new MouseWheel event is built with the same device, timestamp and delta and raised
			// from foldersView, so it bubbles up to the parents from there.
			var wheelArgs = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
			wheelArgs.RoutedEvent = MouseWheelEvent; // Set the RoutedEvent
			wheelArgs.Source = sender;
			foldersView.RaiseEvent(wheelArgs);
		}

		// self_Unloaded 関数: ビューがアンロードされた際の処理を行う
		private void self_Unloaded(Object sender, RoutedEventArgs e)
		{
			// Clearing and then restoring the selected item leaves at most one folder selected
			// when the view is shown again.
			var item = foldersView.SelectedItem;
			foldersView.UnselectAll();
			foldersView.SelectedItem = item;

			// The storyboards are dropped here and looked up again on the next Loaded.
			if (expandStoryboard != null)
			{
				expandStoryboard.Completed -= ExpandCompleted;
				expandStoryboard = null;
			}
			if (collapseStoryboard != null)
			{
				collapseStoryboard.Completed -= CollapseCompleted;
				collapseStoryboard = null;
			}

			// foldersview 上でマウスホイール操作のイベントを削除
			if (foldersView != null)
				foldersView.PreviewMouseWheel -= FoldersView_PreviewMouseWheel;
		}

		// ThumbnailSize_Changed 関数: サムネイルサイズが変更された際の処理を行う
		private static void ThumbnailSize_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d == null)
			{
				throw new ArgumentNullException("d");
			}
			if (d is FolderDetailView)
			{
				FolderDetailView view = d as FolderDetailView;
				// Height scales by 130/176 plus 16, with integer division. A size of 176 gives
				// 146, the registered default height. The default size of 186 gives 24180/176 =
				// 137, plus 16 = 153.
				view.ThumbnailHeight = (130 * view.ThumbnailSize) / 176 + 16;
			}
		}

		/// <summary>
		/// Starts true, so the panel begins collapsed and the first button click expands it.
		/// </summary>
		public static readonly DependencyProperty IsCollapsedProperty = DependencyProperty.Register("IsCollapsed", typeof(bool), typeof(FolderDetailView), new UIPropertyMetadata(true));
		public bool IsCollapsed
		{
			get { return (bool)GetValue(IsCollapsedProperty); }
			set { SetValue(IsCollapsedProperty, value); }
		}

		public ViewType CurrentViewType => ViewType.FolderDetailView;

		//IsInProgressの実装
		public bool IsInProgressing
		{
			get { return false; }
		}

		// FindDoubleAnimationByName 関数: 指定された名前のDoubleAnimationを見つける関数
		private static DoubleAnimation FindDoubleAnimationByName(Storyboard storyboard, string name)
		{
			// Only direct children are searched, and the first DoubleAnimation with a matching
			// Name is returned.
			foreach (Timeline child in storyboard.Children)
			{
				if (child is DoubleAnimation doubleAnimation && doubleAnimation.Name == name)
				{
					return doubleAnimation;
				}
			}
			return null; // 見つからない場合は null を返す
		}

		// Expand 関数: 詳細情報の表示を開く関数
		private void Expand()
		{
			// The information panel stays hidden until CollapseCompleted shows it again.
			informationGrid.Visibility = Visibility.Hidden;
			if (expandStoryboard != null)
			{
				// Grid のActualHeight をDoubleAnimationの初期値にセット
				DoubleAnimation animation = FindDoubleAnimationByName(expandStoryboard, "expandHeightAnimation");
				if (animation != null)
				{
					animation.From = StoryboardGrid.ActualHeight;
				}
				expandStoryboard.Begin();
			}
		}

		// Collapse 関数: 詳細情報の表示を閉じる関数
		private void Collapse()
		{
			if (collapseStoryboard != null)
			{
				collapseStoryboard.Begin();
			}
		}

		// ExpandCompleted 関数: 詳細情報を開くアニメーション完了後の処理
		private void ExpandCompleted(object sender, System.EventArgs e)
		{
			// After expanding, the grid gets a fixed height of 20; CollapseCompleted sets 65.
			IsCollapsed = false;
			StoryboardGrid.Height = 20.0;
			isAnimating = false;
        }

        // CollapseCompleted 関数: 詳細情報を閉じるアニメーション完了後に自動スクロールを処理
        private void CollapseCompleted(object sender, System.EventArgs e)
		{
			IsCollapsed = true;
			StoryboardGrid.Height = 65.0;
			isAnimating = false;
			informationGrid.Visibility = Visibility.Visible;
			var item = contentView.SelectedItem;
			if (item != null)
			{
				// The scroll is posted to the dispatcher so it runs after the current work, once
				// the panel is visible again.
				Dispatcher.BeginInvoke(new Action(() =>
				{
                    contentView.ScrollIntoView(item);
                }));
            }
        }

        // ExpandButton_Click 関数: インフォーメーション開始/終了
        private void ExpandButton_Click(object sender, RoutedEventArgs e)
		{
			// IsCollapsed chooses between Expand and Collapse, and it changes only when an
			// animation completes.
			if (isAnimating == false)
			{
				isAnimating = true;
				if (IsCollapsed)
				{
					Expand();
				}
				else
				{
					Collapse();
				}
			}
		}

		// deleteButton_Click 関数: 削除ボタンがクリックされた時の処理
		private void deleteButton_Click(object sender, RoutedEventArgs e)
		{
			App.LiveGuide.Select(2, 1, 1, 0, 2, 0, "Remove");
			var b = sender as Button;
			if (b != null)
			{
				var item = b.DataContext as ItemBase;
				// test stays true only when every other item in the group is already marked for
				// removal, or when DupItem is null; in that case this click would mark the whole
				// group.
				var test = true;
				if (DupItem != null)
				{
					foreach (var files in DupItem.Items)
					{
						if (files != item)
						{
							if (!files.IsDelete)
							{
								test = false;
								break;
							}
						}
					}
				}
				// While another item is still kept, the mark is applied without asking; otherwise
				// the branch below may ask first.
				if (item != null && test != true)
				{
					Counter.Instance.Add("itemChangedCount", 1);
					item.IsDelete = true;
					if (DupItem != null)
					{
						DupItem.UpdateCount();
						foreach (var dupItem in duplicate.Items)
						{
							if (dupItem.Items.Any(file => file is FileItem && (file as FileItem).DupFolderItem == DupItem))
							{
								dupItem.UpdateCount();
							}
						}
					}
				}
				else
				{
					var mainWindow = Application.Current?.MainWindow;
					if (mainWindow != null)
					{
						// With the dialog turned off, the mark is applied at once; with it on,
						// only a Yes answer goes on.
						if (Settings.Default.IsShowAllFileRemoveMessageDialog)
						{
							// The checkbox holds the inverse of the setting, so ticking it stores
							// false and later removals skip the dialog.
							var checkbox = new NeverShowAgain(
							getValue:()=>(!Settings.Default.IsShowAllFileRemoveMessageDialog),
							setValue:(bool value) => 
								Settings.Default.IsShowAllFileRemoveMessageDialog = !value);
							var test_message = Strings.IDS_ALL_MARKED_FOLDER_REMOVE_MESSAGE1;
							MessageBoxResult result = UXMessageBox.Show(checkbox, mainWindow, test_message, MessageBoxButton.YesNo);
							if (result != MessageBoxResult.Yes)
							{
								return;
							}
						}
						Counter.Instance.Add("itemChangedCount", 1);
						item.IsDelete = true;
						if (DupItem != null)
						{
							DupItem.UpdateCount();
							foreach (var dupItem in duplicate.Items)
							{
								if (dupItem.Items.Any(file => file is FileItem && (file as FileItem).DupFolderItem == DupItem))
								{
									dupItem.UpdateCount();
								}
							}
						}
					}
				}
			}
		}

		// keepButton_Click 関数: 保持Ｂｕｔｔｏｎがクリックされた時の動作
		private void keepButton_Click(object sender, RoutedEventArgs e)
		{
			// Keeping asks for no confirmation; the mark is cleared and the same recount follows.
			App.LiveGuide.Select(2, 1, 1, 0, 2, 0, "Keep");
			var b = sender as Button;
			if (b != null)
			{
				var item = b.DataContext as ItemBase;
				if (item != null)
				{
					Counter.Instance.Add("itemChangedCount", 1);
					item.IsDelete = false;
					if (DupItem != null)
					{
						DupItem.UpdateCount();
						foreach (var dupItem in duplicate.Items)
						{
							if (dupItem.Items.Any(file => file is FileItem && (file as FileItem).DupFolderItem == DupItem))
							{
								dupItem.UpdateCount();
							}
						}
					}
				}
			}
		}

		// ListItem_MouseDoubleClick 関数: ダブルクリックの場合の処理
		private void ListItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			var lbi = sender as ListBoxItem;
			if (lbi != null)
			{
				//ダブル指定されたアイテムを取得
				var fileItem = lbi.DataContext as FolderItem;
				//親リストから、現在選択中のフォルダアイテムを取得
				var fileHolder = foldersView.SelectedItem as FolderItem;
				//ダブルクリックされたアイテムと現在選択中のフォルダが重複しているか調べるか
				if (fileItem != null && fileHolder != null)
				{
					//フィルターを再設定し、次のドキュメントへ遷移
					fileHolder.FilterChanged(fileItem.Path,false);
					// A folder double-click ends here; the file handling below runs only for
					// FileItem rows.
					return;
				}
				//重複ファイルの場合
				var fileItemForPreview = lbi.DataContext as FileItem;
				if (fileItemForPreview != null)
				{
					//現在選択中のフォルダに存在するｉｔｅｍをリストアップ
					List<FileItem> itemList = new List<FileItem>();
					// The preview list holds the files of the group's selected folder, so the
					// image preview can move through its siblings.
					foreach (var item in ((FolderItem)DupItem.SelectedItem).Items)
					{
						if (item is FileItem) itemList.Add((FileItem)item);
					}
					// A missing path shows the offline message, images open in ImagePreviewView,
					// and any other file goes to the shell, which opens it with its associated
					// program.
					if (!File.Exists(fileItemForPreview.Path))
					{
						UXMessageBox.Show(Strings.IDS_OFFLINE_MESSAGE);
					}
					else if (FileExtensions.IsImageFile(fileItemForPreview.Path))
					{
						Locator.setMainView(new ImagePreviewView(fileItemForPreview, Controls.CollectionViewExtensions.CreateView(itemList), DupItem));
					}
					else
					{
						ProcessStartInfo psInfo = new ProcessStartInfo();
						psInfo.FileName = fileItemForPreview.Path;
						psInfo.UseShellExecute = true;
						Process.Start(psInfo);
					}
				}
			}
		}

		// MarkToKeepCommand コマンド: キープボタンが押された時のコマンド
		public ICommand MarkToKeepCommand
		{
			get
			{
				// Each read of the property builds a new command object.
				return new GenericCommand
				{
					CanExecuteCallback = a => true,
					ExecuteCallback = parameter =>
					{
						App.LiveGuide.Select(2, 1, 1, 0, 2, 0, "Keep");
						// test records whether any selected item was marked for removal before, so
						// the counter rises by 1 per command run, not per item.
						var test = false;
						foreach (var item in foldersView.SelectedItems)
						{
							var f = item as ItemBase;
							if (f == null)
							{
								return;
							}
							else if (!f.IsInDuplicateFolderMode)
							{
								// Items in duplicate-folder mode keep their current mark.
								test = f.IsDelete || test;
								f.IsDelete = false;
							}
						}
						if (test)
						{
							Counter.Instance.Add("itemChangedCount", 1);
						}
						// The recount runs even when no mark changed.
						DupItem.UpdateCount();
						foreach (var dupItem in duplicate.Items)
						{
							if (dupItem.Items.Any(file => file is FileItem && (file as FileItem).DupFolderItem == DupItem))
							{
								dupItem.UpdateCount();
							}
						}

					}
				};
			}
		}

		// MarkToRemoveCommand コマンド: 削除ボタンが押された時のコマンド
		public ICommand MarkToRemoveCommand
		{
			get
			{
				return new GenericCommand
				{
					CanExecuteCallback = a => true,
					ExecuteCallback = parameter =>
					{
						App.LiveGuide.Select(2, 1, 1, 0, 2, 0, "Remove");
						// The prompt appears only when the dialog setting is on and
						// CheckIfGroupAllDeleted reports that this would mark every item in the
						// group.
						if (Settings.Default.IsShowAllFileRemoveMessageDialog && this.CheckIfGroupAllDeleted())
						{
							var mainWindow = Application.Current?.MainWindow;
							if (mainWindow != null)
							{
								var checkbox = new NeverShowAgain(
								getValue: () => (!Settings.Default.IsShowAllFileRemoveMessageDialog),
								setValue: (bool value) =>
									Settings.Default.IsShowAllFileRemoveMessageDialog = !value);
								var test_message = Strings.IDS_ALL_MARKED_FILE_REMOVE_MESSAGE1;
								MessageBoxResult result = UXMessageBox.Show(checkbox, mainWindow, test_message, MessageBoxButton.YesNo);
								if (result != MessageBoxResult.Yes)
								{
									return;
								}
							}
						}
						var test = false;
						foreach (var item in foldersView.SelectedItems)
						{
							var f = item as ItemBase;
							// Items already marked or in duplicate-folder mode are skipped, so
							// test becomes true only if at least one item actually changes.
							if (f != null && !f.IsDelete && !f.IsInDuplicateFolderMode)
							{
								test = !f.IsDelete || test;
								f.IsDelete = true;
							}
						}
						if (test)
						{
							Counter.Instance.Add("itemChangedCount", 1);
						}
						DupItem.UpdateCount();
						foreach (var dupItem in duplicate.Items)
						{
							if (dupItem.Items.Any(file => file is FileItem && (file as FileItem).DupFolderItem == DupItem))
							{
								dupItem.UpdateCount();
							}
						}
					}
				};
			}
		}

		// OpenInExplorerCommand コマンド: エクスプローラーＯｐｅｎボタンが押された時のコマンド
		public ICommand OpenInExplorerCommand
		{
			get
			{
				return new GenericCommand
				{
					CanExecuteCallback = a => foldersView.SelectedItems.Count == 1,
					ExecuteCallback = parameter =>
					{
						var items = foldersView.SelectedItems;
						if (items.Count == 1)
						{
							foreach (var item in items)
							{
								var f = item as ItemBase;
								if (item == null)
								{
									return;
								}
								OpenFolderInExplorerHelper.OpenFolderInExplorer(f.Path);
							}
						}
					}
				};
			}
		}

		// IsShowSimilarSettingCombox プロパティ: 類似度ＣＯＭＢｏｘを表示するかの設定
		public bool IsShowSimilarSettingCombox
		{
			get { return false; }
		}

		public bool IsShowMarkButton => false;

		// CheckIfGroupAllDeleted 関数: グループ全体が削除対象になるかを判定する
		private Boolean CheckIfGroupAllDeleted()
		{
			// The check runs over a one-element list holding this group.
			List<DupItem> list = new List<DupItem>();
			bool isAllDeleted = false;
			list.Add(this.DupItem);
			foreach (var dupItem in list)
			{
				if (isAllDeleted == true) break;
				isAllDeleted = true;
				// If every item is already marked, the result is false. Otherwise it starts true
				// and becomes false for any unmarked item that is in duplicate-folder mode or not
				// selected. For example, A marked and B and C selected gives true, while an
				// unselected unmarked C gives false.
				if (dupItem.Items.All(item => item.IsDelete)) isAllDeleted = false;
				else
				{
					foreach (var item in dupItem.Items)
					{
						if (item.IsDelete) isAllDeleted = isAllDeleted;
						else if (item.IsInDuplicateFolderMode) isAllDeleted = false;
						else if (!item.IsItemSelected)
						{
							isAllDeleted = false;
						}
					}
				}
			}
			return isAllDeleted;
		}

		// contentView_PreviewMouseDown 関数: contentView 上でマウスクリックされた時の処理
		private void contentView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			var listbox = (ListBox)sender;
			if (listbox == null)
			{
				return;
			}
			// Clearing the selection on preview mouse-down means each click in contentView starts
			// from no selection before the ListBox handles it.
			listbox.SelectedItem = null;
		}
	}
}
