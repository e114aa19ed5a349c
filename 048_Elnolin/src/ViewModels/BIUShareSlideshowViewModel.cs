/*
 * Shows shares of the slideshow kind, each as a group holding the slideshows linked to it. The
 * database query runs on the calling thread, and the rest of the work is queued on the UI
 * dispatcher. That dispatched step builds one item view model per share, fills BiuShares, clears
 * IsLoading and then runs any share synchronization that was put off during the load. The detail
 * view binds to the selected share's slideshows, and GetItems flattens all groups into one list.
 * Each share item takes its thumbnail from the first photo of its first slideshow and listens for
 * changes until a real image is there.
 */
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Library;
using Ellemex.Library.Data;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Elnolin.Helper;
using Elnolin.Library;
using Elnolin.Library.Composition;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;
using Elnolin.Sdk.Resources.Extensions;
using Elnolin.Sdk.ViewModels;
using Elnolin.Sdk.ViewModels.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Serialization;

namespace Elnolin.ViewModels
{
    [Export]
	[ExportViewModel("Core.BIUShareSlideshowModel")]
    [ExportViewModel("MainViewMode.BIUShareSlideshowBrowsing")]
	public class BIUShareSlideshowViewModel : BIUShareViewModelBase
    {
		#region Constructors

		public BIUShareSlideshowViewModel()
        {
            // The thumbnail size is looked up with the same view-mode string used by the export
            // attribute and DefaultAction.
            ThumbnailSize = (Int32)Elnolin.Sdk.Helper.KwikViewHelper.Value.GetThumbnailSize("MainViewMode.BIUShareSlideshowBrowsing");
        }

        #endregion Constructors

        #region View Models

        public const String ContractName = "Core.BIUShareSlideshowModel";

        #endregion View Models

        #region View Mode

        /// <summary>
        /// Gives null when nothing is selected or when the selection is not a
        /// ShareSlideshowItemViewModel. CollectionViewSource's default view is shared per
        /// collection, so sorting or filtering it also affects other bindings to the same
        /// Slideshows.
        /// </summary>
        public override ICollectionView DetailCollectionView
        {
            get
            {
                var selectedShare = SelectedShare as ShareSlideshowItemViewModel;
                return (selectedShare != null) ? CollectionViewSource.GetDefaultView(selectedShare.Slideshows) : null;
            }
        }

        #endregion View Mode

        #region Item Context

        protected override ShareKind GetShareKind()
        {
            return ShareKind.Slideshow;
        }

        #endregion Item Context

        #region Data Loading

