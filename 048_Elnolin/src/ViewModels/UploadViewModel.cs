/*
 * Drives the upload view. TryUpload refuses to run while another upload is active, works out the
 * content view mode, loads the items and then runs a publish operation on itself. That operation
 * can then call CreateDataModel, which turns the loaded items into a publish data model, treating
 * them as slideshows, videos or music according to the view mode. A closing guard asks for
 * confirmation while an upload is still active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Elnolin.DataModel;
using Elnolin.Helper;
using Elnolin.Resources;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Animations;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Utils;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Exported both as its own type and under the upload view-mode key.
    /// </summary>
    [Export]
    [ExportViewModel("MainViewMode.Upload")]
    internal class UploadViewModel : PublishViewModel
    {
        /// <summary>
        /// The status view model is resolved lazily, on first use.
        /// </summary>
        private readonly Lazy<PublishStatusViewModel> lazyPublishStatusViewModel = CompositionHelper.Default.Container.GetExport<PublishStatusViewModel>();

        /// <summary>
        /// Returns false when an upload is already running, no view mode can be found, or SetItems
        /// rejects the items. Returns true after the publish command has been executed.
        /// </summary>
        internal bool TryUpload(IEnumerable newItems, string viewMode)
        {
            if (lazyPublishStatusViewModel.Value.IsUploading)
            {
                Trace.TraceError("Only one upload process is allowed concurrently.");
                return false;
            }

            // An explicit view mode wins; only a null one is inferred from the items.
            var publishContentViewMode = viewMode ?? GetViewModeFromContent(newItems);
            if (publishContentViewMode == null)
            {
                return false;
            }

            this.PublishContentViewMode = publishContentViewMode;

            // Old items are cleared before the new batch is set.
            if (ItemsSource != null)
            {
                ItemsSource.Clear();
            }

            if (SetItems(newItems))
            {
                var publishToContentUploadOperation = new PublishUploadOperation(this);
                if (publishToContentUploadOperation != null)
                {
                    // The publish command runs immediately with a null parameter, on an operation
                    // bound to this view model.
                    publishToContentUploadOperation.PublishCommand.Execute(null);
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Fills a data model resolved from the container. Each case picks items of its own type
        /// with OfType, so items of any other type are skipped.
        /// </summary>
        public override PublishDataModel CreateDataModel(bool processRotationVideo)
        {
            var publishDataModel = CompositionHelper.Default.Container.GetExportedValue<PublishDataModel>();
           
            switch (PublishContentViewMode)
            {
                // Image and mixed image-and-video content are both packaged as slideshows. They
                // use the current quick-slideshow settings, no theme, and the title also serves as
                // the description.
                case "PublishContentViewMode.Image":
                case "PublishContentViewMode.Image&Video":
                    {
                        foreach (var item in ItemsSource.OfType<PublishItemSlideshow>())
                        {
                            if (item != null)
                            {
                                var publishDataItemSlideshow = CompositionHelper.Default.Container.GetExportedValue<PublishDataItemSlideshow>();
                                publishDataItemSlideshow.Title = item.PublishTitle;
                                publishDataItemSlideshow.Description = item.PublishTitle;
                                publishDataItemSlideshow.Theme = null;
                                var items = item.Items.Cast<ISlideshowItem>().ToList();
                                publishDataItemSlideshow.AddRange(QuickSlideshowPlaybackController.CurrentSettings, items);
                                publishDataModel.AddSlideshow(publishDataItemSlideshow);
                            }
                        }
                    }
                    break;

                case "PublishContentViewMode.Slideshow":
                    {
                        foreach (var item in ItemsSource.OfType<PublishItemSlideshow>())
                        {
                            var publishDataItemSlideshow = CompositionHelper.Default.Container.GetExportedValue<PublishDataItemSlideshow>();
                            // Items backed by a PublishSlideshowViewModel get the same
                            // quick-slideshow treatment as images. The rest copy the full
                            // slideshow settings below.
                            if (item.SlideshowViewModel is PublishSlideshowViewModel)
                            {
                                if (item != null)
                                {
                                    publishDataItemSlideshow.Title = item.PublishTitle;
                                    publishDataItemSlideshow.Description = item.PublishTitle;
                                    publishDataItemSlideshow.Theme = null;
                                    var items = item.Items.Cast<ISlideshowItem>().ToList();
                                    publishDataItemSlideshow.AddRange(QuickSlideshowPlaybackController.CurrentSettings, items);

                                    publishDataModel.AddSlideshow(publishDataItemSlideshow);
                                }

                                continue;
                            }

                            publishDataItemSlideshow.Title = item.PublishTitle;
                            publishDataItemSlideshow.Description = item.PublishTitle;
                            publishDataItemSlideshow.SkipIntro = item.SlideshowViewModel.SkipIntro;
                            publishDataItemSlideshow.SkipOutro = item.SlideshowViewModel.SkipOutro;
                            publishDataItemSlideshow.OpeningTitle = item.SlideshowViewModel.OpeningTitle;
                            publishDataItemSlideshow.ClosingTitle = item.SlideshowViewModel.ClosingTitle;
                            publishDataItemSlideshow.SlideDuration = item.SlideshowViewModel.SlideDuration;
                            // Now use constant transition duration by default.
                            publishDataItemSlideshow.TransitionDuration = TimeSpan.FromSeconds(1);
                            publishDataItemSlideshow.VolumeMix = item.SlideshowViewModel.VolumeMix;
                            publishDataItemSlideshow.IsPanAndZoomEnabled = item.SlideshowViewModel.IsPanAndZoomEnabled;
                            publishDataItemSlideshow.Theme = item.SlideshowViewModel.Theme;
                            publishDataItemSlideshow.IsOwnMusicEnabled = item.SlideshowViewModel.IsOwnMusicEnabled;
                            publishDataItemSlideshow.IsNoBackgroundMusic = item.SlideshowViewModel.IsNoBackgroundMusic;
                            // Quick settings are cleared because these items come from the
                            // slideshow's own AllItems instead of a settings-based AddRange.
                            publishDataItemSlideshow.QuickSlideshowSettings = null;

                            var slideshowItems = item.SlideshowViewModel.AllItems.ToList();
                            publishDataItemSlideshow.AppendItems(slideshowItems);

                            publishDataModel.AddSlideshow(publishDataItemSlideshow);
                        }
                    }
                    break;

                case "PublishContentViewMode.Video":
                    {
                        foreach (var item in ItemsSource.OfType<PublishItemVideo>())
                        {
                            // Uses the thumbnail only if it differs from the default one;
                            // otherwise the auto-sized thumbnail is used.
                            publishDataModel.AddVideo(item.PublishTitle, item.Uri, item.Duration, (item.Thumbnail != item.DefaultThumbnail) ? item.Thumbnail : item.AutoSizeThumbnail);
                        }
                    }
                    break;

                case "PublishContentViewMode.Music":
                    {
                        foreach (var item in ItemsSource.OfType<PublishItemMusic>())
                        {
                            publishDataModel.AddMusic(item.Uri, item.Artist, item.Album, item.PublishTitle, item.Duration);
                        }
                    }
                    break;

                // For an unknown mode, Trace.Fail reports it, nothing is added, and the model is
                // still returned.
                default:
                    Trace.Fail("Unknown view model of publish content, fail to create data model!");
                    break;
            }

            return publishDataModel;
        }

        /// <summary>
        /// Ignores null arguments and keeps an existing cancel. It prompts only while an upload is
        /// running, and answering No (the default) keeps the window open.
        /// </summary>
        protected override void MainWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            if (!e.Cancel && lazyPublishStatusViewModel.Value.IsUploading && UXMessageBox.Show(Sdk.Resources.Strings.IDS_JOB_RUNNING_WARNING, Sdk.Resources.Strings.IDS_APP_TITLE, MessageBoxButton.YesNo, null, MessageBoxResult.No) == MessageBoxResult.No)
            {
                e.Cancel = true;
            }
        }
    }
}
