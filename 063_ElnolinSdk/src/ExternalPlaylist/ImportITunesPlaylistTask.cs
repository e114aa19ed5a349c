/*
 * Imports the tracks of one iTunes playlist one item at a time. The source is either a parsed
 * playlist, whose track IDs are looked up in the supplied track infos, or a COM playlist, whose
 * tracks are copied into a list first. OnTaskStarted must run before GetNextItem, because it picks
 * the mode by setting one of the two enumerators. OnTaskCompleted releases the COM tracks gathered
 * in COM mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Elnolin.Sdk.ExternalPlaylist.PlaylistProvider;

namespace Elnolin.Sdk.ExternalPlaylist
{
    public class ImportITunesPlaylistTask : ImportExternalPlaylistTask
    {
        /// <summary>
        /// Track IDs of a parsed playlist; when this stays null, GetNextItem uses the COM
        /// enumerator instead.
        /// </summary>
        private IEnumerator<int> items;

        private IEnumerable<ITunesTrackInfo> trackInfos;

        /// <summary>
        /// Snapshot of the COM playlist's tracks, kept so OnTaskCompleted can release each one.
        /// </summary>
        private IEnumerator<object> itemsCOM;

        public override ExternalPlaylistCategory Category
        {
            get { return ExternalPlaylistCategory.ITunes; }
        }

        public ImportITunesPlaylistTask(IEnumerable<ITunesTrackInfo> trackInfos)
        {
            this.trackInfos = trackInfos;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override void OnTaskStarted()
        {
            base.OnTaskStarted();

            ITunesPlaylistViewModel iTunesPlaylist = NewPlaylist as ITunesPlaylistViewModel;
            if (iTunesPlaylist != null)
            {
                this.items = iTunesPlaylist.Info.Tracks.GetEnumerator();
                return;
            }
            // Reached only when NewPlaylist is not a parsed iTunes playlist; if it is not a COM
            // playlist either, the Tracks access throws inside the try below, and the import
            // yields no items.
            ITunesCOMPlaylistViewModel iTunesCOMPlaylist = NewPlaylist as ITunesCOMPlaylistViewModel;
            IList<object> tracks = new List<object>();

            // Tracks are copied into a list so that an error part-way through enumeration keeps
            // the tracks already read, and so the same objects can be released after the task.
            try
            {
                foreach (object item in (System.Collections.IEnumerable)iTunesCOMPlaylist.Tracks)
                {
                    tracks.Add(item);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceInformation(ex.Message);
            }

            itemsCOM = tracks.GetEnumerator();
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override bool GetNextItem(ref IExternalPlaylistItemViewModel item)
        {
            if (this.items != null)
            {
                try
                {
                    // One call may consume several IDs. IDs with no matching info, video tracks,
                    // tracks without a Kind and streaming tracks are skipped, and the call returns
                    // true at the first track that passes. Each lookup scans all track infos.
                    while (this.items.MoveNext())
                    {
                        ITunesTrackInfo ituneInfo =
                            this.trackInfos.FirstOrDefault(info => info.TrackId == this.items.Current);

                        if (ituneInfo != null)
                        {
                            string value;
                            // bool.Parse accepts "true" or "True"; any other text throws. The
                            // catch below then traces the error and the call returns false, ending
                            // the import.
                            bool hasVideo = ituneInfo.Values.TryGetValue("Has Video", out value) && bool.Parse(value);
                            if (!hasVideo)
                            {
                                hasVideo = ituneInfo.Values.TryGetValue("Movie", out value) && bool.Parse(value);
                            }

                            // A Kind such as "MPEG audio file" passes, while one containing the
                            // lowercase word "stream" is skipped; the Contains check is
                            // case-sensitive.
                            if (!hasVideo && ituneInfo.Values.TryGetValue("Kind", out value) &&
                                !value.Contains("stream"))
                            {
                                item = new ITunesPlaylistItemViewModel(ituneInfo);
                                return true;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Ellemex.Framework.MediaLibrary.Helper.MHStackTrace.Instance.Trace(ex);
                }
            }
            else
            {
                // In COM mode every track is wrapped, with no video or stream filtering.
                if (this.itemsCOM.MoveNext())
                {
                    dynamic track = itemsCOM.Current;
                    item = new ITunesCOMPlaylistItemViewModel(track);
                    return true;
                }
            }

            return false;
        }

        protected override void OnTaskCompleted()
        {
            base.OnTaskCompleted();

            if (itemsCOM != null)
            {
                // The enumerator was already run to its end by GetNextItem, so it is rewound
                // before releasing every collected COM object.
                itemsCOM.Reset();
                while (itemsCOM.MoveNext())
                {
                    Marshal.ReleaseComObject(itemsCOM.Current);
                }
            }
        }
    }
}
