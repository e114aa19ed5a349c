/*
 * Builds a media timeline from a slideshow. CreateCore places photos and videos back to back on
 * one video track and, for each video with a usable audio stream, adds that stream with the same
 * timings to a non-mixable audio track. The first Create overload then optionally loops the
 * slideshow's own audio items over the whole timeline. The second applies a movie wizard template,
 * then replaces its theme music with the slideshow's audio items or fades it out.
 * AddFadeEffectsToAudioTracks pairs each non-audio item with the video-track source at the same
 * position to set volume ramps wherever a video meets a non-video item.
 */
namespace Elnolin.DataModel
{
    using Medialib;
    using Ellemex.Framework.SmmBasics;
    using Ellemex.Framework.SmmContracts;
    using Ellemex.Framework.SmmContracts.MediaLibrary;
    using Ellemex.MediaLibrary;
    using static Ellemex.MediaLibrary.SmmComponents;
    using EllemexMovieWizard;
    using NEE;
    using Elnolin.Sdk.ViewModels;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Holds no state; both public Create overloads build the base layout through CreateCore and
    /// differ only in what they add on top of it.
    /// </summary>
    public static class SlideshowsFactory
    {
        /// <summary>
        /// Creates the timeline for the specified slideshow.
        /// </summary>
        /// <param name="slideshow">The slideshow.</param>
        /// <param name="format">The format.</param>
        /// <returns>The Timeline object.</returns>
        public static NeTimeline Create(ISlideshow slideshow, TimelineVideoFormat format)
        {
            if (slideshow == null)
            {
                throw new ArgumentNullException("slideshow");
            }

            // Own music is added after the layout is built, because its loop length comes from the
            // timeline duration, which depends on the placed items.
            var timeline = CreateCore(slideshow, format);
            
            if (slideshow.IsOwnMusicEnabled)
            {
                AddOwnMusic(timeline, slideshow);
                // Passing false means no intro or outro placeholders are inserted before item
                // positions are matched against video-track sources.
                AddFadeEffectsToAudioTracks(timeline, slideshow, false);
            }

            return timeline;
        }

