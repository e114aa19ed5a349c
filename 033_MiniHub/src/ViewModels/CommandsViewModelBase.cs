/*
 * Abstract base for browsing view models that exposes item commands tied to the current selection,
 * plus flags describing what that selection contains. Most command getters call an
 * SdkBrowsingCommands factory with the SelectedItemsProvider supplied by the derived class on
 * every read, while the open-in-default-app command is taken once from the MainViewModel export.
 * The item-info command opens one MediaInfoDialog shared by all instances, guarded by a static
 * lock, and the dialog's closing callback clears that shared reference so a later execute can open
 * a new one.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Ellemex.MediaLibrary;
using Elnolin.Sdk;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;
using Elnolin.Sdk.Properties;

namespace MiniHub.ViewModels
{
    public abstract class CommandsViewModelBase : MainViewModelBase
    {
        /// <summary>
        /// Field initializers run before the constructor, so the composition container must already
        /// hold a MainViewModel export when any derived view model is created.
        /// </summary>
        private readonly ICommand openInDefaultAppCommand = CompositionHelper.Default.Container.GetExportedValue<MainViewModel>().OpenInDefaultAppCommand;

        /// <summary>
        /// Every command getter and both selection flags read this; the flags dereference it with
        /// no null check.
        /// </summary>
        public abstract ISelectedItemsProvider SelectedItemsProvider { get; }

        public virtual bool IsItemInfoEnabled
        {
            get { return true; }
        }

        public virtual bool IsItemInfoVisible { get; set; }

        /// <summary>
        /// Like the other selection commands here, the getter calls the factory on each read
        /// instead of caching the result.
        /// </summary>
        public ICommand OpenInWindowsExplorerCommand
        {
            get { return SdkBrowsingCommands.CreateOpenInWindowsExplorerCommand(SelectedItemsProvider); }
        }

        public ICommand OpenInDefaultAppCommand
        {
            get { return openInDefaultAppCommand; }
        }

        public ICommand OpenInMediaHomeCommand
        {
            get { return SdkBrowsingCommands.CreateOpenInMediaHomeCommand(SelectedItemsProvider); }
        }

        public ICommand OpenInRecodeCommand
        {
            get { return SdkBrowsingCommands.CreateOpenInRecodeCommand(SelectedItemsProvider); }
        }

        public ICommand OpenInVisionCommand
        {
            get { return SdkBrowsingCommands.CreateOpenInVisionCommandSimple(SelectedItemsProvider); }
        }

        public ICommand RemoveFromLibraryCommand
        {
            get { return SdkBrowsingCommands.CreateRemoveFromLibraryCommand(SelectedItemsProvider); }
        }

        public ICommand DeleteItemCommand
        {
            get { return SdkBrowsingCommands.CreateDeleteItemCommand(SelectedItemsProvider, true); }
        }

        public ICommand ShowItemInfoCommand
        {
            // Goes through the internal static helper so other code in the assembly can build the
            // same command from any ISelectionProvider.
            get { return CreateShowItemInfoCommand(SelectedItemsProvider); }
        }

        /// <summary>
        /// Static, so a single dialog is shared by every view model instance; the lock orders the
        /// open check against the closing callback.
        /// </summary>
        private static object mediaInfoDialogLock = new object();
        private static MediaInfoDialog mediaInfoDialog;

        internal static ICommand CreateShowItemInfoCommand(ISelectionProvider viewModel)
        {
            return new BrowsingCommand(viewModel)
            {
                CanExecuteCallback = selectionProvider => viewModel != null && !viewModel.IsEmptySelection,
                ExecuteCallback = parameter =>
                {
                    lock (mediaInfoDialogLock)
                    {
                        // When a dialog is already open, executing again does nothing; the open
                        // dialog is not given the new selection.
                        if (mediaInfoDialog == null)
                        {
                            var selectedItems = SelectionHelper.GetSelectedItems(viewModel).OfType<IUIMediaItem>();
                            ListViewDisplayHelper.Instance.Initialize();
                            // The as-cast yields null when the provider lacks the interface, and
                            // that null is passed on to the dialog.
                            IItemInfoSupportingViewModel viewModelItemInfoSupporting = viewModel as IItemInfoSupportingViewModel;
                            // Passing the closing handler lets the static reference be reset once
                            // the dialog closes.
                            mediaInfoDialog = new MediaInfoDialog(selectedItems, viewModelItemInfoSupporting, mediaInfoDialogClosing);
                            mediaInfoDialog.Show();
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Runs under the same lock as the open check, so the next execute sees null and creates a
        /// fresh dialog.
        /// </summary>
        private static void mediaInfoDialogClosing(object sender, CancelEventArgs e)
        {
            lock (mediaInfoDialogLock)
            {
                mediaInfoDialog = null;
            }
        }

        [ViewModelBase.PropertyDependency("SelectedItems")]
        public bool IsSelectionContainingOnlineItems
        {
            get
            {
                var selectedItems = SelectedItemsProvider;
                var selectedUIMediaItems = selectedItems.SelectedItems.OfType<IUIMediaItem>();
                // True if any selected media item is not offline, or is offline but is a
                // LibraryItemViewModel flagged IsOneDriveFileOffline. Example: an offline plain
                // item plus an offline library item with that flag set gives true; an empty
                // selection gives false.
                return selectedUIMediaItems.Any(item =>
                {
                    if (!item.IsFileOffline)
                        return true;
                    LibraryItemViewModel vm = item as LibraryItemViewModel;
                    if (vm != null)
                        return vm.IsOneDriveFileOffline;
                    return false;
                });
            }
        }

        [ViewModelBase.PropertyDependency("SelectedItems")]
        public bool IsSelectionContainingOneDrivePhotos
        {
            // Only LibraryItemViewModel entries are considered, so other item types and an empty
            // selection give false.
            get { return SelectedItemsProvider.SelectedItems.OfType<LibraryItemViewModel>().Any(item => item.IsOneDriveFileOffline); }
        }

        protected CommandsViewModelBase()
        {
           
        }
    }
}
