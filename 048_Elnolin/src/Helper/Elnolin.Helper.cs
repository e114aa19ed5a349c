/*
 * Builds playback timelines at a caller-chosen resolution and frame rate, either from a library
 * slideshow entity and its queried items, or from one file wrapped as a single-slide quick
 * slideshow. Both overloads run their work through the local media library's Invoke at Normal
 * dispatcher priority. Any exception is traced and turned into a null result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.MediaLibrary.Thumbnails;
using Ellemex.MediaLibrary;
using NEE;
using Elnolin.DataModel;
using Elnolin.Sdk.Interfaces;
using Elnolin.Sdk.ViewModels;
using Elnolin.ViewModels;

namespace Elnolin.Helper
{
    /// <summary>
    /// Published through MEF so importers of INeTimelineProvider receive this class.
    /// </summary>
    [global::System.ComponentModel.Composition.Export(typeof(INeTimelineProvider))]
    public class NeTimelineProvider : INeTimelineProvider
    {
        public INeTimeline CreateTimelineForSlideshowEntity(Ellemex.Framework.MediaLibrary.Slideshow slideshow, int width, int height, double framerate)
        {
            return MediaLibraries.LocalLibrary.Invoke(delegate(Ellemex.Framework.MediaLibrary.MediaLibrary mediaLibrary)
            {
                try
                {
                    // The aspect ratio is always tagged 16:9, even when width and height give
                    // another ratio, such as 1024 by 768.
                    return new SlideshowViewModel(SlideshowViewModel.QueryItems(mediaLibrary, slideshow), slideshow).ToTimeline(new TimelineVideoFormat
                    {
                        AspectRatio = TLAspectRatio.r_16_9,
                        Resolution = new System.Windows.Size(width, height),
                        FrameDuration = (FrameDuration)(int)(10000000.0 / framerate)
                    });
                }
                catch (Exception e)
                {
                    MHStackTrace.Instance.Trace(e);
                    // Callers get null rather than an exception and must check for it.
                    return null;
                }
            }, System.Windows.Threading.DispatcherPriority.Normal);
        }

        public INeTimeline CreateTimelineForSlideshowEntity(Uri file, int width, int height, double frameRate)
        {
            return MediaLibraries.LocalLibrary.Invoke(delegate(Ellemex.Framework.MediaLibrary.MediaLibrary mediaLibrary)
            {
                try
                {
                    var model = new QuickSlideshowDataModel();
                    var settings = QuickSlideshowPlaybackController.CurrentSettings;
                    // The file becomes the only slide, replacing any slides already in the current
                    // settings.
                    IUIMediaItem slide = new GenericMediaItem(file);
                    settings.Slides = new List<IUIMediaItem>() { slide };
                    var format = QuickSlideshowSettings.DefaultFormat;
                    format.Resolution = new System.Windows.Size(width, height);
                    // Frame duration is 10,000,000 divided by the frame rate, truncated to int; at
                    // 29.97 fps that gives 333667.
                    format.FrameDuration = (FrameDuration)(int)(10000000.0 / frameRate);
                    return model.Initialize(settings, format);
                }
                catch (Exception e)
                {
                    MHStackTrace.Instance.Trace(e);
                    return null;
                }
            }, System.Windows.Threading.DispatcherPriority.Normal);
        }
    }
}