        /// <summary>
        /// Creates the core.
        /// </summary>
        /// <param name="slideshow">The slideshow.</param>
        /// <param name="format">The format.</param>
        /// <returns>The Timeline Object.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "timelineSource")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "currentStreamFormat")]
        private static NeTimeline CreateCore(ISlideshow slideshow, TimelineVideoFormat format)
        {
            // The check is made on AllItems, while the layout below reads Items, so a list of only
            // audio items passes this check.
            if ((null == slideshow.AllItems) || (false == slideshow.AllItems.Any()))
            {
                throw new ArgumentException("settings.Slides was empty or null");
            }

            // Items whose URI is a local file missing on disk are dropped; non-file URIs are kept.
            // Each dropped item moves every later item earlier on the timeline.
            var items = slideshow.Items.Cast<ISlideshowItem>().Where(item => (false == item.Uri.IsFile) || File.Exists(item.Uri.LocalPath));

            // Every photo gets this same length on the timeline.
            var duration = slideshow.SlideDuration;

            var timeline = new NeTimelineClass();

            var kenBurnTrack = timeline.AppendNewVideoTrack(format);

            var audioGroup = timeline.AddNewAudioGroup();
            // The clip audio of all videos goes on this single track, appended to a new audio
            // group.
            var audioTrack = new NeTimelineTrackClass() { IsMixable = false };
            audioGroup.AppendAudioTrack(audioTrack);

            if (items != null)
            {
                var currentTime = TimeSpan.Zero;
                var endTime = TimeSpan.Zero;

                // The first four items of any kind, photos included, pass true as the fifth
                // AddSource argument; later items pass false. With six items, items one to four
                // pass true and five and six pass false.
                uint numberOfFirstVideoItemsFadeFree = 4;
                foreach (var item in items)
                {
                    bool swf = 0 != numberOfFirstVideoItemsFadeFree;
                    if (swf)
                    {
                        numberOfFirstVideoItemsFadeFree--;
                    }

                    // Each item starts where the previous one ended, so items abut without gaps.
                    // An unsupported kind leaves endTime unchanged, so the next item starts at the
                    // same time.
                    currentTime = endTime;

                    if (item.MediaKind == MediaKind.Video)
                    {
                        // Missing trims default to the whole clip: from zero to the item's full
                        // duration. With a 20 s clip and only TrimBegin of 3 s, the media range is
                        // 3 s to 20 s.
                        var trimFrom = (item.TrimBegin.HasValue) ? item.TrimBegin.Value : TimeSpan.Zero;
                        var trimTo = (item.TrimEnd.HasValue) ? item.TrimEnd.Value : item.Duration;

                        // The timeline length comes from DurationAfterTrim, not from trimTo minus
                        // trimFrom.
                        endTime = currentTime + item.DurationAfterTrim;

                        // nonTimeRange selects the part of the media to play; timelineTimeRange
                        // places it on the timeline.
                        var nonTimeRange = trimFrom.ToReferenceTimeSpan(trimTo);
                        var timelineTimeRange = currentTime.ToReferenceTimeSpan(endTime);

                        kenBurnTrack.AddSource(0, (IUIMediaItem)item, nonTimeRange, timelineTimeRange, swf, true);

                        // audio
                        var modifiedAt = File.GetLastWriteTimeUtc(item.Uri.LocalPath);
                        // Only stream type and codec name are requested, as these are all the
                        // stream search below reads.
                        var propertyKeys = new IPropertyKey[]
                        {
                            PropertyKeyFactory.Create(PredefinedPropertyKey.StreamType),
                            PropertyKeyFactory.Create(PredefinedPropertyKey.CodecName)
                        };

                        // An index of -1 means no usable audio stream was found, so this video
                        // adds nothing to the audio track.
                        int index = -1;
                        var mediaPath = new MediaPath(item.Uri, false);
                        // The metadata lookup is passed the media path, the file's last write time
                        // in UTC and GmdsUpdate.Auto.
                        IObjectMetadata metaData = GlobalMetadataProvider.GetMetadata(
                            mediaPath, propertyKeys, modifiedAt, GmdsUpdate.Auto);
                        if (null != metaData)
                        {
                            for (int i = 0; i < metaData.StreamCount; i++)
                            {
                                IPropertyContainer metadata = metaData.GetStreamMetadata(i);
                                var streamtype = metadata.TryGetObject(PropertyKeyFactory.Create(PredefinedPropertyKey.StreamType)) as string;
                                var codec = metadata.TryGetObject(PropertyKeyFactory.Create(PredefinedPropertyKey.CodecName)) as string;

                                // A stream qualifies when its type is AUDIO in any letter case,
                                // its codec name is not empty, does not contain "HDA" (compared
                                // case-sensitively) and is not UNKNOWN in any case. The break
                                // keeps the lowest qualifying index.
                                if ((!string.IsNullOrEmpty(streamtype))
                                    && streamtype.Equals("AUDIO", System.StringComparison.OrdinalIgnoreCase)
                                    && (!string.IsNullOrEmpty(codec))
                                    && (!codec.Contains("HDA"))
                                    && (0 != string.Compare(codec, "UNKNOWN", System.StringComparison.OrdinalIgnoreCase)))
                                {
                                    index = i;
                                    break;
                                }
                            }
                        }

                        if (index >= 0)
                        {
                            // The audio source reuses the video's media and timeline ranges, so
                            // clip sound stays in step with its picture; the index picks the audio
                            // stream.
                            var source = (INeTimelineSource)audioTrack.AddSource(index, (IUIMediaItem)item, nonTimeRange, timelineTimeRange, false, false);

                            // VolumeMix is read as a percentage: with VolumeMix 30 the clip audio
                            // gets 1.0 - 0.30 = 0.7.
                            source.SetVolume(1.0 - (slideshow.VolumeMix * 0.01));
                        }
                    }
                    else if (item.MediaKind == MediaKind.Photo)
                    {
                        endTime = currentTime + duration;
                        // Photos always play from zero to the slide duration, whatever their own
                        // metadata says.
                        var nonTimeRange = TimeSpan.Zero.ToReferenceTimeSpan(duration);
                        var timelineTimeRange = currentTime.ToReferenceTimeSpan(endTime);

                        kenBurnTrack.AddSource(0, (IUIMediaItem)item, nonTimeRange, timelineTimeRange, swf, true);
                        
                    }
                    else
                    {
                        // Unsupported kinds are reported but skipped, leaving both tracks and
                        // endTime untouched.
                        Trace.Fail("unsupported media kind found in slideshow!");
                    }
                }
            }

            return timeline;
        }

