/*
 * Keeps a view of device items limited to those not yet imported into the local library, matching
 * them by an import hash built from raw file name, size and modification time. Added items are
 * hashed and filtered against the import hashes stored on local library files. Modified items are
 * checked again and moved into or out of the view, and removed items simply leave it. A
 * FilesChanged subscription, made in the constructor and undone in Dispose, drops view items once
 * local files with matching hashes are added.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

using Ellemex.Framework.MediaLibrary;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;

namespace Elnolin.ViewModels
{
	public class NewItemsViewModel : LibraryItemsViewModel
	{
		private readonly string devicePath;
		/// <summary>
		/// When true, each import hash uses DateTime.MinValue instead of the item's modification
		/// time, so items that differ only in that time hash the same.
		/// </summary>
		private readonly bool isIPhone;
		private readonly Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind mediaKind;

		public NewItemsViewModel(ItemsCollectionViewImp itemsCollectionView, IEnumerable<Sdk.ViewModels.LibraryItemViewModel> items, string devicePath, bool isIPhone, Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind mediaKind)
			: base(itemsCollectionView, items)
		{
			if (devicePath == null) { throw new System.ArgumentNullException(nameof(devicePath)); }

			this.mediaKind = mediaKind;
			this.devicePath = devicePath;
			this.isIPhone = isIPhone;
			// The event now holds a reference to this instance until Dispose removes the handler.
			MediaLibraries.LocalLibrary.FilesChanged += LocalLibrary_FilesChanged;
		}

		public override void OnItemsAdded(IEnumerable<Sdk.ViewModels.LibraryItemViewModel> items)
		{
			if (items == null) { throw new System.ArgumentNullException(nameof(items)); }

			try
			{
				// Keyed by hash, so items with equal name, size and time collapse to the last one
				// seen, and only that one can reach the view.
				var itemDict = new Dictionary<string, Sdk.ViewModels.LibraryItemViewModel>();

				foreach (var item in items)
				{
					var lastModificationDate = item.FileModificationTime;

					if (this.isIPhone)
					{
						lastModificationDate = System.DateTime.MinValue;
					}

					itemDict[MediaLibrary.GenerateFileHashValueForImport(item.RawFileName, item.FileSize, lastModificationDate)] = item;
				}

				// Reads every non-empty import hash from the local library through its Invoke at
				// Normal priority; each item's hash is then searched linearly in this list.
				var importedHashValues = MediaLibraries.LocalLibrary.Invoke(mediaLibrary =>
				{
					return mediaLibrary.Entities.File.Where(file => !string.IsNullOrEmpty(file.HashValueAtImport))
									   .Select(file => file.HashValueAtImport).ToList();
				},
				System.Windows.Threading.DispatcherPriority.Normal);

				// For example, an item hashing to H is left out when H is among the imported
				// hashes, and added otherwise.
				var itemsWithHashNotImported = itemDict.Where(pair => !importedHashValues.Contains(pair.Key)).Select(pair => pair.Value).ToList();
				this.ItemsCollectionView.AddItems(this.CollectionView, itemsWithHashNotImported);
			}
			catch (System.Exception e)
			{
				// Errors are traced and swallowed; a failure before AddItems leaves the whole
				// batch out of the view.
				Ellemex.Framework.MediaLibrary.Helper.MHStackTrace.Instance.Trace(e);
			}
		}

		public override void OnItemsRemoved(IEnumerable<Sdk.ViewModels.LibraryItemViewModel> items)
		{
			if (items == null) { throw new System.ArgumentNullException(nameof(items)); }

			this.ItemsCollectionView.RemoveItems(this.CollectionView, items);
		}

		public override void OnItemsModified(IEnumerable<Sdk.ViewModels.LibraryItemViewModel> items)
		{
			// A null argument returns quietly here, while the added and removed handlers throw.
			if (items == null) { return; }

			var importedHashValues = MediaLibraries.LocalLibrary.Invoke(mediaLibrary =>
			{
				return mediaLibrary.Entities.File.Where(file => !string.IsNullOrEmpty(file.HashValueAtImport))
								   .Select(file => file.HashValueAtImport).ToList();
			},
			System.Windows.Threading.DispatcherPriority.Normal);

			// Snapshot of the view's items, compared with Contains, so membership uses the items'
			// own equality.
			var itemsInView = this.CollectionView.SourceCollection.Cast<Sdk.ViewModels.LibraryItemViewModel>().ToList();

			IList<Sdk.ViewModels.LibraryItemViewModel> itemsToRemove = new List<Sdk.ViewModels.LibraryItemViewModel>();
			IList<Sdk.ViewModels.LibraryItemViewModel> itemsToAdd = new List<Sdk.ViewModels.LibraryItemViewModel>();

			foreach (var item in items)
			{
				var lastModificationDate = item.FileModificationTime;

				if (this.isIPhone)
				{
					lastModificationDate = System.DateTime.MinValue;
				}

				var newHashValue = MediaLibrary.GenerateFileHashValueForImport(item.RawFileName, item.FileSize, lastModificationDate);

				var alreadyImported = importedHashValues.Contains(newHashValue);
				var alreadyInView = itemsInView.Contains(item);

				// Not imported and not shown leads to an add; imported and shown leads to a
				// removal; the two mixed cases leave the view unchanged.
				if (!alreadyImported && !alreadyInView)
				{
					itemsToAdd.Add(item);
				}
				else if (alreadyImported && alreadyInView)
				{
					itemsToRemove.Add(item);
				}
			}

			this.ItemsCollectionView.AddItems(this.CollectionView, itemsToAdd);
			this.ItemsCollectionView.RemoveItems(this.CollectionView, itemsToRemove);
		}

		/// <summary>
		/// The handler is detached only on a managed dispose, after the base class has run its own
		/// cleanup.
		/// </summary>
		protected override void Dispose(bool isDisposing)
		{
			base.Dispose(isDisposing);

			if (isDisposing)
			{
				MediaLibraries.LocalLibrary.FilesChanged -= LocalLibrary_FilesChanged;
			}
		}

		/// <summary>
		/// Handles added and deleted files reported by the local library; added files are matched
		/// to view items by their import hash.
		/// </summary>
		private void LocalLibrary_FilesChanged(object sender, MediaLibraryFilesChangedEventArgs e)
		{
			// The handler may run off the UI thread, so the view is only read and changed through the
			// Dispatcher.
			if (!e.Added.IsNullOrEmpty())
			{
				this.Dispatcher.BeginInvoke(new System.Action(() =>
				{
					var itemsInView = this.CollectionView.SourceCollection.Cast<Sdk.ViewModels.LibraryItemViewModel>().ToList();

					IList<Sdk.ViewModels.LibraryItemViewModel> itemsToRemove = new List<Sdk.ViewModels.LibraryItemViewModel>();
					foreach (var file in e.Added)
					{
						if (!string.IsNullOrEmpty(file.HashValueAtImport))
						{
							// Each view item's hash is recomputed with the same iPhone rule, and
							// only the first match is taken, so one added file removes at most one
							// item.
							var matchingItem = itemsInView.FirstOrDefault(item =>
							{
								var lastModificationDate = this.isIPhone ? System.DateTime.MinValue : item.FileModificationTime;
								return MediaLibrary.GenerateFileHashValueForImport(item.RawFileName, item.FileSize, lastModificationDate) == file.HashValueAtImport;
							});
							if (matchingItem != null)
							{
								itemsToRemove.Add(matchingItem);
							}
						}
					}

					this.ItemsCollectionView.RemoveItems(this.CollectionView, itemsToRemove);
				}));
			}

			if (!e.Deleted.IsNullOrEmpty())
			{
				if (sender is MediaLibrary mediaLibrary)
				{
					IList<Sdk.ViewModels.LibraryItemViewModel> itemsToAdd = new List<Sdk.ViewModels.LibraryItemViewModel>();

					foreach (var file in e.Deleted)
					{
						if (!string.IsNullOrEmpty(file.HashValueAtImport))
						{
							// Only files whose hash is absent from the local library are looked up
							// in the device library.
							if (!mediaLibrary.Entities.File.Any(entity => entity.HashValueAtImport == file.HashValueAtImport))
							{
								MediaLibraries.DeviceLibrary.Invoke(lib =>
								{
									if (lib.Entities.File.Any(entity => entity.HashValueAtImport == file.HashValueAtImport))
									{
										// without viewmodel present, we do not know the properties for filtering
									}
								},
								System.Windows.Threading.DispatcherPriority.Normal);
							}
						}
					}

					// The add is posted to the Dispatcher, so it runs after this loop and on the
					// view's thread.
					this.Dispatcher.BeginInvoke(new System.Action(() =>
					{
						this.ItemsCollectionView.AddItems(this.CollectionView, itemsToAdd);
					}));
				}
			}
		}
	}
}