        protected override void LoadItemsForShares(MediaLibrary mediaLibrary, IEnumerable<Share> shares, Boolean ignoreEmpty)
        {
            // Only the keys of slideshow-kind shares go into the query, but every share in shares
            // is still visited in the grouping loop below.
            var shareSlideshowIds = shares.Where(share => share.ShareKind == (Int32) ShareKind.Slideshow).Select(share => share.PKShare).ToList();
            // Joining ShareFile.FKFile to PKSlideshow gives one row per share link. A slideshow
            // linked to two shares therefore yields two rows and, later, two separate
            // SlideshowViewModels. ToList runs the query here, before the dispatch.
            var slideshows = (from slideshow in mediaLibrary.Entities.Slideshow
                             join shareFile in mediaLibrary.Entities.ShareFile on slideshow.PKSlideshow equals shareFile.FKFile
                             where shareSlideshowIds.Contains(shareFile.FKShare)
                             select new SlideshowToShare
                             {
                                 Slideshow = slideshow,
                                 ShareId = shareFile.FKShare
                             }).ToList();

            // BeginInvoke is asynchronous, so this method returns before BiuShares is filled.
            // Bound collections are only changed on the UI thread.
            App.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // With ignoreEmpty set, existing groups are kept and the new ones are appended.
                if (!ignoreEmpty)
                {
                    BiuShares.Clear();
                }
                
                var loadedSlideshows = new List<KeyValuePair<SlideshowViewModel, Int64>>();
                foreach (var slideshow in slideshows)
                {
                    // A slideshow whose items fail to load is traced and skipped while the others
                    // go on. Its share can then end up empty and be left out.
                    try
                    {
                        var slideshowItems = SlideshowViewModel.QueryItems(mediaLibrary, slideshow.Slideshow);
                        loadedSlideshows.Add(new KeyValuePair<SlideshowViewModel, Int64>(new SlideshowViewModel(slideshowItems, slideshow.Slideshow), slideshow.ShareId));
                    }
                    catch (Exception exception)
                    {
                        MHStackTrace.Instance.Trace(exception);
                    }
                }

                foreach (var share in shares)
                {
                    var shareSlideshows = new ShareSlideshowItemViewModel
                    {
                        ShareKey = share.PKShare,
                        ShareId = share.ShareId,
                        ShareLink = share.ShareLink,
                        ShareName = share.ShareDescription,
                        ShareFrom = share.EMail
                    };

                    foreach (var loadedSlideshow in loadedSlideshows)
                    {
                        // The value compared here is the FKShare from the join, so it matches the
                        // share's PKShare, not its ShareId.
                        if (loadedSlideshow.Value == share.PKShare)
                        {
                            shareSlideshows.Slideshows.Add(loadedSlideshow.Key);
                        }
                    }

                    // For example, a share with zero matching slideshows is added only when
                    // ignoreEmpty is true.
                    if (shareSlideshows.Slideshows.Count > 0 || ignoreEmpty)
                    {
                        BiuShares.Add(shareSlideshows);
                    }
                }
                ReportPropertyChanged("CurrentCollectionView");
                IsLoading = false;

                // A synchronization requested during loading is run here, once the new groups are
                // in place. The flag is cleared before the call.
                if (SynchronizingShares)
                {
                    SynchronizingShares = false;
                    SynchronizeShares();
                }
            }));
        }

        #endregion Data Loading

        #region Commands

		/// <summary>
        /// Default action switches to the detail view.
        /// </summary>
        public override void DefaultAction()
        {
            // Outside the browsing view mode this does nothing.
            if (ViewMode == "MainViewMode.BIUShareSlideshowBrowsing")
            {
                if(SwitchToDetailViewCommand.CanExecute(null))
                    SwitchToDetailViewCommand.Execute(null);
            }
        }

        /// <summary>
        /// A new command is built on each read. CanExecute always returns false, so the command is
        /// never enabled.
        /// </summary>
        public ICommand PlayCommand 
        { 
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter => false,
                    ExecuteCallback = parameter => { }
                };
            }
        }

        #endregion Commands

        #region Items

		/// <summary>
		/// Every group is cast to ShareSlideshowItemViewModel. Groups with null or empty Slideshows
		/// add nothing, and order is kept. For example, groups holding 2 and 3 slideshows give a
		/// list of 5, and a null input gives null.
		/// </summary>
		protected override System.Collections.IEnumerable GetItems(System.Collections.IEnumerable groups)
		{
			if(groups == null)
				return null;

			IList<ISlideshow> result = new List<ISlideshow>();
            foreach (var i in groups)
            {
				var viewModel = (ShareSlideshowItemViewModel)i;
				var slideshows = viewModel.Slideshows;
				if(slideshows.IsNullOrEmpty())
					continue;

				foreach (var slideshow in slideshows)
				{
					result.Add(slideshow);
				}
			}
			return result;
		}

		#endregion
	}

	public class ShareSlideshowItemViewModel
		: ShareItemViewModel
	{
		#region Public Methods

		#region Thumbnail

		public override ImageSource Thumbnail
		{
			get
			{
				// While there are no slideshows, the default image is returned and the handler
				// waits for the collection to change, so adding the first slideshow raises
				// Thumbnail again.
				if(slideshows.IsNullOrEmpty())
				{
					slideshows.CollectionChanged += new NotifyCollectionChangedEventHandler(slideshows_CollectionChanged);
					return ImageProvider.DefaultThumbnail;
				}
				else
				{
					slideshows.CollectionChanged -= new NotifyCollectionChangedEventHandler(slideshows_CollectionChanged);
				}

				// From here on, the first slideshow must hold at least one SlideshowItemViewModel,
				// since ElementAt(0) throws on an empty sequence.
				var slideshow = slideshows[0];
				var items = slideshow.Items.OfType<SlideshowItemViewModel>();

				// Return thumbnail of first photo.
				var result = items.ElementAt(0).LibraryItemViewModel.Thumbnail;
				// Reference equality with DefaultThumbnail means the real image isn't there yet.
				// The handler is removed before it is added, so repeated reads keep a single
				// subscription.
				if (ReferenceEquals(result, items.ElementAt(0).LibraryItemViewModel.DefaultThumbnail))
				{
					items.ElementAt(0).LibraryItemViewModel.PropertyChanged -= new PropertyChangedEventHandler(ShareSlideshowItemViewModel_PropertyChanged);
					items.ElementAt(0).LibraryItemViewModel.PropertyChanged += new PropertyChangedEventHandler(ShareSlideshowItemViewModel_PropertyChanged);
				}
				return result;
            }
		}

		private void slideshows_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			ReportPropertyChanged("Thumbnail");
		}

		/// <summary>
		/// When the first photo reports its Thumbnail change, this item raises its own change and
		/// unsubscribes. The next read of Thumbnail then returns the new image.
		/// </summary>
		private void ShareSlideshowItemViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Thumbnail")
			{
				ReportPropertyChanged("Thumbnail");

				if (!slideshows.IsNullOrEmpty())
				{
					var slideshow = slideshows[0];
					var items = slideshow.Items.OfType<SlideshowItemViewModel>();
					items.ElementAt(0).LibraryItemViewModel.PropertyChanged -= new PropertyChangedEventHandler(ShareSlideshowItemViewModel_PropertyChanged);
				}
			}
		}

		#endregion Thumbnail

		#region Slideshows

		public IList<SlideshowViewModel> Slideshows
        {
            get { return slideshows; }
        }

        #endregion Slideshows

		#endregion

		#region Properties

		/// <summary>
		/// This is exposed as IList so the loader can add to it. It stays an ObservableCollection
		/// so the Thumbnail getter can hook CollectionChanged.
		/// </summary>
		ObservableCollection<SlideshowViewModel> slideshows = new ObservableCollection<SlideshowViewModel>();
        
		#endregion
    }

    /// <summary>
    /// Pairs a slideshow entity with the share key (ShareFile.FKShare) it was found under. The
    /// grouping step uses that key to match it to its share.
    /// </summary>
    public class SlideshowToShare
    {
		#region Properties

		public Slideshow Slideshow
		{
			get;
			set;
		}

		public Int64 ShareId
		{
			get;
			set;
		}

		#endregion
	}

    /// <summary>
    /// Offers the browsing view mode under the sent-items title, with no item context. Whether it
    /// is enabled follows BIUShareViewModel.IsEnabled.
    /// </summary>
    public class BIUShareSlideshowBrowsingViewModeSelector : IViewModeSelector
    {
        #region IViewModeSelector Members

        public string Title
        {
            get { return Elnolin.Sdk.Resources.Strings.IDS_SEND_IT_SENT; }
        }

        public object ViewMode
        {
            get { return "MainViewMode.BIUShareSlideshowBrowsing"; }
        }

        public object ItemContext
        {
            get { return null; }
        }

        public bool IsEnabled
        {
            get { return BIUShareViewModel.IsEnabled; }
        }

        #endregion
    }
}