        /// <summary>
        /// Adds the own music.
        /// </summary>
        /// <param name="timeline">The timeline.</param>
        /// <param name="slideshow">The slideshow.</param>
        private static void AddOwnMusic(NeTimeline timeline, ISlideshow slideshow)
        {
            // A separate new audio track holds the own music, leaving the clip-audio track
            // unchanged.
            var audioTrack = timeline.AppendNewAudioTrack();
            // The span covers zero to the full timeline duration, as laid out by CreateCore.
            var timelineTime = NeeHelpers.ToReferenceTimeSpan(0L, ((INeTimeline)timeline).Duration);
            // The slideshow's audio items repeat one after another until the span is filled, the
            // last one cut short at the end.
            audioTrack.AddAudioInLoop(slideshow, timelineTime);
        }

        /// <summary>
        /// Creates the specified timeline.
        /// </summary>
        /// <param name="slideshow">The slideshow.</param>
        /// <param name="format">The format.</param>
        /// <param name="template">The template.</param>
        /// <returns>The Timeline object.</returns>
        public static NeTimeline Create(ISlideshow slideshow, TimelineVideoFormat format, INeMWTemplate template)
        {
            if (slideshow == null)
            {
                throw new ArgumentNullException("slideshow");
            }

            // These traces print wall-clock times around each step of the build.
            Trace.TraceInformation("#### CreateCore: " + DateTime.Now.ToLongTimeString());
            var timeline = CreateCore(slideshow, format);

            if (null != template)
            {
                Trace.TraceInformation("#### new mw: " + DateTime.Now.ToLongTimeString());
                var mw = new NeMovieWizardClass();
                Trace.TraceInformation("#### setupt empl: " + DateTime.Now.ToLongTimeString());

                // These assignments change the passed template object itself, so the caller's
                // template keeps these values after the call.
                if (template.HasPanZoom)
                {
                    template.IsPanZoomEnabled = slideshow.IsPanAndZoomEnabled;
                }

                // Intro and outro texts are set only when that part is not skipped.
                if (template.HasIntroText && !slideshow.SkipIntro)
                {
                    template.IntroText = slideshow.OpeningTitle;
                }

                if (template.HasOutroText && !slideshow.SkipOutro)
                {
                    template.OutroText = slideshow.ClosingTitle;
                }

                // Theme music is muted when background music is off, or own music is on but there
                // are no audio items. Otherwise VolumeMix 100 sets theme 100 and clip 0, and
                // VolumeMix 0 sets clip 100; any other mix leaves both template volumes as they
                // were.
                if (slideshow.IsNoBackgroundMusic ||
                    ((slideshow.IsOwnMusicEnabled) &&
                     (slideshow.AllItems.Where(slide => slide.MediaKind == MediaKind.Audio).Count() == 0)))
                {
                    template.ThemeMusicVolume = 0;
                }
                else if (slideshow.VolumeMix == 100)
                {
                    template.ThemeMusicVolume = 100;
                    template.ClipMusicVolume = 0;
                }
                else if (slideshow.VolumeMix == 0)
                {
                    template.ClipMusicVolume = 100;
                }

                ((INeMovieWizardEx)mw).ApplyTemplate(template, !slideshow.SkipIntro, !slideshow.SkipOutro, timeline);

                // Called after ApplyTemplate because the track is identified by source timings.
                // Without skips it wants a track starting with a 0-to-IntroDuration source and
                // ending at timeline duration with an OutroDuration-long source; with a skip it
                // takes the first track whose sources all use stream 0. Failing both, a new track
                // is returned.
                NeTimelineTrack themeAudioTrack =
                    timeline.GetThemeAudioTrack(template, slideshow.SkipIntro || slideshow.SkipOutro);

                if (slideshow.IsOwnMusicEnabled)
                {
                    if (slideshow.AllItems.Where(slide => slide.MediaKind == MediaKind.Audio).Count() > 0)
                    {
                        // With own music and audio items, the theme sources are removed and the
                        // same track is refilled with the looped audio items over the whole
                        // timeline.
                        themeAudioTrack.RemoveAllSources();

                        var timelinetime = NeeHelpers.ToReferenceTimeSpan(0L, ((INeTimeline)timeline).Duration);
                        themeAudioTrack.AddAudioInLoop(slideshow, timelinetime);
                    }
                }

                // Clip and music fades are applied when background music is on, the mix is not
                // 100, and own music is either off or has audio items. Own music on with no audio
                // items falls to the branch below instead.
                if (!slideshow.IsNoBackgroundMusic && slideshow.VolumeMix != 100 && (!slideshow.IsOwnMusicEnabled || slideshow.AllItems.Where(slide => slide.MediaKind == MediaKind.Audio).Count() != 0))
                {
                    AddFadeEffectsToAudioTracks(timeline, slideshow, true);
                }
                else if (slideshow.IsOwnMusicEnabled)
                {
                    // Fades the theme track's last five seconds, working backwards across as many
                    // sources as needed to cover them.
                    themeAudioTrack.GetSources().SetFadeout();
                }
            }

            Trace.TraceInformation("#### ret timeline: " + DateTime.Now.ToLongTimeString());
            return timeline;
        }

