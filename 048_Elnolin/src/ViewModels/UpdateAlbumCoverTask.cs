/*
 * Writes or clears cover art metadata for each media item in a batch, and collects the items it
 * could not update. The constructor stores one image buffer and extension that every item shares.
 * OnAction, reached once per item through the base class, works in three steps: it builds either a
 * container of cover properties to store or a list of cover keys to delete, probes the file for
 * write access, then calls the global metadata provider. Each failure adds to one message string,
 * which OnTaskCompleted shows on the application dispatcher after the base completion has run.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Ellemex.Framework.MediaLibrary.Helper;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.Resources;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using static Ellemex.MediaLibrary.SmmComponents;

namespace Elnolin.ViewModels
{
	class UpdateAlbumCoverTask : UpdateItemTask<IMediaItem>
	{
		private string extension;
		private byte[] buffer;
		private bool hasFailedFiles;

		/// <summary>
		/// Starts with a resource header; each failing item's local path is appended on its own
		/// indented line.
		/// </summary>
		private string failedFiles = Strings.IDS_FILES_ARE_PROTECTED;

		/// <summary>
		/// The base gets a null process action because OnAction is overridden here. A null buffer
		/// or an empty extension means the cover is removed rather than replaced.
		/// </summary>
		public UpdateAlbumCoverTask(IEnumerable<IMediaItem> mediaItems, byte[] buffer, string extension, Action<IEnumerable<IMediaItem>> finishedAction)
			: base(mediaItems, null, finishedAction)
		{
			this.buffer = buffer;
			this.extension = extension;
		}

		protected override void OnAction(IMediaItem mediaItem)
		{
			if (mediaItem == null)
				return;
	
			IList<IPropertyKey> propertyKeysToDelete = new List<IPropertyKey>();
            // The custom cover key is deleted in both branches, so any stored cover always
            // replaces it.
            propertyKeysToDelete.Add(PropertyKeyFactory.CreateFromCustomKey("GracenoteCover"));		
            PropertyContainer newContainer = null;

			if (this.buffer == null || string.IsNullOrEmpty(this.extension))
			{
				propertyKeysToDelete.Add(PropertyKeyFactory.Create(PredefinedPropertyKey.CoverDataAvailabilityFlag));
				propertyKeysToDelete.Add(PropertyKeyFactory.Create(PredefinedPropertyKey.CoverData));
				propertyKeysToDelete.Add(PropertyKeyFactory.Create(PredefinedPropertyKey.CoverMimeType));
				propertyKeysToDelete.Add(PropertyKeyFactory.Create(PredefinedPropertyKey.CoverExtension));
			}
			else
			{
				newContainer = new PropertyContainer();
                newContainer.SetInt32(PropertyKeyFactory.Create(PredefinedPropertyKey.CoverDataAvailabilityFlag), 1);
                newContainer.SetBytes(PropertyKeyFactory.Create(PredefinedPropertyKey.CoverData), this.buffer);
                // The MIME type property gets the type derived from the extension, and the extension
                // property gets the extension argument.
                newContainer.SetString(PropertyKeyFactory.Create(PredefinedPropertyKey.CoverMimeType), GetMimeType(this.extension));
                newContainer.SetString(PropertyKeyFactory.Create(PredefinedPropertyKey.CoverExtension), this.extension);
            }

			// The write probe below throws for a file that cannot be opened for writing, so such
			// an item reaches the catch block before any metadata is stored or deleted.
			try
			{
				//To test if file is write protected
				using (new System.IO.FileStream(mediaItem.Uri.LocalPath, System.IO.FileMode.Open, System.IO.FileAccess.Write))
				{

				}

				if (newContainer != null)
				{
                    IMediaPath mediaPath = PathMapper.GetPathToObject(mediaItem.ObjectId);
                    DateTime lastWriteTimeUtc = mediaPath.TryGetLastWriteTimeUtc();
                    GlobalMetadataProvider.StoreMetadata(mediaPath, newContainer, lastWriteTimeUtc);
				}

				// This runs after the store in both cases; when a new cover was stored, the list
				// holds only the custom key.
				GlobalMetadataProvider.DeleteMetadataProperties(mediaItem.ObjectId, propertyKeysToDelete, mediaItem.FileModificationTime.ToUniversalTime(), GmdpStoreOptions.AllowTransaction);
			}
			catch (Exception ex)
			{
				// The exception is traced and swallowed, so the batch goes on with the next item.
				MHStackTrace.Instance.Trace(ex);
				hasFailedFiles = true;
				failedFiles = failedFiles + "\r\n  " + mediaItem.Uri.LocalPath;
			}
		}

		/// <summary>
		/// Strips leading dots and lowercases the extension, then maps the name: ".JPG" becomes
		/// "jpg" and returns "image/jpeg", while ".png" returns "image/png". It is only called
		/// after the extension was checked as non-empty.
		/// </summary>
		private static string GetMimeType(string ext)
		{
			string name = ext.TrimStart('.').ToLowerInvariant();
			switch (name)
			{
				case "jpg":
				case "jpeg":
					return "image/jpeg";
				case "tif":
				case "tiff":
					return "image/tiff";
				default:
					return "image/" + name;
			}
		}

		protected override void OnTaskCompleted()
		{
			base.OnTaskCompleted();

			if (hasFailedFiles)
			{
				// The message box is queued on the application dispatcher, so it appears on the UI
				// thread and this method returns without waiting for it.
				Application.Current.Dispatcher.BeginInvoke((Action)(() =>
				{
					UXMessageBox.Show(failedFiles);
				}));
			}
		}
	}
}
