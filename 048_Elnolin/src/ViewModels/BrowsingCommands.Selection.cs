using System.Diagnostics;
using System.Linq;
using System.Windows.Input;
using Ellemex.Library;
using Ellemex.MediaLibrary;
using Elnolin.Sdk;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Selection commands handed on to the shared media info panel and the mail helper (as the
    /// face plug-in's browsing view does it for its own items).
    /// </summary>
    public static partial class BrowsingCommands
    {
        /// <summary>
        /// Renames the file of the one selected online item through the media info panel.
        /// </summary>
        public static ICommand RenameItemCommand(ISelectionProvider viewModel)
        {
            return new GenericCommand
            {
                CanExecuteCallback = parameter =>
                {
                    var items = viewModel.SelectedItems.OfType<IUIMediaItem>().Take(2).ToList();
                    return items.Count == 1 && !items[0].IsFileOffline;
                },
                ExecuteCallback = parameter =>
                {
                    var mediaInfoViewModel = CompositionHelper.Default.Container.GetExportedValueOrDefault<IMediaInfoViewModel>();
                    if (mediaInfoViewModel == null)
                    {
                        Trace.TraceError("Can't get MediaInfoViewModel");
                        return;
                    }

                    var item = viewModel.SelectedItems.OfType<IUIMediaItem>().FirstOrDefault();
                    if (mediaInfoViewModel.RenameItemCommand.CanExecute(item))
                    {
                        mediaInfoViewModel.RenameItemCommand.Execute(item);
                    }
                }
            };
        }

        /// <summary>
        /// Opens the tag box of the media info panel for the selected items.
        /// </summary>
        public static ICommand AddTagCommand(ISelectionProvider viewModel)
        {
            return new GenericCommand
            {
                CanExecuteCallback = parameter => viewModel.SelectedItems.OfType<IUIMediaItem>().Any(),
                ExecuteCallback = parameter =>
                {
                    var mediaInfoViewModel = CompositionHelper.Default.Container.GetExportedValueOrDefault<IMediaInfoViewModel>();
                    if (mediaInfoViewModel != null)
                    {
                        mediaInfoViewModel.StartEditingTagName(viewModel.SelectedItems.OfType<IUIMediaItem>().ToList());
                    }
                }
            };
        }

        /// <summary>
        /// Opens the movie and TV show information tab of the right sidebar for the one selected
        /// online item, where its information is edited.
        /// </summary>
        public static ICommand EditMovieInformationCommand(ISelectionProvider viewModel)
        {
            return new GenericCommand
            {
                CanExecuteCallback = parameter =>
                {
                    var items = viewModel.SelectedItems.OfType<IUIMediaItem>().Take(2).ToList();
                    return items.Count == 1 && !items[0].IsFileOffline;
                },
                ExecuteCallback = parameter =>
                {
                    var rightSidebarViewModel = CompositionHelper.Default.Container.GetExportedValueOrDefault<IRightSidebarViewModel>();
                    if (rightSidebarViewModel != null)
                    {
                        rightSidebarViewModel.OpenSelectedTab(TabType.TVShows);
                    }
                }
            };
        }

        /// <summary>
        /// Mails the selected online items through the mail helper (the first item must be in the
        /// library, as for the face plug-in's items).
        /// </summary>
        public static ICommand CreateSendByMailCommand(ISelectionProvider viewModel)
        {
            return new GenericCommand
            {
                CanExecuteCallback = parameter =>
                {
                    var items = viewModel.SelectedItems.OfType<IUIMediaItem>().ToList();
                    return items.Count > 0 && items[0].IsInLibrary && items.Any(item => !item.IsFileOffline);
                },
                ExecuteCallback = parameter =>
                {
                    var helper = CompositionHelper.Default.Container.GetExportedValueOrDefault<IMailHelper>();
                    if (helper == null)
                    {
                        Trace.TraceError("Can't get mail helper interface");
                        return;
                    }

                    helper.SendMail(viewModel.SelectedItems.OfType<IUIMediaItem>().Where(item => !item.IsFileOffline).ToList());
                }
            };
        }
    }
}
