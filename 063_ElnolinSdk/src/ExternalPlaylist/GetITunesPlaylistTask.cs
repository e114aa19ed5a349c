/*
 * Supplies iTunes playlists to the external-playlist task, one per GetNextPlaylist call.
 * OnTaskStarted first asks ITunesPlaylistProvider for playlist infos. Only when that returns null
 * does it create a COM instance from a fixed class ID, copy the library source's playlists into a
 * list and keep an enumerator over them. GetNextPlaylist advances whichever enumerator was set,
 * skips entries that fail its filters, and returns null when none remain. OnTaskCompleted releases
 * every collected COM playlist object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Ellemex.Framework.MediaLibrary.Helper;
using Elnolin.Sdk.ExternalPlaylist.PlaylistProvider;

namespace Elnolin.Sdk.ExternalPlaylist
{
    public class GetITunesPlaylistTask : GetExternalPlaylistsTask
    {
        #region Fields
        /// <summary>
        /// When set, GetNextPlaylist reads only this enumerator and ignores the COM path.
        /// </summary>
        private IEnumerator<ITunesPlaylistInfo> playlistInfos;
        /// <summary>
        /// Its COM objects stay alive until OnTaskCompleted releases them.
        /// </summary>
        private IEnumerator<object> playlistInfosCOM;
        #endregion

        #region Overrides

        public override ExternalPlaylistCategory Category
        {
            get { return ExternalPlaylistCategory.ITunes; }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override void OnTaskStarted()
        {
            base.OnTaskStarted();

            var playlists = ITunesPlaylistProvider.PlaylistInfos;
            // A non-null provider collection means no COM object is created at all.
            if (playlists != null)
            {
                playlistInfos = playlists.GetEnumerator();
                return;
            }

            var iTunesType = Type.GetTypeFromCLSID(new Guid(0xDC0C2640, 0x1415, 0x4644, 0x87, 0x5C, 0x6F, 0x4D, 0x76, 0x98, 0x39, 0xBA));
            
            try
            {
                // Get iTunes App
                dynamic iTunes = Activator.CreateInstance(iTunesType);

                // Get Playlists - this is an IITPlaylistCollection
                IList<object> iTunesPlaylists = new List<object>();
                // The playlists are copied into a list before the application object is released,
                // so they can still be enumerated later and rewound at completion.
                foreach (object iTunesPlaylist in iTunes.LibrarySource.Playlists)
                {
                    iTunesPlaylists.Add(iTunesPlaylist);
                }

                Marshal.ReleaseComObject(iTunes);

                playlistInfosCOM = iTunesPlaylists.GetEnumerator();
            }
            catch (Exception ex)
            {
                // After a failure playlistInfosCOM stays null, so GetNextPlaylist returns null
                // straight away.
                MHStackTrace.Instance.Trace(ex);
            }
        }
        #endregion
        
        #region Protected Overridable Methods

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override IExternalPlaylistViewModel GetNextPlaylist()
        {
            if (playlistInfos != null)
            {
                try
                {
                    // The enumerator position persists between calls, so each call resumes after
                    // the playlist returned last time.
                    while (playlistInfos.MoveNext())
                    {
                        // Accepts non-empty playlists that are not master, music, movies or
                        // folder, and that either have a non-empty SmartInfo or have
                        // DistinguishedKind 0; for example DistinguishedKind 5 with empty
                        // SmartInfo is skipped.
                        if (!playlistInfos.Current.Master && !playlistInfos.Current.Music && !playlistInfos.Current.Movies && !playlistInfos.Current.Folder &&
                            playlistInfos.Current.Tracks.Count > 0 &&
                            (playlistInfos.Current.DistinguishedKind == 0 && string.IsNullOrEmpty(playlistInfos.Current.SmartInfo) || !string.IsNullOrEmpty(playlistInfos.Current.SmartInfo)))
                        {
                            return new ITunesPlaylistViewModel(playlistInfos.Current);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception ends this call with null.
                    MHStackTrace.Instance.Trace(ex);
                }
            }
            else
            {
                if (playlistInfosCOM != null)
                {
                    while (playlistInfosCOM.MoveNext())
                    {
                        dynamic iTunesPlaylist = playlistInfosCOM.Current;

                        // Only get user playlists
                        if (iTunesPlaylist.Kind != 2 || !iTunesPlaylist.Visible)
                        {
                            continue;
                        }

                        // Smart playlists and any with a non-zero SpecialKind are skipped.
                        if (!iTunesPlaylist.Smart && iTunesPlaylist.SpecialKind == 0)
                        {
                            return new ITunesCOMPlaylistViewModel(playlistInfosCOM.Current);
                        }
                    }
                }
            }
            // Null signals that no playlists remain.
            return null;
        }

        protected override void OnTaskCompleted()
        {
            base.OnTaskCompleted();

            if (playlistInfosCOM != null)
            {
                // Rewinds because GetNextPlaylist may have left the enumerator part-way or at the
                // end; every collected object, returned or not, is then released.
                playlistInfosCOM.Reset();

                while (playlistInfosCOM.MoveNext())
                {
                    Marshal.ReleaseComObject(playlistInfosCOM.Current);
                }
            }
        }
        #endregion
    }
}
