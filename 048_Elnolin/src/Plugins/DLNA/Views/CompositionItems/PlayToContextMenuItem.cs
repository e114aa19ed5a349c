/*
 * Builds the per-device entries of the play-to context menu and carries out a click on one of
 * them. A click gathers a ContextInfo. For streaming-player devices it shows a dialog and ends.
 * Otherwise it may stop current playback on a worker thread, then, on the UI thread, selects the
 * device and resolves a CommandAndContext to execute. Resolution applies fixed context rules
 * first, then video or quick-slideshow commands built from the selection, then a reflection search
 * over known command property names. CommandAndContext executes by pointing the context's play-to
 * view model at the device and queuing the command; DummyCommandAndContext does nothing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Ellemex.Framework.SmmBasics.Helper;
using Ellemex.Library;
using Ellemex.Library.Helper;
using System.Windows;
using Ellemex.Library.Extensions;
using Elnolin.Sdk;
using Elnolin.Sdk.Composition;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Resources;
using Elnolin.Sdk.ViewModels;
using Elnolin.ViewModels;
using Elnolin.Helper;
using System.Windows.Controls;
using System.Windows.Input;

namespace Elnolin.Plugins.DLNA.Views.CompositionItems
{
    internal sealed class PlayToContextSubmenuItem : MenuItem
    {
        private readonly MediaController.PlayTo.IPlayToDeviceItem device;

        #region: Debugging help
        private static int id;
        /// <summary>
        /// Per-instance number from a static counter, starting at 1, used only by ToString.
        /// </summary>
        private int myId = ++id;

        public override string ToString()
        {
            return DebugHelper.DebugString(myId) + " " + Header + " dc:" + DebugHelper.DebugString(DataContext);
        }
        #endregion

        internal PlayToContextSubmenuItem(MediaController.PlayTo.IPlayToDeviceItem device)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            this.device = device;

            Header = device.Name;
            Click += OnClick;

            // Set style to: <Style TargetType="{x:Type MenuItem}">
            Style style = Application.Current.TryFindResource(typeof(MenuItem)) as Style;
            // If no implicit MenuItem style is found, the cast yields null and Style is cleared.
            Style = style;

            // We are using a different icon when creating the inner menu
            // only for the local playing device...
            // This option can be used to create a more readable meny
            if (device.IsLocal)
            {
                IconSet iconSet = new IconSet
                              {
                                  Default = new Uri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/PlayTo/icon_play_to_24.png", UriKind.RelativeOrAbsolute),
                                  Disabled = new Uri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/PlayTo/icon_play_to_24_disabled.png", UriKind.RelativeOrAbsolute)
                              };

                PlayToContextMenuItem.SetIcons(this, iconSet);
            }
        }

        private void OnClick(object sender, RoutedEventArgs e)
        {

            Stopwatch sw = Stopwatch.StartNew();

            #region: change device

            // The data context is captured now so that the possibly delayed SwitchDeviceAndPlay
            // uses the value from click time.
            object dc = DataContext;

            // gather context info
            ContextInfo contextInfo = new ContextInfo(DataContext, device);

            // Both decisions are read once, before any device or playback state changes.
            bool shallStop = contextInfo.ShallStop;
            bool isSomethingPlaying = contextInfo.IsSomethingPlaying;

            // Streaming-player devices only get a modal dialog; no device switch and no playback
            // command follow.
            if (device.IsNSP)
            {
                EllemexStreamingPlayerDialog dialog = new EllemexStreamingPlayerDialog
                                                   {
                                                       Title = Strings.IDS_APP_TITLE,
                                                       Owner = Application.Current.FindActiveWindow(),
                                                       IsHideNeverShowMeAgain = true
                                                   };

                dialog.ShowDialog();

                sw.Stop();

                return;
            }

            // StopAndWait blocks, so it runs on a pool worker, and the device switch is marshalled
            // back to the UI thread only after the stop has returned. Without a needed stop, the
            // switch runs directly on the UI thread.
            if (shallStop && isSomethingPlaying)
            {
                SimpleTaskThreadPool.QueueUserWorkItem("DLNAPlayToContextMenu.StopPlaying", () =>
                    {
                        // #1 Stop from this thread
                        contextInfo.ActivePlaybackController.StopAndWait();

                        // Continue after Stop
                        PlaybackController.InvokeInUIThread(() => SwitchDeviceAndPlay(dc, contextInfo));
                    });
            }
            else
            {
                SwitchDeviceAndPlay(dc, contextInfo);
            }

            #endregion

            sw.Stop();
        }

        private void SwitchDeviceAndPlay(object dataContext, ContextInfo info)
        {
            // first:
            if (info.IsCalledFromImageEditViewModel)
            {
                DualImagesPlaybackController dualImagesPC = info.CurrentViewModel.PlayToViewModel.DualPlaybackController as DualImagesPlaybackController;
                if (dualImagesPC != null)
                {
                    dualImagesPC.IsPreventActivateController = true;
                }
            }

            // then:
            if (!PlayToModel.Instance.SelectedItem.Equals(device))
            {
                PlayToModel.Instance.SelectedItem = device;
            }

            if (dataContext != null)
            {
                CommandAndContext cmdAndCtx = CreatePlayToCommand(dataContext, info);
                if (cmdAndCtx != null)
                {
                    // The data context doubles as the command parameter.
                    cmdAndCtx.Execute(dataContext, device);
                }
            }
            else
            {
                Trace.Fail("PlayToContextSubmenuItem.OnClick: Error: no datacontext.");
            }
        }

        #region: Create play command

        /// <summary>
        /// Rules are checked in order. Same device from the restore button gives a no-op. Same
        /// device in a pure playing view gives a no-op. A device change without a stop gives a
        /// context with no command, so Execute only retargets that view model. Otherwise a play
        /// command is searched for.
        /// </summary>
        public static CommandAndContext CreatePlayToCommand(object viewModel, ContextInfo info)
        {
            ISelectionProvider providerViewModel = viewModel as ISelectionProvider;
            MainViewModelBase playingViewModelBase = viewModel as MainViewModelBase;

            CommandAndContext cmdAndCtx = null;

            if ((!info.IsChangeOfDeviceWanted && info.IsCalledFromRestoreViewButton))
            {
                // Same device and wanted to restore
                cmdAndCtx = new DummyCommandAndContext();
            }
            else if ((!info.IsChangeOfDeviceWanted && info.IsPurePlayingView))
            {
                // Same device and allready playing. Leave it as it is
                cmdAndCtx = new DummyCommandAndContext();
            }
            else if ((!info.ShallStop && info.IsChangeOfDeviceWanted))
            {
                // Other device and wanted to restore or pure playing view
                if (playingViewModelBase != null)
                {
                    // Command stays null, so Execute sets the device on this view model's
                    // PlayToViewModel but queues nothing.
                    CommandAndContext commandAndContext = new CommandAndContext();
                    // ReSharper disable once PossibleNullReferenceException
                    commandAndContext.Context = playingViewModelBase;
                    cmdAndCtx = commandAndContext;
                }
                else
                {
                    cmdAndCtx = new DummyCommandAndContext();
                }
            }
            else
            {
                // either new device, or something currently playing

                // slideshow can not be handled by the normal way. viewpager disables play command, so we hardcode the slideshow play command

                if (providerViewModel != null && !providerViewModel.GetType().IsSubclassOf(typeof(ImageEditViewModelBase)))
                {
                    // Video is tried first, so a selection fit for video plays as video even if a
                    // quick slideshow would also fit.
                    if (BrowsingCommands.AllItemsFitForVideoPlayback(providerViewModel))
                    {
                        cmdAndCtx =
                            new CommandAndContext
                                {
                                    Command = BrowsingCommands.CreatePlayVideoCommand(providerViewModel), 
                                    Context =
                                        CompositionHelper.Default.Container.GetExportedValue<VideoPlaybackViewModel>(),
                                    CommandName = "BrowsingCommands.CreatePlayVideoCommand"
                                };
                    }
                    else if (BrowsingCommands.AnyItemsFitForQuickSlideshow(providerViewModel))
                    {
                        cmdAndCtx =
                            new CommandAndContext
                                {
                                    Command = BrowsingCommands.CreateQuickSlideshowCommand(providerViewModel), 
                                    Context =
                                        CompositionHelper.Default.Container.GetExportedValue<QuickSlideshowViewModel>(),
                                    CommandName = "BrowsingCommands.CreateQuickSlideshowCommand"
                                };
                    }
                }

                // The reflection search runs when the view model is no selection provider, is an
                // image-edit view model, or offered neither video nor slideshow.
                if (cmdAndCtx == null)
                {
                    cmdAndCtx = GetPlayCommand(viewModel);
                }

                if (cmdAndCtx != null)
                {
                    // A found command gets its context from the resolved playing view model, else
                    // the view model itself, else the container's ImageVideoBrowsingViewModel.
                    if (cmdAndCtx.Context == null)
                    {
                        cmdAndCtx.Context = viewModel as MainViewModelBase;
                    }

                    if (cmdAndCtx.Context == null)
                    {
                        cmdAndCtx.Context =
                            CompositionHelper.Default.Container.GetExportedValue<ImageVideoBrowsingViewModel>();
                    }
                }
            }

            return cmdAndCtx;
        }

        /// <summary>
        /// Tries the view model's own commands first, then those of its ItemContext property. The
        /// second lookup finds no command when that property does not exist.
        /// </summary>
        private static CommandAndContext GetPlayCommand(object viewModel)
        {
            // Names are tried in order; the first property holding a non-null ICommand wins.
            CommandAndContext cmdAndCtx = GetPlayCommandAndContext(viewModel, new[] { "PlayToCommand", "PlayCommand", "StartPlayCommand", "PlaySlideshowCommand" });

            if (cmdAndCtx == null)
            {
                // GetProperty without binding flags sees only public properties.
                PropertyInfo itemContextProperty = viewModel.GetType().GetProperty("ItemContext");
                cmdAndCtx =
                    GetPlayCommandAndContext(
                                             itemContextProperty != null ? itemContextProperty.GetValue(viewModel, null) : null,
                                             new[]
                                             {
                                                 "PlayToCommand", 
                                                 "PlayPlaylistCommand", 
                                                 "PlaySlideshowCommand"
                                             });
            }

            return cmdAndCtx;
        }


        /// <summary>
        /// For each name, reads the public property and casts it to ICommand. The playing view
        /// model type comes from a PlayingViewModelAttribute on the property, or else from
        /// GenericCommand.PlayingViewModelType, and is resolved through the container. Returns null
        /// for a null view model or when no name yields a command.
        /// </summary>
        private static CommandAndContext GetPlayCommandAndContext(object viewModel, IEnumerable<string> commandNames)
        {
            if (viewModel == null)
            {
                return null;
            }

            ICommand retVal = null;
            MainViewModelBase playingViewModel = null;

            Type viewModelType = viewModel.GetType();
            string commandName = string.Empty;

            foreach (string curCmdName in commandNames)
            {
                PropertyInfo propertyInfo = viewModelType.GetProperty(curCmdName);

                if (propertyInfo != null)
                {
                    // A property whose value is not an ICommand is treated like a missing one, and
                    // the search moves on to the next name.
                    retVal = propertyInfo.GetValue(viewModel, null) as ICommand;

                    if (retVal != null)
                    {
                        PlayingViewModelAttribute playingViewModelAttribute =
                            propertyInfo.GetCustomAttributes(typeof (PlayingViewModelAttribute), false).FirstOrDefault() as
                            PlayingViewModelAttribute;

                        Type playingViewModelType = null;

                        if (playingViewModelAttribute != null)
                        {
                            playingViewModelType = playingViewModelAttribute.ViewModelType;
                        }
                        else
                        {
                            GenericCommand genericCommand = retVal as GenericCommand;
                            if (genericCommand != null && genericCommand.PlayingViewModelType != null)
                            {
                                playingViewModelType = genericCommand.PlayingViewModelType;
                            }
                        }

                        if (playingViewModelType != null)
                        {
                            // Takes the first export of that type. If its value is not a
                            // MainViewModelBase, playingViewModel stays null and
                            // CreatePlayToCommand fills the context later.
                            Lazy<object, object> lazy =
                                CompositionHelper.Default.Container.GetExports(playingViewModelType, null, null)
                                                 .FirstOrDefault();

                            if (lazy != null)
                            {
                                playingViewModel = lazy.Value as MainViewModelBase;
                            }
                        }
                    }
                }

                if (retVal != null)
                {
                    // The matched name is kept only for ToString.
                    commandName = curCmdName;
                    break;
                }
            }

            CommandAndContext retANdCtx = null;
            if (retVal != null)
            {
                retANdCtx = new CommandAndContext {Command = retVal, Context = playingViewModel, CommandName = commandName, AttachedViewModel = viewModel };
            }

            return retANdCtx;
        }

        #endregion

    }

    internal sealed class PlayToContextMenuItemFactory : IContextMenuItemFactory
    {
        #region IContextMenuItemFactory Members

        public Control Create(object dataContext)
        {
            PlayToContextMenuItem pcmi = new PlayToContextMenuItem();

            // With a null data context none is set locally, so the item keeps WPF's inherited
            // DataContext.
            if (dataContext != null)
            {
                pcmi.DataContext = dataContext;
            }

            return pcmi;
        }

        public string AutomationId
        {
            get { return "PlayToContextMenu"; }
        }
        #endregion
    }

    internal class CommandAndContext
    {
        /// <summary>
        /// Does nothing without a Context. Otherwise it selects the device on the context's play-to
        /// view model, and any command is wrapped with the device and parameter and queued on the
        /// dual playback controller instead of running at once.
        /// </summary>
        public virtual void Execute(object parameter, MediaController.PlayTo.IPlayToDeviceItem device)
        {
            if(Context != null)
            {
                Context.PlayToViewModel.SelectedItem = device;

                if (Command != null)
                {
                    Context.PlayToViewModel.DualPlaybackController.EnqueueCommand(new Elnolin.Helper.PlayTo.WaitForDeviceAndInvokeCommand(device, () => Command.Execute(parameter), null));
                }
            }  
        }

        public ICommand Command { get; set; }

        #region: Debugging help

        public override string ToString()
        {
            return
                "Name:" + DebugHelper.DebugString(CommandName) +
                "  Playing:" + DebugHelper.DebugString(Context) +
                "  Attached:" + DebugHelper.DebugString(AttachedViewModel);
        }

        #endregion

        public MainViewModelBase Context { get; set; }

        public string CommandName { get; set; }

        public object AttachedViewModel { get; set; }
    }

    /// <summary>
    /// Returned where the current playback should be left as it is; Execute ignores both arguments.
    /// </summary>
    internal class DummyCommandAndContext : CommandAndContext
    {
        public override void Execute(object parameter, MediaController.PlayTo.IPlayToDeviceItem device)
        {
            // donothing
        }
    }

}