        /// <summary>
        /// Adds the fade effects to audio tracks.
        /// </summary>
        /// <param name="timeline">The timeline.</param>
        /// <param name="slideshow">The slideshow.</param>
        /// <param name="hasTemplate">The has template.</param>
        private static void AddFadeEffectsToAudioTracks(NeTimeline timeline, ISlideshow slideshow, bool hasTemplate)
        {
            // Get video track
            var vgroup = timeline.GetGroups().SingleOrDefault(group => group.Type == TLGroupType.TLGT_VIDEO);
            // vTrack is the video group's first virtual track or, when that is a composition, the
            // composition's first track. SingleOrDefault throws if the timeline has more than one
            // video group.
            NeTimelineTrack vTrack = null;

            if (vgroup != null && vgroup.VTracksCount > 0)
            {
                vTrack = vgroup.GetVTrack(0) as NeTimelineTrack;

                if (vTrack == null)
                {
                    var vcomp = vgroup.GetVTrack(0) as INeTimelineComposition;

                    if (vcomp != null)
                    {
                        vTrack = vcomp.GetVTrack(0) as NeTimelineTrack;
                    }
                }
            }

            // audioTrackMusic is the first track of the single audio group, and audioTrackVideo
            // below is that group's second virtual track.
            NeTimelineTrack audioTrackMusic = timeline.GetGroups().SingleOrDefault(
                group => group.Type == TLGroupType.TLGT_AUDIO).GetTracks().FirstOrDefault();

            NeTimelineTrack audioTrackVideo = null;
            
            NeTimelineGroup audioGroup = 
                timeline.GetGroups().SingleOrDefault(group => group.Type == TLGroupType.TLGT_AUDIO);
            if (audioGroup != null && audioGroup.VTracksCount > 1)
            {
                audioTrackVideo = audioGroup.GetVTrack(1) as NeTimelineTrack;
            }

            // Nothing is changed unless all three tracks were found.
            if (vTrack != null && audioTrackMusic != null && audioTrackVideo != null)
            {
                // index pairs each list item with the video source at the same position;
                // previousEnd is the stop time of the last video item; previousVideoEnd is the
                // stop time of the last matched source of any kind.
                int index = 0;
                object previous = null;
                long previousEnd = 0;
                long previousVideoEnd = 0;
                
                // Audio items are left out and intro/outro view models kept, so list positions
                // line up with sources on the video track.
                var itemsOrIntroOutro = slideshow.InternalItems.Where(
                    item =>
                    item is SlideshowIntroOutroItemViewModelBase ||
                    (item is ISlideshowItem && ((item as IUIMediaItem).MediaKind != MediaKind.Audio)
                    )).ToList();

                // With a template, placeholders are added for an intro or outro that is not
                // skipped and not already in the list, keeping later positions aligned with the
                // template's intro and outro sources.
                if (hasTemplate)
                {
                    /// If the Template has a Intro\Outro Item, the List does not contain a Intro\Outro Item
                    if (!slideshow.SkipIntro && !(itemsOrIntroOutro.FirstOrDefault() is SlideshowIntroOutroItemViewModelBase))
                    {
                        itemsOrIntroOutro.Insert(0, new SlideshowIntroItemViewModel());
                    }

                    if (!slideshow.SkipOutro && !(itemsOrIntroOutro.LastOrDefault() is SlideshowIntroOutroItemViewModelBase))
                    {
                        itemsOrIntroOutro.Add(new SlideshowOutroItemViewModel());
                    }
                }

                foreach (object item in itemsOrIntroOutro)
                {
                    var current = item as IUIMediaItem;
                    // Yields null once index passes the last source; such items still advance
                    // index and previous.
                    var videoSource = GetSourceForIndex(vTrack, index);

                    if (videoSource != null)
                    {
                        var previousMedia = previous as IUIMediaItem;
                        var currentStart = videoSource.TimelineTime.StartTime;

                        // Entering a video: the first item sets audioTrackMusic from 0.0 at time 0
                        // to 1 - VolumeMix/100 at one second, and audioTrackVideo to
                        // VolumeMix/100. With VolumeMix 30 these are 0.7 and 0.3.
                        if (current != null && current.MediaKind == MediaKind.Video)
                        {
                            previousEnd = videoSource.TimelineTime.StopTime;
                            if (previous == null)
                            {
                                QuickSlideshowDataModel.SetVolume(
                                    audioTrackMusic,
                                    0,
                                    0.0,
                                    TimeSpan.FromSeconds(1).Ticks,
                                    1.0 - (slideshow.VolumeMix / 100.0));

                                QuickSlideshowDataModel.SetVolume(audioTrackVideo, 0, (slideshow.VolumeMix / 100.0));
                            }
                            else if (previousMedia == null || previousMedia.MediaKind != MediaKind.Video)
                            {
                                QuickSlideshowDataModel.SetVolume(
                                    audioTrackMusic,
                                    currentStart,
                                    0.0,
                                    currentStart + TimeSpan.FromSeconds(1).Ticks,
                                    1.0 - (slideshow.VolumeMix / 100.0));

                                QuickSlideshowDataModel.SetVolume(
                                    audioTrackVideo,
                                    currentStart,
                                    1.0,
                                    currentStart + TimeSpan.FromSeconds(1).Ticks,
                                    (slideshow.VolumeMix / 100.0));
                            }
                        }
                        else
                        {
                            // A first item that isn't a video sets audioTrackMusic to 0.0 and
                            // ramps audioTrackVideo from 0.0 to 1.0 over the first second.
                            if (previous == null)
                            {
                                QuickSlideshowDataModel.SetVolume(audioTrackMusic, 0, 0.0);
                                QuickSlideshowDataModel.SetVolume(audioTrackVideo, 0, 0.0, TimeSpan.FromSeconds(1).Ticks, 1.0);
                            }
                            else if ((previousMedia != null) && (previousMedia.MediaKind == MediaKind.Video))
                            {
                                QuickSlideshowDataModel.SetVolume(
                                    audioTrackMusic,
                                    currentStart - TimeSpan.FromSeconds(1).Ticks,
                                    1.0 - (slideshow.VolumeMix / 100.0),
                                    currentStart,
                                    0.0);
                                QuickSlideshowDataModel.SetVolume(
                                    audioTrackVideo,
                                    currentStart - TimeSpan.FromSeconds(1).Ticks,
                                    (slideshow.VolumeMix / 100.0),
                                    currentStart,
                                    1.0);
                            }
                        }

                        // Updated for every matched source, so after the loop it holds the stop
                        // time of the last matched source.
                        previousVideoEnd = videoSource.TimelineTime.StopTime;
                    }

                    previous = item;
                    index++;
                }

                // lastItem is null when the final list item is not an ISlideshowItem.
                var lastItem = previous as ISlideshowItem;

                if (slideshow.IsOwnMusicEnabled)
                {
                    // The end fade needs at least five seconds of timeline; -1 below means no
                    // fade.
                    if (previousVideoEnd >= TimeSpan.FromSeconds(5).Ticks)
                    {
                        // fade out audio of video track to 0 at the end
                        long fadeOutStart = -1;
                        double fadeOutEnd = 1.0;
                        // With a nonzero mix the fade always covers the last five seconds,
                        // starting at the mixed level if the last item is a video, else at 1.0.
                        if (slideshow.VolumeMix != 0)
                        {
                            fadeOutStart = previousVideoEnd - TimeSpan.FromSeconds(5).Ticks;
                            if ((lastItem != null) && (lastItem.MediaKind == MediaKind.Video))
                            {
                                fadeOutEnd = slideshow.VolumeMix / 100.0;
                            }
                        }
                        else if ((lastItem == null) || ((lastItem != null) && (lastItem.MediaKind == MediaKind.Photo)))
                        {
                            // With mix zero and a final photo or non-slideshow item, the fade
                            // starts five seconds before the end if the tail after the last video
                            // is at least five seconds long, else where that video ends. A video
                            // ending at 40 s with sources ending at 43 s fades from 40 s. A final
                            // video with mix zero gets no fade.
                            fadeOutStart = (previousVideoEnd - previousEnd) >= TimeSpan.FromSeconds(5).Ticks
                                           ? previousVideoEnd - TimeSpan.FromSeconds(5).Ticks
                                           : previousEnd;
                        }

                        if (fadeOutStart >= 0)
                        {
                            // The fade ends one tick before the last source's stop time, at volume
                            // 0.0.
                            QuickSlideshowDataModel.SetVolume(audioTrackVideo, fadeOutStart, fadeOutEnd, previousVideoEnd - 1, 0.0);
                        }
                    }
                }

                // Runs whenever the three tracks were found, whether or not own music is on.
                QuickSlideshowDataModel.FixStartVolume(audioTrackVideo);
            }
        }

        /// <summary>
        /// Gets the source for index.
        /// </summary>
        /// <param name="timelineTrack">The timeline track.</param>
        /// <param name="index">The index.</param>
        /// <returns>The NeTimelineSource object at the specifief index.</returns>
        private static NeTimelineSource GetSourceForIndex(INeTimelineTrack timelineTrack, int index)
        {
            // Out-of-range indexes, negatives included, return null instead of reaching GetSource.
            if (index >= 0 && index < timelineTrack.SourcesCount)
            {
                return timelineTrack.GetSource(index);
            }

            return null;
        }
    }
}
