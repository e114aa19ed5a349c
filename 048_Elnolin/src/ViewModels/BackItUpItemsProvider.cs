/*
 * Adds an online-storage category to the sidebar, but only if BIUShareViewModel.IsEnabled is true
 * when the provider is constructed. That category holds the backup item at index 0. It also holds
 * a recently-added item at index 1 while the call manager reports a successful authorization. The
 * Authorized and Revoked events from the CallManager singleton insert and remove that second item.
 * Within these handlers a repeated sign-in replaces the item instead of adding another, so the
 * list keeps at most two entries.
 */
namespace Elnolin.ViewModels
{
	using Ellemex.Library;
	using Elnolin.Sdk;
	using Elnolin.Sdk.Attributes;
	using Elnolin.Sdk.Helper.BackItUp;
	using Elnolin.Sdk.Interfaces;
	using Elnolin.Sdk.ViewModels;
	using Elnolin.Views;
	using System;
	using System.Collections;
	using System.Collections.ObjectModel;
	using System.ComponentModel.Composition;
	using System.Windows;
	using System.Windows.Data;
	using System.Windows.Input;

	[ExportSidebarItemsProvider(null, 5000)]
	public class BackItUpItemsProvider : IItemsProvider
	{
		/// <summary>
		/// Filled once in the constructor. IsEnabled is read only then, so a later change of that
		/// flag neither adds nor removes the category.
		/// </summary>
		private readonly ObservableCollection<SidebarItem> customItems = new ObservableCollection<SidebarItem>();
		
		public BackItUpItemsProvider()
		{
			if (BIUShareViewModel.IsEnabled)
			{
				customItems.Add(new OnlineStorageSidebarCategory());
			}
		}

		IList IItemsProvider.Items
		{
			get { return customItems; }
		}
	}

	public class OnlineStorageSidebarCategory : SidebarCategory
	{
		public const string AutomationIdString = "Sidebar.OnlineStorageSidebarCategory";
		public override string AutomationId => AutomationIdString;

		public OnlineStorageSidebarCategory() : base("SidebarCategory.OnlineStorageCategory", Elnolin.Resources.Strings.IDS_ONLINE_STORAGE_TITLE, null, MainViewMode.Undefined)
		{
			this.CustomItems.Add(new BackItUpSidebarItem());
			// The CustomItems collection itself is added to Items.Content as one entry, not its
			// elements one by one.
			Items.Content.Add(this.CustomItems);
			CallManager.Instance.Authorized += CallManager_Authorized;
			CallManager.Instance.Revoked += CallManager_Revoked;
		}

		private void CallManager_Revoked(object sender, EventArgs e)
		{
			// The recently-added item at index 1 is present only after a successful sign-in; a revoke
			// with only the backup item leaves it.
			if (this.CustomItems.Count == 2)
			{
				this.CustomItems.RemoveAt(1);
			}
		}

		private void CallManager_Authorized(object sender, EventArgs e)
		{
			AuthorizationEventArgs args = e as AuthorizationEventArgs;

			if (args != null)
			{
				CloudCall call = args.Call;

				// Result and LinkStatus are compared as ints, so this check depends on both enums
				// giving success the same numeric value.
				if (call != null && (int)call.Result == (int)LinkStatus.Successfull)
				{
					// Replaces an existing recently-added item. For example, a second successful
					// authorization goes from count 2 to 1 by the removal and back to 2 by the
					// insert.
					if(CustomItems.Count == 2)
					{
						CustomItems.RemoveAt(1);
					}

					BackItUpRecentlyAddedSidebarItem recentlyAdded = new BackItUpRecentlyAddedSidebarItem();
					this.CustomItems.Insert(1, recentlyAdded);
					
					// When the main view is already in recently-added browsing, the sidebar
					// selection is moved to the new instance rather than left on the one just
					// removed.
					if(MainView.ViewMode == MainViewMode.BackItUpRecentlyAddedBrowsing)
					{
						CompositionHelper.Default.Container.GetExport<SidebarViewModel>().Value.SelectedItem = recentlyAdded;
					}
				}
			}
		}
	}

	public class BackItUpSidebarItem : SidebarItem
	{
		public const string AutomationIdString = "Sidebar.BackItUpSidebarItem";
		public static readonly DependencyProperty ItemsCountProperty =
			DependencyProperty.Register("ItemsCount",
				typeof(long),
				typeof(BackItUpSidebarItem));

		/// <summary>
		/// Resolved from the composition container when the item is created; the ItemsCount binding
		/// below uses it as its source.
		/// </summary>
		private BackItUpBrowsingViewModel viewModel = CompositionHelper.Default.Container.GetExportedValue<BackItUpBrowsingViewModel>();

		public BackItUpSidebarItem() :
			base(
				icon: "pack://application:,,,/MediaHub.Core;Component/Resources/Icons/BackItUp_16.png",
				viewModelProxy: new ViewModelProxy(MainViewMode.BackItUpBrowsing, true))
		{
			IsChildlessRoot = false;
			SidebarTitle = Sdk.Resources.Strings.IDS_ELLEMEX_BACKITUP;
			ContextMenu = new BackItUpSidebarContextMenu();

			// ItemsCount follows ContentViewModel.CollectionViewItemCount, which the
			// recently-added base reports after batches, removals, resets and filter changes.
			BindingOperations.SetBinding(this, ItemsCountProperty, new Binding("ContentViewModel.CollectionViewItemCount")
			{
				Source = this.viewModel
			});

			UploadProgressViewModel.Show();
		}

		public override string CurrentCategoryId
		{
			get { return "SidebarCategory.BackItUp"; }
		}
		public override string AutomationId => AutomationIdString;

		public long ItemsCount
		{
			get { return (long)GetValue(ItemsCountProperty); }
			set { SetValue(ItemsCountProperty, value); }
		}

		public ICommand LogOffCommand
		{
			get
			{
				// A new command is built on every read. Both callbacks defer to the account view
				// model's log-off command, so availability always follows that command.
				return new GenericCommand()
				{
					CanExecuteCallback = a =>
					{
						return BIUAccountViewModel.Instance.LogOffCommand.CanExecute(null);
					},
					ExecuteCallback = a =>
					{
						BIUAccountViewModel.Instance.LogOffCommand.Execute(null);
					}
				};
			}
		}
	}
}
