/*
 * Supplies the item-level commands of the faces browsing view, for the face stack view, the face
 * detail view and the group detail view. Most command properties build a fresh GenericCommand on
 * every read, with rules that depend on the active view, on the collection behind it and on the
 * current selection. Several commands hand off to MainView commands or to services exported by the
 * composition container, and offline files are filtered out before items reach the slideshow,
 * mail, image editor or file explorer. Library removal runs in batches of 200 keys, queued one
 * after another through the library adapter.
 */
using Ellemex.Framework.Aspects;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.Library.Helpers;
using Ellemex.Library.RecycleBinAdapter;
using Ellemex.Library.Services;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.MediaLibrary;
using Ellemex.PlayetteSdk.Themes;
using Ellemex.PlayetteSdk.ViewModels.Backstage;
using Elnolin.Plugins.FaceRecognition.Config;
using Elnolin.Plugins.FaceRecognition.Dialogs;
using Elnolin.Plugins.FaceRecognition.Helpers;
using Elnolin.Plugins.FaceRecognition.Models;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.Features.Face;
using Elnolin.Sdk.Features.LastView;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Helpers;
using Elnolin.Sdk.Resources;
using Elnolin.Sdk.Shell;
using Elnolin.Sdk.Slideshow;
using Elnolin.Sdk.Styles;
using Elnolin.Sdk.ViewModels;
using Elnolin.Sdk.Views;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    public partial class FacesBrowsingViewModel : FacesBrowsingViewModelBase, IQuickSlideshowPlayer, ISendMailer, IEditImageItemsProvider, ILastViewSupport
    {
        /// <summary>
        /// Enabled only while automatic detection is disabled. Executing clears that flag, which
        /// turns this command's own CanExecute false afterwards, and then records an analytics
        /// event.
        /// </summary>
        public ICommand EnableFaceDetectionCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = (e) => FaceRecognitionController.Instance.IsDisableAutoDetection,
                    ExecuteCallback = (e) =>
                    {
                        FaceRecognitionController.Instance.IsDisableAutoDetection = false;

                        GAnalyticsHelper.TrackEvent("Face View", "General", "Manage Photo", "Switch on Face Detection");
                    }
                };
            }
        }

        public ICommand ShowInstructionCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = (e) => { return true; },
                    ExecuteCallback = (e) =>
                    {
                        var window = new DemoDialog();
                        // Giving the modal dialog the active window as owner keeps it tied to, and
                        // on top of, the window that opened it rather than floating free.
                        window.Owner = System.Windows.Application.Current.FindActiveWindow();
                        window.ShowDialog();
                    }
                };
            }
        }

        public ICommand CreateSlideshowCommand
        {
            get
            {
                // Reuses the main view's command, so slideshow creation behaves the same here as
                // in the rest of the application.
                return MainView.CreateSlideshowCommand;
            }
        }

        public IEnumerable SendToTargets
        {
            get
            {
                // The factory is looked up by the contract name "CreateSendToTargets" and receives
                // this view model as the selection provider. When no such export exists, the
                // property returns null instead of an empty sequence.
                var createSendToTargets = CompositionHelper.Default.Container.GetExportedValueOrDefault<Func<ISelectionProvider, bool, IEnumerable>>("CreateSendToTargets");
                if (createSendToTargets != null)
                {
                    return createSendToTargets(this, true);
                }

                return null;
            }
        }

        public ICommand QuickSlideshowCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = (parameter) =>
                    {
                        // An empty backing collection for the active view disables the slideshow,
                        // whatever is selected.
                        if (IsFaceStackView && StackCollection.IsNullOrEmpty())
                        {
                            return false;
                        }

                        if ((IsFaceDetailView || IsGroupDetailView) && DetailCollection.IsNullOrEmpty())
                        {
                            return false;
                        }

                        // With nothing selected the command is enabled and plays the whole view.
                        // With a selection, at least one selected file must be online.
                        return SelectedFaceItems.IsNullOrEmpty() || SelectedFaceItems.Any(item => !item.IsFileOffline);
                    },
                    ExecuteCallback = (parameter) =>
                    {
                        // If none of the branches below matches, items stays null and nothing is
                        // played.
                        IEnumerable<FaceItemViewModel> items = null;
                        // A group passed as parameter in group detail view plays only the OutFace
                        // items of the detail view, ignoring the selection.
                        if (parameter is FacesGroupViewModel && IsGroupDetailView && !DetailCollection.IsNullOrEmpty())
                        {
                            items = DetailCollectionView.OfType<FaceItemViewModel>().Where(item => item.FaceKind == FaceState.OutFace);
                        }
                        else if (IsFaceStackView && !StackCollection.IsNullOrEmpty())
                        {
                            // Zero or one selected item plays the whole stack, starting at the
                            // selected item when there is one.
                            if (SelectedFaceItems.IsNullOrEmpty() || SelectedFaceItems.Count() <= 1)
                            {
                                var faceItems = StackCollectionView.OfType<FaceItemViewModel>();
                                var filterOut = faceItems.Where(item => item.FaceKind == FaceState.OutFace);
                                // When the stack holds OutFace items, the slideshow gets those
                                // plus unconfirmed faces whose unnamed state is Confirmed. For
                                // example, 3 OutFace, 2 such unconfirmed and 1 other item yield 5.
                                // With no OutFace item at all, the whole stack is used.
                                if (filterOut.Any())
                                {
                                    filterOut = filterOut.Concat(faceItems.Where(item => item.FaceKind == FaceState.UnConfirmed && item.UnnamedFaceState == UnnamedFaceState.Confirmed));
                                }
                                else
                                {
                                    filterOut = faceItems;
                                }

                                var startMediaItem = SelectedFaceItems.FirstOrDefault() as FaceItemViewModel;
                                if (startMediaItem == null)
                                {
                                    items = filterOut;
                                }
                                else
                                {
                                    // The selected item is placed first and removed from the rest.
                                    // It is still played first even if the filter above left it
                                    // out.
                                    items = new List<FaceItemViewModel> { startMediaItem }.Concat(filterOut.Where(item => !item.Equals(startMediaItem)));
                                }
                            }
                            else 
                            {
                                // With several items selected, only the stack's selected items
                                // play, sorted by person name and then by file name.
                                items = FaceStackSelectedItems.OrderBy(item => item.PersonName).ThenBy(item => item.FileName);
                            }
                        }
                        else if ((IsFaceDetailView || IsGroupDetailView) && !DetailCollection.IsNullOrEmpty())
                        {
                            if (SelectedFaceItems.IsNullOrEmpty() || SelectedFaceItems.Count() <= 1)
                            {
                                var startMediaItem = SelectedFaceItems.FirstOrDefault() as FaceItemViewModel;
                                if (startMediaItem != null)
                                {
                                    var collection = DetailCollectionView.OfType<FaceItemViewModel>();
                                    // Rotates the view so playback starts at the selected item:
                                    // A,B,C,D with C selected becomes C,D,A,B. If the item is not
                                    // in the view, SkipWhile yields nothing and TakeWhile yields
                                    // everything, so the whole view plays in its usual order.
                                    items = collection.SkipWhile(item => !item.Equals(startMediaItem)).Concat(collection.TakeWhile(item => !item.Equals(startMediaItem)));
                                }
                                else
                                {
                                    items = DetailCollectionView.OfType<FaceItemViewModel>();
                                }
                            }
                            else
                            {
                                // With several items selected in a detail view, only those items
                                // play, in selection order.
                                items = SelectedFaceItems.OfType<FaceItemViewModel>();
                            }
                        }

                        if (!items.IsNullOrEmpty())
                        {
                            // Items that FaceItemComparer treats as equal are dropped, because the
                            // stack branch can produce the same face from more than one source.
                            var list = items.Distinct(new FaceItemComparer()).ToList();
                            if (list.Count <= 0) return;
                            // Offline files are removed only at this point. The view can therefore
                            // be empty even though the list was not, and the player's CanExecute
                            // then decides whether anything starts.
                            var view = System.Windows.Data.CollectionViewSource.GetDefaultView(list.Where(item => !item.IsFileOffline));
                            // The player comes from the container export rather than from this
                            // instance, even though this class also implements
                            // IQuickSlideshowPlayer.
                            var quickSlideshowPlayer = Elnolin.Sdk.CompositionHelper.Default.Container.GetExportedValue<Elnolin.Sdk.ViewModels.IQuickSlideshowPlayer>();
                            if (quickSlideshowPlayer == null)
                            {
                                Trace.TraceError("Can't get quick slideshow interface");
                                return;
                            }

                            var command = quickSlideshowPlayer.QuickSlideshowCommand;
                            if (command != null)
                            {
                                // The filtered view is run only if the player's own command
                                // accepts it.
                                if (command.CanExecute(view))
                                {
                                    command.Execute(view);
                                }
                            }
                        }

                        _ = PlayToModel.Instance.SelectedItem.IsLocal;
                    }
                };
            }
        }

        public ICommand PublishCommand
        {
            get
            {
                return MainView.PublishCommand;
            }
        }

        public ICommand UploadCommand
        {
            get
            {
                return (MainView.UploadCommand);
            }
        }

        public ICommand ViewImageCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = (parameter) => CanSwitchToImageEditView(parameter as FacesGroupViewModel),
                    ExecuteCallback = (parameter) =>
                    {
                        var editCommand = MainView.EditImageCommand;
                        if (editCommand.CanExecute(null))
                        {
                            // A null argument opens the image without the modification dialog mode
                            // that EditImageCommand passes.
                            editCommand.Execute(null);
                        }
                    }
                };
            }
        }

        public ICommand EditImageCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = (parameter) => CanSwitchToImageEditView(parameter as FacesGroupViewModel),
                    ExecuteCallback = (parameter) =>
                    {
                        var editCommand = MainView.EditImageCommand;
                        if (editCommand.CanExecute(null))
                        {
                            editCommand.Execute(ImageEditMode.ShowModificationDialog);
                        }
                    }
                };
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = (p) => { return IsFaceStackView ? RemovePersonCommand.CanExecute(null) : ((IsFaceDetailView || IsGroupDetailView) && DeleteItemCommand.CanExecute(null)); },
                    ExecuteCallback = (p) =>
                    {
                        if (IsFaceStackView)
                        {
                            RemovePersonCommand.Execute(null);
                        }
                        else if (IsFaceDetailView || IsGroupDetailView)
                        {
                            DeleteItemCommand.Execute(null);
                        }
                    }
                };
            }
        }

        /// <summary>
        /// A group argument in group detail view with a non-empty detail collection is enough on
        /// its own, without any selection. Stack and detail views need both a selection and a
        /// non-empty collection. Any other view with nothing selected returns true from the last
        /// line.
        /// </summary>
        private bool CanSwitchToImageEditView(FacesGroupViewModel groupViewModel)
        {
            if (groupViewModel != null && IsGroupDetailView && !DetailCollection.IsNullOrEmpty())
            {
                return true;
            }

            if (IsFaceStackView)
            {
                if (SelectedFaceItems.IsNullOrEmpty() || StackCollection.IsNullOrEmpty())
                {
                    return false;
                }
            }

            if ((IsFaceDetailView || IsGroupDetailView) && (SelectedFaceItems.IsNullOrEmpty() || DetailCollection.IsNullOrEmpty()))
            {
                return false;
            }

            return SelectedFaceItems.IsNullOrEmpty() || SelectedFaceItems.Any(item => !item.IsFileOffline);
        }

        public ICommand CalmeVanCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = (e) =>
                    {
                        // The first selected item decides library membership for the whole
                        // selection. At least one selected file must also be online before the
                        // installation check is made.
                        if (!SelectedFaceItems.IsNullOrEmpty())
                        {
                            var firstItem = SelectedFaceItems.First();
                            if (firstItem.IsInLibrary && SelectedFaceItems.Any(item => !item.IsFileOffline))
                            {
                                return SolutionExplorerHelper.IsCalmeVanInstalled();
                            }
                        }

                        return false;
                    },
                    ExecuteCallback = (e) =>
                    {
                        List<FaceItemViewModel> selectedItems = null;
                        // The stack view takes its items from the stack's own selection list,
                        // while detail views use the general selection. The two can differ.
                        if (IsFaceStackView)
                        {
                            selectedItems = new List<FaceItemViewModel>(FaceStackSelectedItems);
                        }
                        else if (IsFaceDetailView || IsGroupDetailView)
                        {
                            selectedItems = SelectedFaceItems.OfType<FaceItemViewModel>().ToList();
                        }

                        var selectedItemsNoOffline = selectedItems.Where(item => !item.IsFileOffline);
                        List<string> itemPaths = new List<string>();
                        // Only online files are passed on, as local file system paths.
                        foreach (var item in selectedItemsNoOffline)
                        {
                            itemPaths.Add(item.Uri.LocalPath);
                        }

                        // With no online paths the click is neither logged nor acted on.
                        if (itemPaths.Any())
                        {
                            var pageBeforeClick = LiveGuideHelper.GetContextScreen();
                            LiveGuideHelper.Instance.Select(2, 8, 29, 0, (int)pageBeforeClick, 0, string.Empty, string.Empty);
                            GAnalyticsHelper.TrackLevelThreeEvent("Happend Screen", "Edit Photo", "Open with Ellemex PhotoSnap");
                            // Trailing backslashes are trimmed from each path before launch. A
                            // false launch result shows the reinstall message, and the user gets
                            // no other error.
                            var launchResult = SolutionExplorerHelper.LaunchCalmeVan(itemPaths.Select(item => item.TrimEnd('\\')).ToList().ToArray());
                            if (!launchResult)
                            {
                                UXMessageBox.Show(Strings.IDS_REINSTALL_CALMEVAN);
                            }
                        }
                    }
                };
            }
        }

        public ICommand SendToEllemexAICommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = (e) =>
                    {
                        // Requires a selected media item, a non-empty collection for the active
                        // view and at least one selected online photo. Other media kinds never
                        // enable it.
                        if (SelectedFaceItems.OfType<IUIMediaItem>().IsNullOrEmpty())
                        {
                            return false;
                        }

                        if (IsFaceStackView && StackCollection.IsNullOrEmpty())
                        {
                            return false;
                        }

                        if ((IsFaceDetailView || IsGroupDetailView) && DetailCollection.IsNullOrEmpty())
                        {
                            return false;
                        }

                        return SelectedFaceItems.Count(item => !item.IsFileOffline && MediaKind.Photo == item.MediaKind) > 0;
                    },
                    ExecuteCallback = (parameter) =>
                    {
                        // Forwards the parameter to the main view's command without checking that
                        // command's own CanExecute.
                        MainView.SendToEllemexAICommand.Execute(parameter);
                    }
                };
            }
        }

        public ICommand SendByMailCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = (e) =>
                    {
                        // Uses the same first-item library rule as CalmeVanCommand, but without
                        // any installation check.
                        if (SelectedFaceItems.IsNullOrEmpty())
                        {
                            return false;
                        }
                        var firstItem = SelectedFaceItems.First();
                        return firstItem.IsInLibrary && SelectedFaceItems.Any(item => !item.IsFileOffline);
                    },
                    ExecuteCallback = (e) =>
                    {
                        List<FaceItemViewModel> selectedItems = null;
                        if (IsFaceStackView)
                        {
                            selectedItems = new List<FaceItemViewModel>(FaceStackSelectedItems);
                        }
                        else if (IsFaceDetailView || IsGroupDetailView)
                        {
                            selectedItems = SelectedFaceItems.OfType<FaceItemViewModel>().ToList();
                        }

                        // The mail helper is resolved on each execution. If it cannot be obtained,
                        // an error is traced and nothing is sent.
                        var helper = Elnolin.Sdk.CompositionHelper.Default.Container.GetExportedValue<IMailHelper>();
                        if (helper == null)
                        {
                            Trace.TraceError("Can't get mail helper interface");
                            return;
                        }
                        // Offline files are excluded, and the remaining items are cast to
                        // IUIMediaItem for the mail helper.
                        var called = selectedItems.Where(item => !item.IsFileOffline);
                        helper.SendMail(called.Cast<IUIMediaItem>());
                    }
                };
            }
        }

        public ICommand ToggleMarkedCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = (e) => { return !SelectedFaceItems.IsNullOrEmpty(); },
                    ExecuteCallback = (e) =>
                    {
                        // Marks only the unmarked items when any exist, otherwise unmarks them
                        // all. With 3 items and 1 unmarked, the first run marks that one, and the
                        // next run unmarks all 3.
                        var items = ToggleMarkedItems;
                        if (items.IsNullOrEmpty()) return;
                        var unmarkedItems = items.Where(s => !s.IsMarked).ToList();
                        if (unmarkedItems.Any())
                        {
                            BeginSetMarked(unmarkedItems.OfType<IUIMediaItem>(), true);
                        }
                        else
                        {
                            var markedItems = items.ToList();
                            BeginSetMarked(markedItems.OfType<IUIMediaItem>(), false);
                        }
                    }
                };
            }
        }

        public ICommand ShowItemInfoCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = (e) => { return IsItemInfoEnabled; },
                    ExecuteCallback = (e) => { IsItemInfoVisible = !IsItemInfoVisible; }
                };
            }
        }

        public ICommand OpenInWindowsExplorerCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = (e) =>
                    {
                        if (SelectedFaceItems.IsNullOrEmpty())
                        {
                            return false;
                        }

                        // Besides answering CanExecute, this updates the main view's visibility
                        // flag: the option shows only while the selection count is at most
                        // ShowWindowsExplorerCount.
                        MainView.IsOpenInWindowsExplorerVisible = SelectedFaceItems.Count() <= MainView.ShowWindowsExplorerCount;
                        return SelectedFaceItems.Any(item => !item.IsFileOffline);
                    },
                    ExecuteCallback = (e) =>
                    {
                        // Pairs each online item with the folder that contains its file.
                        var all = SelectedFaceItems.Where(item => !item.IsFileOffline && item != null && item.Uri != null)
                            .Select(item => new { ITEM = item, PATH = new FileInfo(item.Uri.LocalPath).DirectoryName });

                        IList<string> paths = new List<string>();
                        foreach (var al in all)
                        {
                            // One explorer window is opened per distinct folder, on the first item
                            // found there, and the loop stops once OpenWindowsExplorerCount
                            // folders are reached. With a limit of 2 and items in X, X, Y, Z, it
                            // opens X for the first item, then Y, and stops.
                            if (!paths.Contains(al.PATH))
                            {
                                paths.Add(al.PATH);
                                IMediaItemExtensions.OpenInWindowsExplorer(al.ITEM);
                            }

                            if (paths.Count >= MainView.OpenWindowsExplorerCount)
                            {
                                break;
                            }
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Each call queues one batch of at most 200 keys on the library adapter, and the batch
        /// then queues the remainder. For 450 keys that means batches of 200, 200 and 50, then a
        /// call with no keys that returns at the empty check.
        /// </summary>
        private void RemoveItemsFromLibrary(IEnumerable<long> fileKeys)
        {
            if (fileKeys.IsNullOrEmpty())
            {
                return;
            }

            LibraryAdapter.BeginInvoke((mediaLibrary) =>
            {
                var handleFileKeys = fileKeys.Take(200).ToList();
                var otherFileKeys = fileKeys.Skip(200).ToList();

                // Keys already listed in AllRemovedFileKeys are skipped, and the library is saved
                // only when the batch still had something to remove.
                var itemsToRemove = handleFileKeys.Where(item => !AllRemovedFileKeys.Contains(item));
                if (!itemsToRemove.IsNullOrEmpty())
                {
                    foreach (var file in mediaLibrary.Entities.File.Where(item => itemsToRemove.Contains(item.PKFile)))
                    {
                        // Files are flagged as removed, not deleted from the library entities.
                        file.IsRemoved = true;
                    }

                    mediaLibrary.Save(true);
                }

                RemoveItemsFromLibrary(otherFileKeys);
            });
        }
        public ICommand RemoveFromLibraryCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = (e) =>
                    {
                        return !SelectedFaceItems.IsNullOrEmpty();
                    },
                    ExecuteCallback = (e) =>
                    {
                        // Only selected items that are LibraryItemViewModel contribute file keys.
                        // Other selected items are ignored.
                        var fileKeys = SelectedFaceItems.OfType<LibraryItemViewModel>().Select(item => item.FileKey).ToList();
                        RemoveItemsFromLibrary(fileKeys);
                    }
                };
            }
        }

        public ICommand DeleteItemCommand
        {
            get
            {
                return new GenericCommand()
                {
                    CanExecuteCallback = (e) =>
                    {
                        // Disabled while the recycle bin is busy.
                        if (Ellemex.Library.RecycleBin.IsRecycling)
                        {
                            return false;
                        }

                        var selectedItems = SelectedFaceItems;

                        if (selectedItems.IsNullOrEmpty())
                        {
                            return false;
                        }

                        // Unlike the other commands, a single offline file anywhere in the
                        // selection disables deletion.
                        return !selectedItems.Any(item => item.IsFileOffline);
                    },
                    ExecuteCallback = (e) =>
                    {
                        var selectedItems = SelectedFaceItems;

                        // The selection is read again at execution time and may have become empty
                        // since CanExecute ran.
                        if (selectedItems.IsNullOrEmpty())
                        {
                            return;
                        }
                        DeleteHelperBase.Instance.DeleteItems(selectedItems, true);
                    }
                };
            }
        }
    }
}
