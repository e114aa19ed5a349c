using System;
using System.Runtime.InteropServices;
using Ellemex.Framework.MediaLibrary.Helper;
using Elnolin.Sdk.ExternalPlaylist.PlaylistProvider;
using WMPLib;

namespace Elnolin.Sdk.ExternalPlaylist
{
    /// <summary>
    /// Lists the playlists of Windows Media Player, one per GetNextPlaylist call, through the
    /// player's playlist collection. Without a player (not installed) there are none.
    /// </summary>
    public class GetWMPPlaylistsTask : GetExternalPlaylistsTask
    {
        private readonly WindowsMediaPlayer mediaPlayer;
        private IWMPPlaylistArray playlists;
        private int index;

        public GetWMPPlaylistsTask(WindowsMediaPlayer mediaPlayer)
        {
            this.mediaPlayer = mediaPlayer;
        }

        public override ExternalPlaylistCategory Category
        {
            get { return ExternalPlaylistCategory.WMP; }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override void OnTaskStarted()
        {
            base.OnTaskStarted();

            if (this.mediaPlayer == null)
            {
                return;
            }

            try
            {
                dynamic player = this.mediaPlayer;
                this.playlists = (IWMPPlaylistArray)player.playlistCollection.getAll();
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override IExternalPlaylistViewModel GetNextPlaylist()
        {
            if (this.playlists == null)
            {
                return null;
            }

            try
            {
                // Empty playlists are skipped.
                while (this.index < this.playlists.count)
                {
                    var info = new WMPPlaylistInfo(this.playlists.Item(this.index++));
                    if (info.Count > 0)
                    {
                        return new WMPPlaylistViewModel(info);
                    }
                }
            }
            catch (COMException ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }

            return null;
        }
    }
}
