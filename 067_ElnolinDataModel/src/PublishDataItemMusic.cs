/*
 * Audio-only publish item: CreateTitle builds a timeline with one audio track that plays the file
 * from its start for Duration, and FileEntries reports that same file and length.
 */
using System;
using System.Collections.Generic;
using Ellemex.MediaLibrary;
using NAE;
using NEE;
using NeTargetSettingsLib;

namespace Elnolin.DataModel
{
    /// <summary>
    /// A song published as one title: the file on an audio track over its whole length.
    /// </summary>
    public class PublishDataItemMusic : PublishDataItem
    {
        public PublishDataItemMusic(Uri uri, string artist, string album, string title, TimeSpan duration)
        {
            Uri = uri;
            Title = title;
            Duration = duration;
            // Songs get the shared default audio thumbnail rather than one drawn from the file.
            ThumbnailUri = ImageProvider.DefaultAudioThumbnailUri;
        }

        public override AETitle CreateTitle(ITaskSettings taskSettings, ELLEMEX_TV_FORMAT tvFormat)
        {
            if (taskSettings == null)
            {
                throw new ArgumentNullException("taskSettings");
            }

            NeTimeline timeline = new NeTimelineClass();
            // AppendNewAudioTrack returns the new track, so the media is added to it in the same
            // expression.
            timeline.AppendNewAudioTrack().AppendMedia(Uri.LocalPath, TimeSpan.Zero, Duration);

            return new AETitleClass { Name = Title, Timeline = timeline, TaskSetting = taskSettings };
        }

        public override IEnumerable<TargetSettingsFileEntry> FileEntries
        {
            get { yield return new TargetSettingsFileEntry(Uri.LocalPath, Duration); }
        }
    }
}
