/*
 * Adapts an IPlaylistProvider into a bindable list: playlists the provider reports are kept sorted
 * in an observable collection and exposed through Items, each wrapped as a draggable
 * ViewModeInfoExternalPlaylist. Add and remove events are posted to the application dispatcher
 * before the collection is touched. The provider is started at construction when
 * CommonSettings.IsShowExternalPlaylists is on, and started or stopped whenever that setting
 * changes; its update-completed event is re-raised from this object. Dispose detaches the settings
 * handler and disposes the provider.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using MiniHub.Views;
using Ellemex.Library;
using Elnolin.Sdk;
using Elnolin.Sdk.ExternalPlaylist;
using Elnolin.Sdk.ExternalPlaylist.PlaylistProvider;
using Elnolin.Sdk.Interfaces;
using Elnolin.Sdk.Properties;
using Elnolin.Sdk.ViewModels;
using Application = System.Windows.Application;

namespace MiniHub.ViewModels
{
    public class ExternalPlaylistProvider : IItemsProvider, IDisposable
    {
        /// <summary>
        /// Starts with an empty handler, so the event always has at least one subscriber when
        /// raised.
        /// </summary>
        public event EventHandler<EventArgs> PlaylistUpdateCompleted = (s, e) => { };

        private readonly ObservableCollection<IPlaylistViewModel> playlists = new ObservableCollection<IPlaylistViewModel>();
        /// <summary>
        /// Wraps the playlists collection; entries that are not ExternalPlaylistViewModel reach the
        /// wrapper as null.
        /// </summary>
        private readonly ObservableWrappedCollection<IPlaylistViewModel, ViewModeInfo> items;
        private readonly IPlaylistProvider playlistProvider;

        public ExternalPlaylistProvider(IPlaylistProvider playlistProvider)
        {
            if (playlistProvider == null)
                throw new ArgumentNullException("playlistProvider");

            // Handlers are attached before Initialize and Start are called, so events raised
            // during either already reach this object.
            playlistProvider.PlaylistAdded += playlistProvider_PlaylistAdded;
            playlistProvider.PlaylistRemoved += playlistProvider_PlaylistRemoved;
            playlistProvider.PlaylistUpdateCompleted += playlistProvider_PlaylistUpdateCompleted;
            // Application.Current must exist here; outside a running WPF application reading its
            // Dispatcher throws.
            playlistProvider.Initialize(Application.Current.Dispatcher);

            CommonSettings.Instance.PropertyChanged += CommonSettings_PropertyChanged;

            this.playlistProvider = playlistProvider;

            items = new ObservableWrappedCollection<IPlaylistViewModel, ViewModeInfo>(playlists, playlistItem => new ViewModeInfoExternalPlaylist(playlistItem as ExternalPlaylistViewModel) { IsDragSource = true });

            // If the setting is off, the provider stays idle until the settings handler starts it.
            if (CommonSettings.Instance.IsShowExternalPlaylists)
            {
                playlistProvider.Start();
            }
        }

        void playlistProvider_PlaylistUpdateCompleted(object sender, EventArgs e)
        {
            var eh = PlaylistUpdateCompleted;
            if (eh != null)
            {
                eh(this, e);
            }
        }

        public IList Items
        {
            get { return items; }
        }

        void CommonSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other setting changes are ignored; a null PropertyName would throw on this Equals
            // call.
            if (e.PropertyName.Equals("IsShowExternalPlaylists"))
            {
                if (CommonSettings.Instance.IsShowExternalPlaylists)
                {
                    playlistProvider.Start();
                }
                else
                {
                    playlistProvider.Stop();
                }
            }
        }
        void playlistProvider_PlaylistRemoved(object sender, PlaylistChangedEventArgs e)
        {
            // Removal is posted asynchronously; removing a playlist that is not in the list leaves
            // it unchanged.
            Application.Current.Dispatcher.BeginInvoke((Action) (() =>
                        {
                            playlists.Remove(e.Playlist);
                        }));
        }

        void playlistProvider_PlaylistAdded(object sender, PlaylistChangedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                // The insert index is the count of existing entries that sort at or before the new
                // one: auto playlists before ordinary ones, then current-culture name order.
                // Example: [Auto A, Auto C, Plain B] plus Auto B counts only Auto A, giving index
                // 1. This relies on the list staying sorted, which holds because every insert goes
                // through here.
                var index = playlists.Count<IPlaylistViewModel>(list =>
                    {
                        var listAsExternal = list as IExternalPlaylistViewModel;
                        var playlistAsExternal = e.Playlist as IExternalPlaylistViewModel;

                        // If either side is not an IExternalPlaylistViewModel, only the name
                        // comparison decides; equal names count, so a duplicate goes after
                        // existing ones.
                        if (listAsExternal != null && playlistAsExternal != null)
                        {
                            if (!listAsExternal.IsAutoPlaylist && playlistAsExternal.IsAutoPlaylist)
                            {
                                return false;
                            }
                            else if (listAsExternal.IsAutoPlaylist && !playlistAsExternal.IsAutoPlaylist)
                            {
                                return true;
                            }
                        }

                        return string.Compare(list.PlaylistName, e.Playlist.PlaylistName, StringComparison.CurrentCulture) <= 0;

                    });

                playlists.Insert(index, e.Playlist);
            }));
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaching from the static settings instance stops it from holding this object
                // alive; the provider is then disposed as owned by this class.
                CommonSettings.Instance.PropertyChanged -= CommonSettings_PropertyChanged;
                playlistProvider.Dispose();
            }
        }
    }
}
