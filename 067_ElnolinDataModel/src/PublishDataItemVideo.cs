/*
 * Video publish item: CreateTitle builds a two-track timeline whose video format comes from the
 * task settings and the TV format, and FileEntries reports the one source file with its length.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Ellemex.MediaLibrary;
using NAE;
using NEE;
using NeTargetSettingsLib;

namespace Elnolin.DataModel
{
    /// <summary>
    /// A video file published as one title: its picture on a video track in the task's format and
    /// its sound on an audio track, both over its whole length.
    /// </summary>
    public class PublishDataItemVideo : PublishDataItem
    {
        public PublishDataItemVideo(string title, Uri uri, TimeSpan duration, ImageSource thumbnailBitmap)
        {
            Title = title;
            Uri = uri;
            Duration = duration;
            ThumbnailUri = ImageProvider.DefaultVideoThumbnailUri;
            // The bitmap passed in is kept alongside the default thumbnail URI.
            ThumbnailBitmap = thumbnailBitmap;
        }

        public override AETitle CreateTitle(ITaskSettings taskSettings, ELLEMEX_TV_FORMAT tvFormat)
        {
            if (taskSettings == null)
            {
                throw new ArgumentNullException("taskSettings");
            }

            // Aspect ratio and resolution come from the task settings and the frame duration from
            // the TV format argument; taskSettings was null-checked above, so reading these
            // members can't fail on a null taskSettings.
            var format = new TimelineVideoFormat
            {
                AspectRatio = taskSettings.AspectRatio.ToTLAspectRatio(),
                Resolution = taskSettings.VideoResolution.ToSize(),
                FrameDuration = tvFormat.ToFrameDuration(),
            };

            NeTimeline timeline = new NeTimelineClass();
            timeline.AppendNewVideoTrack(format).AppendMedia(Uri.LocalPath, TimeSpan.Zero, Duration);
            // Putting the same file and range on both tracks keeps picture and sound aligned from
            // zero.
            timeline.AppendNewAudioTrack().AppendMedia(Uri.LocalPath, TimeSpan.Zero, Duration);

            return new AETitleClass { Name = Title, Timeline = timeline, TaskSetting = taskSettings };
        }

        public override IEnumerable<TargetSettingsFileEntry> FileEntries
        {
            get { yield return new TargetSettingsFileEntry(Uri.LocalPath, Duration); }
        }
    }
}
