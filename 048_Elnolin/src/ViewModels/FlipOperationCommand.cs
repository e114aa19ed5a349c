/*
 * Decides when a flip edit may run on the owner's selected media item and runs it, copying items
 * that live on a connected device to a local temporary folder first. CanExecute rejects blocked
 * items, then defers to the base rule. For a device item, Execute points EditHistory.MediaItem at
 * the local copy while base.Execute runs. It then restores the original item, copies the edited
 * file back to the device and deletes the temporary folder.
 */
using Ellemex.DeviceManagerLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;
using System;
using System.IO;

namespace Elnolin.ViewModels
{
    class FlipOperationCommand : ImmediateOperationCommand
    {
        /// <summary>
        /// Compared against the URI after ToUpperInvariant, so a USB segment in any letter case
        /// matches; such URIs skip the local copy and are edited by the base operation directly.
        /// </summary>
        public const string USBDeviceKey = "USB";
        public FlipOperationCommand(ImageEditViewModelBase owner, Ellemex.Library.ImageEditOperation operation)
            : base(owner, operation)
        {
        }

        /// <summary>
        /// The checks here apply only when an item is selected; with no selection the decision is
        /// left to the base class.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            if (Owner.SelectedItem != null)
            {                
                // The remote test reads PlayToViewModel.SelectedItem, not the owner's item: a
                // non-local play-to target blocks the flip unless modification controls are
                // visible.
                if (Owner.IsClipSelectionActive || Owner.SelectedItem.IsOversized() || Ellemex.MediaLibrary.FileOperations.IsReadOnly(Owner.SelectedItem.Uri) ||
                    (!Owner.PlayToViewModel.SelectedItem.IsLocal && !Owner.IsModificationControlVisible))
                    return false;
                else if (Owner.SelectedItem.ErrorState != Ellemex.Framework.SmmContracts.MediaLibrary.ErrorState.None)
                {
                    return false;
                }
                else if (Owner.SelectedItem.Uri.OriginalString.StartsWith("sm://m-", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
                else if (Owner.ItemContext is DeviceItemViewModel ivm && ivm.DeviceType == DeviceType.Wifi)
                {
                    return false;
                }
            }

            return base.CanExecute(parameter);
        }

        public override void Execute(object parameter)
        {
            if (Owner.SelectedItem == null)
                return;

            GAnalyticsHelper.TrackLevelThreeEvent("Viewing Photo", "Edit Photo", "Flip");

            // Plain files and prefixed URIs go to the base operation in the else branch; trial
            // operations also skip the temporary copy.
            if (!Owner.SelectedItem.Uri.IsFile && !Owner.SelectedItem.Uri.OriginalString.StartsWith("sm://m-", StringComparison.OrdinalIgnoreCase))
            {
                if (Operation.IsTrial)
                {
                    base.Execute(parameter);
                }
                else
                {
                    var localFile = "";
                    var localDestFile = "";
                    var newMediaItem = (IUIMediaItem)null;
                    var selectedMediaItem = Owner.SelectedItem;
                    localFile = DeviceOperations.DeviceOperationHelper.GenerateTempFolder();
                    try
                    {
                        if (!selectedMediaItem.Uri.IsFile && !selectedMediaItem.Uri.OriginalString.ToUpperInvariant().Contains(USBDeviceKey))
                        {
                            try
                            {
                                localDestFile = Path.Combine(localFile, selectedMediaItem.FileName + selectedMediaItem.Extension);
                                // No flags are passed on the copy to the temporary folder, so the
                                // original stays on the device; DELETE_SOURCE_FILE is passed only
                                // on the copy back.
                                DeviceOperations.DeviceOperationHelper.Copy(DeviceManager.Instance.GetConnectedDevice(selectedMediaItem.Uri), selectedMediaItem.Uri, new Uri(localDestFile), selectedMediaItem, 0, null);
                                // Assigning the local item to EditHistory.MediaItem makes the edit
                                // history refer to the copy, not the device item, during
                                // base.Execute.
                                newMediaItem = new Sdk.ViewModels.GenericMediaItem(localDestFile, true);
                                Owner.EditHistory.MediaItem = newMediaItem;
                            }
                            catch (Exception ex)
                            {
                                // A failed copy is only traced: newMediaItem stays null, the base
                                // operation still runs, and no copy back follows.
                                MHStackTrace.Instance.Trace(ex);
                            }

                        }

                        base.Execute(parameter);

                        // The original item is restored right after the base call, whether or not
                        // a local copy was made.
                        Owner.EditHistory.MediaItem = selectedMediaItem;
                        if (newMediaItem != null && !String.IsNullOrEmpty(localDestFile))
                        {
                            // DELETE_SOURCE_FILE applies to the temporary file, the source of this
                            // copy back; the device file is the destination.
                            DeviceOperations.DeviceOperationHelper.Copy(DeviceManager.Instance.GetConnectedDevice(selectedMediaItem.Uri), new Uri(localDestFile), selectedMediaItem.Uri, newMediaItem, NMDataServicesLib.NMAbstractFileFlags.DELETE_SOURCE_FILE, null);
                            if (selectedMediaItem is LibraryItemViewModel)
                            {
                                FileInfo info = new FileInfo(localDestFile);

                                if (info != null)
                                {
                                    (selectedMediaItem as LibraryItemViewModel).RefreshThumbnail(info.LastWriteTimeUtc);
                                }

                            }
                        }
                        if (!string.IsNullOrEmpty(localFile))
                        {
                            // The folder is removed even when no device copy was attempted, as in
                            // the USB case.
                            DeviceOperations.DeviceOperationHelper.DeleteFolder(localFile);
                        }

                    }
                    catch (Exception ex)
                    {
                        MHStackTrace.Instance.Trace(ex);
                    }
                }
            }
            else
            {
                base.Execute(parameter);
            }
        }
    }
}
