/*
 * Imports the media of a Windows Media Player playlist one entry per call, keeping only audio. It
 * uses the media-type attribute when that says "audio", and otherwise probes the file's streams.
 * The chunk size comes from application settings. A bad path or missing value skips only that
 * entry, while COM, library and IO errors end the import.
 */
using System;
using System.Collections.Generic;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.Toolkit;
using Elnolin.Sdk.ExternalPlaylist.PlaylistProvider;
using WMPLib;

namespace Elnolin.Sdk.ExternalPlaylist
{
    public class ImportWMPPlaylistTask : ImportExternalPlaylistTask
    {
        private IEnumerator<IWMPMedia> items;

        protected override int ChunkSize
        {
            get { return Elnolin.Sdk.Properties.Settings.Default.ExternalPlaylistChunkSize; }
        }

        public override ExternalPlaylistCategory Category
        {
            get { return ExternalPlaylistCategory.WMP; }
        }

        protected override void OnTaskStarted()
        {
            base.OnTaskStarted();

            WMPPlaylistViewModel wmpPlaylist = NewPlaylist as WMPPlaylistViewModel;
            if (wmpPlaylist != null)
            {
                // Items stays null when NewPlaylist is some other type; the resulting exception in
                // GetNextItem matches none of the listed types, so the call returns false and
                // nothing is imported.
                this.items = wmpPlaylist.Info.Infos.GetEnumerator();
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override bool GetNextItem(ref IExternalPlaylistItemViewModel item)
        {
            try
            {
                // The call returns true for every entry consumed, even when item is left untouched
                // because the entry was rejected, so the caller keeps asking until the list is
                // exhausted.
                if (this.items.MoveNext())
                {
                    // WMPItemInfo is disposed as soon as the item is built, which works because
                    // WMPPlaylistItemViewModel copies the values it needs during construction.
                    using (WMPItemInfo itemInfo = new WMPItemInfo(this.items.Current))
                    {
                        if (!string.IsNullOrEmpty(itemInfo.MediaType) &&
                            itemInfo.MediaType.Equals("audio", StringComparison.OrdinalIgnoreCase))
                        {
                            item = new WMPPlaylistItemViewModel(itemInfo);
                        }
                        else if (!string.IsNullOrEmpty(itemInfo.Path))
                        {
                            Ellemex.Framework.MediaLibrary.MetadataProvider provider =
                                Ellemex.Framework.MediaLibrary.MetadataProvider.Create(new Uri(itemInfo.Path));
                            // A file with no media type is accepted only when it has no video
                            // stream and at least one audio stream, so a video with sound is
                            // skipped.
                            if (provider.VideoStreams.Count == 0 && provider.AudioStreams.Count > 0)
                            {
                                item = new WMPPlaylistItemViewModel(itemInfo);
                            }
                        }
                    }

                    return true;
                }
            }
            catch (Exception ex)
            {
                Ellemex.Framework.MediaLibrary.Helper.MHStackTrace.Instance.Trace(ex);

                // These errors concern a single entry's path, so that entry is skipped and the
                // import goes on.
                if (ex is ArgumentNullException || ex is UriFormatException ||
                    ex is Ellemex.Framework.SmmBasics.MediaPathException)
                {
                    return true;
                }

                // These errors end the import. Any other exception type also falls through to
                // return false.
                if (ex is System.Runtime.InteropServices.COMException || ex is SmmException || ex.IsIORelatedException())
                {
                    System.Diagnostics.Trace.TraceError(ex.Message);
                    return false;
                }
            }

            return false;
        }
    }
}
