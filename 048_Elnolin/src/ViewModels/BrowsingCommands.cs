using System;
using System.Linq;
using System.Windows.Input;
using Ellemex.MediaLibrary;
using Elnolin.Sdk;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The hub's commands over a view's selection (its ISelectionProvider). Those the SDK holds
    /// (SdkBrowsingCommands) are handed on to it; printing goes to the main view's print command;
    /// rotating and flipping queue the selection on the rotate and flip progress.
    /// </summary>
    public static partial class BrowsingCommands
    {
        public static ICommand OpenFileDialogCommand(object viewModel)
        {
            return SdkBrowsingCommands.OpenFileDialogCommand(viewModel);
        }

        public static void DeleteItems(ISelectionProvider viewModel, Action prepare, bool toRecycle)
        {
            SdkBrowsingCommands.DeleteItems(viewModel, prepare, toRecycle);
        }

        public static ICommand CreateDeleteItemCommand(ISelectionProvider viewModel, bool toRecycle)
        {
            return SdkBrowsingCommands.CreateDeleteItemCommand(viewModel, toRecycle);
        }

        public static bool AnyItemsFitForDelete(ISelectionProvider viewModel)
        {
            return SdkBrowsingCommands.AnyItemsFitForDelete(viewModel);
        }

        public static ICommand CreateRemoveFromLibraryCommand(ISelectionProvider viewModel)
        {
            return SdkBrowsingCommands.CreateRemoveFromLibraryCommand(viewModel);
        }

        public static ICommand CreateOpenInWindowsExplorerCommand(ISelectionProvider viewModel)
        {
            return SdkBrowsingCommands.CreateOpenInWindowsExplorerCommand(viewModel);
        }

        public static ICommand CreateOpenInRecodeCommand(ISelectionProvider viewModel)
        {
            return SdkBrowsingCommands.CreateOpenInRecodeCommand(viewModel);
        }

        /// <summary>
        /// Opens the selected videos in the installed Ellemex Video (the SDK's launcher).
        /// </summary>
        public static ICommand CreateOpenInVisionCommand(ISelectionProvider viewModel)
        {
            return SdkBrowsingCommands.CreateOpenInVisionCommandSimple(viewModel);
        }

        public static ICommand CreateOpenInDuplicateManagerCommand(ISelectionProvider viewModel)
        {
            return SdkBrowsingCommands.CreateOpenInDuplicateManager(viewModel);
        }

        /// <summary>
        /// Whether every selected item plays as a video (OneDrive placeholders count where this
        /// computer supports them).
        /// </summary>
        public static bool AllItemsFitForVideoPlayback(ISelectionProvider viewModel)
        {
            return SdkBrowsingCommands.AllItemsFitForVideoPlayback(viewModel, RegistryHelper.IsOneDriveSupported);
        }

        /// <summary>
        /// Whether any selected item can be shown in a quick slideshow (OneDrive placeholders count
        /// where this computer supports them).
        /// </summary>
        public static bool AnyItemsFitForQuickSlideshow(ISelectionProvider viewModel)
        {
            return SdkBrowsingCommands.AnyItemsFitForQuickSlideshow(viewModel, RegistryHelper.IsOneDriveSupported);
        }

        /// <summary>
        /// Shows the selected items as a quick slideshow on a full screen over the main window.
        /// </summary>
        public static ICommand CreateQuickSlideshowCommand(ISelectionProvider viewModel)
        {
            return new Ellemex.Library.GenericCommand
            {
                CanExecuteCallback = parameter => AnyItemsFitForQuickSlideshow(viewModel),
                ExecuteCallback = parameter =>
                {
                    var items = viewModel.GetSelectedItems().OfType<IUIMediaItem>().ToList();
                    CompositionHelper.Default.Container.GetExportedValue<QuickSlideshowViewModel>().PlayFullScreen(
                        System.Windows.Data.CollectionViewSource.GetDefaultView(items), System.Windows.Application.Current.MainWindow);
                }
            };
        }

        /// <summary>
        /// Plays the selected videos in the hub's video player.
        /// </summary>
        public static ICommand CreatePlayVideoCommand(ISelectionProvider viewModel)
        {
            return new Ellemex.Library.GenericCommand
            {
                CanExecuteCallback = parameter => AllItemsFitForVideoPlayback(viewModel),
                ExecuteCallback = parameter => PlayVideos(viewModel.GetSelectedItems().OfType<IUIMediaItem>().ToList())
            };
        }

        /// <summary>
        /// Plays the selection, or all items when nothing is selected: with any photo among them as a full screen
        /// quick slideshow, else in the video player. Offline items are left out.
        /// </summary>
        public static ICommand CreatePlayImageVideoCommand(ISelectionProvider viewModel)
        {
            Func<System.Collections.Generic.List<IUIMediaItem>> getItems = () =>
            {
                var items = viewModel.GetSelectedItems().OfType<IUIMediaItem>().ToList();
                if (!items.Any() && viewModel.Items != null)
                {
                    items = viewModel.Items.OfType<IUIMediaItem>().ToList();
                }

                return items.Where(item => !item.IsFileOffline).ToList();
            };

            return new Ellemex.Library.GenericCommand
            {
                CanExecuteCallback = parameter => getItems().Any(),
                ExecuteCallback = parameter =>
                {
                    var items = getItems();
                    if (items.Any(item => item.MediaKind == Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Image))
                    {
                        CompositionHelper.Default.Container.GetExportedValue<QuickSlideshowViewModel>().PlayFullScreen(
                            System.Windows.Data.CollectionViewSource.GetDefaultView(items), System.Windows.Application.Current.MainWindow);
                    }
                    else
                    {
                        PlayVideos(items);
                    }
                }
            };
        }

        private static void PlayVideos(System.Collections.Generic.IList<IUIMediaItem> items)
        {
            if (items.Any() && CompositionHelper.Default.Container.GetExportedValue<IMainViewModel>().TrySelectView("MainViewMode.VideoPlayback"))
            {
                CompositionHelper.Default.Container.GetExportedValue<VideoPlaybackViewModel>().Play(
                    System.Windows.Data.CollectionViewSource.GetDefaultView(items));
            }
        }

        /// <summary>
        /// Prints the selection through the main view (the photo book's print products).
        /// </summary>
        public static ICommand CreatePrintItemCommand(ISelectionProvider viewModel)
        {
            return CompositionHelper.Default.Container.GetExportedValue<IMainViewModel>().CreatePrintItemCommand;
        }

        /// <summary>
        /// Rotates the selected items (left or right) as a background task with progress.
        /// </summary>
        public static void Rotate(ISelectionProvider viewModel, bool rotateLeft)
        {
            var items = viewModel.GetSelectedItems().OfType<IUIMediaItem>().ToList();
            if (items.Any())
            {
                RotateProgressInfoViewModel.Instance.AddRotateTask(items, rotateLeft);
            }
        }

        /// <summary>
        /// Flips the selected items (horizontally or vertically) as a background task with progress.
        /// </summary>
        public static void Flip(ISelectionProvider viewModel, bool flipHorizontal)
        {
            var items = viewModel.GetSelectedItems().OfType<IUIMediaItem>().ToList();
            if (items.Any())
            {
                FlipProgressInfoViewModel.Instance.AddFlipTask(items, flipHorizontal);
            }
        }
    }
}
