/*
 * Hosts the recently-added browsing page, exported under its contract name and under the
 * recently-added main view mode. Its title is built from the call manager's Username. The title is
 * set in OnLoaded and rewritten on each Username change, and only the rewrite raises a Title
 * notification. The page exposes an empty selection and fixed browsing options. The display mode
 * is kept in KwikViewHelper per ContentViewMode, so the photo and music content modes each
 * remember their own mode. The loading indicator is set from outside through ShowIndicator, which
 * the recently-added content base calls.
 */
namespace Elnolin.ViewModels
{
	using Ellemex.Framework.MediaLibrary;
	using Ellemex.MediaLibrary;
	using Elnolin.Helper;
	using Elnolin.Sdk.Attributes;
	using Elnolin.Sdk.Helper;
	using Elnolin.Sdk.Helper.BackItUp;
	using Elnolin.Sdk.ViewModels;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Globalization;
	using System.Windows;

	[System.ComponentModel.Composition.Export]
	[ExportViewModel(ContractName)]
	[ExportViewModel(MainViewMode.BackItUpRecentlyAddedBrowsing)]
	public class BackItUpRecentlyAddedViewModel :
		ContentHostViewModel,
		IItemInfoSupportingViewModel,
		ISelectionProvider,
		IBrowsingExtension,
		IHeaderBarControlsSupported
	{
		public const string ContractName = "Core.BIURecentlyAddedViewModel";
		private string title = null;
		private bool isItemInfoVisible = false;
		private MediaItemDisplayMode mediaItemDisplayMode;

		public override string Title
		{
			get
			{
				// Before OnLoaded has set the field, or when it is empty, the signed-out text is
				// shown.
				if (string.IsNullOrEmpty(this.title))
				{
					return Elnolin.Resources.Strings.IDS_BIT_LOG_ONLINE_STORAGE1;
				}
				else
				{
					return this.title;
				}
			}
		}

		public override bool IsBrowsingView
		{
			get { return true; }
		}

		protected override LibraryAdapter LibraryAdapter
		{
			get { return MediaLibraries.LocalLibrary; }
		}

		public override bool IsSidebarVisible
		{
			get { return true; }
		}

        public void ShowIndicator(bool isShow)
        {
            IsLoading = isShow;
        }

        protected override void OnLoaded()
        {
			base.OnLoaded();

			CallManager.Instance.PropertyChanged += this.CallManager_PropertyChanged;
			// An empty Username gives the ONLINE_STORAGE1 text; a non-empty one is inserted into
			// the ONLINE_STORAGE2 format string using the current culture.
			if (string.IsNullOrEmpty(CallManager.Instance.Username))
			{
				this.title = Elnolin.Resources.Strings.IDS_BIT_LOG_ONLINE_STORAGE1;
			}
			else
			{
				this.title = string.Format(CultureInfo.CurrentCulture, Elnolin.Resources.Strings.IDS_BIT_LOG_ONLINE_STORAGE2, CallManager.Instance.Username);
			}
		}

		private void CallManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Matches the property name without regard to case; other CallManager changes are
			// ignored.
			if(e.PropertyName.Equals(nameof(CallManager.Username),StringComparison.OrdinalIgnoreCase))
			{
				if (string.IsNullOrEmpty(CallManager.Instance.Username))
				{
					this.title = Elnolin.Resources.Strings.IDS_BIT_LOG_ONLINE_STORAGE1;
				}
				else
				{
					this.title = string.Format(CultureInfo.CurrentCulture, Elnolin.Resources.Strings.IDS_BIT_LOG_ONLINE_STORAGE2, CallManager.Instance.Username);
				}

				// Title is computed from a private field, so bindings only update through this
				// explicit notification.
				ReportPropertyChanged(nameof(Title));
			}
		}

		/// <summary>
		/// This class never assigns the field, so the selection stays the base's EmptyItemsList.
		/// </summary>
		private IList<IUIMediaItem> selectedItems = EmptyItemsList;
		public IList<IUIMediaItem> SelectedItems
		{
			get { return this.selectedItems; }
		}

		public bool IsItemInfoEnabled
		{
			get { return false; }
		}

		public bool IsItemInfoVisible
		{
			get { return this.isItemInfoVisible; }
			set
			{
				if (this.isItemInfoVisible != value)
				{
					this.isItemInfoVisible = value;
					this.ReportPropertyChanged(nameof(IsItemInfoVisible));
				}
			}
		}

		#region ISelectionProvider


		[PropertyDependency(nameof(SelectedItems))]
		IEnumerable ISelectionProvider.SelectedItems
		{
			get { return SelectedItems; }
		}


		[PropertyDependency(nameof(SelectedItems))]
		bool ISelectionProvider.IsSingleSelection
		{
			// With the empty list, IsSingleSelection is false and IsEmptySelection is true.
			get { return this.SelectedItems.Count == 1; }
		}

		[PropertyDependency(nameof(SelectedItems))]
		bool ISelectionProvider.IsEmptySelection
		{
			get { return this.SelectedItems.Count == 0; }
		}

		SelectionSource ISelectionProvider.SelectionSource
		{
			get { return SelectionSource.Direct; }
		}

		IEnumerable ISelectionProvider.Items
		{
			get { return this.SelectedItems; }
		}

		GroupDescription ISelectionProvider.Description
		{
			get { return null; }
		}

		SortDescription? ISelectionProvider.SortDescription
		{
			get { return null; }
		}

		/// <summary>
		/// Starts as a no-op delegate, so invoking it never needs a null check.
		/// </summary>
		private EventHandler selectionChanged = (sender, e) => { };
		event EventHandler ISelectionProvider.SelectionChanged
		{
			add { this.selectionChanged += value; }
			remove { this.selectionChanged -= value; }
		}


		#endregion ISelectionProvider


		// IBrowsingExtension
		public virtual bool CanZoom
		{
			get { return true; }
		}


		public virtual bool IsZoomVisible
		{
			get { return true; }
		}

		public virtual bool CanChangeMediaItemDisplayMode
		{
			get { return true; }
		}

		public virtual bool IsMediaItemDisplayModesSelectorVisible
		{
			get { return true; }
		}

		[PropertyDependency(nameof(ContentViewMode))]
		public virtual MediaItemDisplayMode MediaItemDisplayMode
		{
			get
			{
				// The mode is looked up by the current ContentViewMode. Because of the
				// PropertyDependency above, a change of content mode also counts as a change of
				// this value.
				return KwikViewHelper.Value.GetMediaItemDisplayMode(this.ContentViewMode);
			}
			set
			{
				// The comparison reads the stored mode through the getter, so it matches what the
				// helper holds for the current content view.
				if (value != this.MediaItemDisplayMode)
				{
					this.mediaItemDisplayMode = value;
					KwikViewHelper.Value.SetMediaItemDisplayMode(this.ContentViewMode, value);
					this.ReportPropertyChanged(nameof(MediaItemDisplayMode));
				}
			}
		}

        public IEnumerable<string> Positions
        {
			get
			{
				// A new empty list is returned on every read.
				return new List<string>();
			}
		}
	}
}
