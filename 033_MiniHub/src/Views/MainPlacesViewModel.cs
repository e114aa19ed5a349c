/*
 * Defines the entries in the places navigation list. Each ViewModeInfo pairs a display name with a
 * view-mode key, an item context and flags, and the parameterless constructor makes a placeholder.
 * The countable subclasses turn UIName into "Name (count)" only when RecalculateCount is called.
 * Most of them queue their work on the local library through LibraryAdapter.BeginInvoke, assign
 * UIName inside that callback, and then post the UIName change notification through Dispatcher.
 * Playlist and marked entries count playlist items by media kind, person groups count faces, and
 * smart albums ask the view model exported under their view mode.
 */
using Ellemex.Framework.LibracousticsContracts;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library;
using Elnolin.Core.Defaults;
using Elnolin.Sdk;
using Elnolin.Sdk.Common;
using Elnolin.Sdk.Events;
using Elnolin.Sdk.UniversalViewMode;
using Elnolin.Sdk.ViewModels;
using MiniHub.Configuration;
using MiniHub.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;

namespace MiniHub.Views
{
    public class ViewModeInfo : NotifyPropertyChangedImplementation
    {
        /// <summary>
        /// The protected setter lets the countable subclasses replace this text with the name plus
        /// a count. Bindings learn of those changes through their ReportPropertyChanged("UIName")
        /// calls.
        /// </summary>
        public string UIName { get; protected set; }

        public string ViewMode { get; private set; }

        public string Key { get; private set; }

        public object ItemContext { get; private set; }

        public bool IsPlaceholder { get; set; }
        public bool IsDragSource { get; set; }

        public bool IsPlaylist { get; set; }
        public bool IsMarked { get; set; }
        public bool IsFacesGroup { get; set; }
        public bool IsAlbum { get; set; }
        public bool IsSmartAlbum { get; set; }
        public bool IsRated { get; set; }

        public bool IsSmartPlaylist { get; set; }
        public bool IsWMPPlaylist { get; set; }
        public bool IsITunesPlaylist { get; set; }

        public ViewModeInfo(string name, string viewMode, object itemContext, string key)
        {
            UIName = name;
            ViewMode = viewMode;
            ItemContext = itemContext;

            Key = key;
        }

        /// <summary>
        /// For a placeholder entry, name, view mode, context and key stay null and only
        /// IsPlaceholder is set.
        /// </summary>
        public ViewModeInfo()
        {
            IsPlaceholder = true;
        }

        /// <summary>
        /// This hook has an empty body, so subclasses may override it.
        /// </summary>
        public virtual void OnActivated()
        {
        }
    }

    public abstract class CountableViewModeInfo : ViewModeInfo
    {
        /// <summary>
        /// The constructor name is kept because UIName gets overwritten with the count appended.
        /// Formatting from Name each time gives "Beach (5)" rather than "Beach (3) (5)".
        /// </summary>
        protected string Name { get; private set; }

        /// <summary>
        /// This is resolved on every access, and it is the adapter that the counting work is queued
        /// on.
        /// </summary>
        protected static LibraryAdapter LibraryAdapter
        {
            get
            {
                return Ellemex.MediaLibrary.MediaLibraries.LocalLibrary;
            }
        }

        public virtual bool IsUpdatable
        {
            get
            {
                return true;
            }
        }

        protected CountableViewModeInfo(string name, string viewMode, object itemContext, string key)
            : base(name, viewMode, itemContext, key)
        {
            Name = name;
        }

        /// <summary>
        /// Only PlaylistViewModeInfo uses the flag. The marked, person-group and smart-album counts
        /// ignore it.
        /// </summary>
        public abstract void RecalculateCount(bool hideOfflineFiles);
    }

    public class PlaylistViewModeInfo : CountableViewModeInfo
    {
        protected long Id { get; private set; }

        protected IEnumerable<MediaKind> MediaKinds { get; private set; }

        public PlaylistViewModeInfo(string name, string viewMode, object itemContext, string key, long id, IEnumerable<MediaKind> mediaKinds)
            : base(name, viewMode, itemContext, key)
        {
            Id = id;
            MediaKinds = mediaKinds;
        }

        public override void RecalculateCount(bool hideOfflineFiles)
        {
            GetPlaylistItemsCount(hideOfflineFiles);
        }

        private void GetPlaylistItemsCount(bool hideOfflineFiles)
        {
            LibraryAdapter.BeginInvoke(
                (mediaLib) =>
                    {
                        // The sequence is lazy, so MediaKinds is read when the query is
                        // enumerated, inside this callback.
                        var ids = MediaKinds.Select(item => item.ToString());
                        // Playlist entities are refreshed before the count query runs.
                        mediaLib.Entities.RefreshEntities(Ellemex.Framework.SmmContracts.Entities.EntityTypes.Playlist);

                        // Hidden offline files use the plain view mode as the key. Otherwise a
                        // suffix is added: view mode "PL7" becomes "PL7$ViewAllMode$".
                        string key = hideOfflineFiles ? ViewMode : ViewMode + "$ViewAllMode$";
                        if (!MiniHubConfiguration.PlaylistModeDict.ContainsKey(key))
                        {
                            // With no stored mode for the key, a question mark stands in for the
                            // number, for example "Road trip (?)".
                            UIName = string.Format(CultureInfo.CurrentCulture, "{0} ({1})", Name, "?");
                        }
                        else
                        {
                            PlaylistMode playlist = MiniHubConfiguration.PlaylistModeDict[key];

                            var countingFlags = MediaQueryFlags.AddLookupFetch | MediaQueryFlags.NoInitialTransaction | MediaQueryFlags.UseFilterQuery;
                            int count = 0;
                            // If CountPlaylistItem throws, count stays 0, and the finally block
                            // still writes "Name (0)".
                            try
                            {
                                count = mediaLib.Tracks.CountPlaylistItem(Id, ids, playlist.GenerateIncludeOption(mediaLib), countingFlags);
                            }
                            catch
                            {
                            }
                            finally
                            {
                                UIName = string.Format(CultureInfo.CurrentCulture, "{0} ({1})", Name, count);
                            }
                        }

                        // UIName was assigned inside the library callback. The change notification
                        // is posted through Dispatcher rather than raised here.
                        Dispatcher.BeginInvoke(new Action(() => ReportPropertyChanged("UIName")));
                    });
        }
    }

    public class MarkedViewModeInfo : CountableViewModeInfo
    {
        protected IEnumerable<MediaKind> MediaKinds { get; private set; }

        public MarkedViewModeInfo(string name, string viewMode, object itemContext, string key, IEnumerable<MediaKind> mediaKinds)
            : base(name, viewMode, itemContext, key)
        {
            MediaKinds = mediaKinds;
        }

        public override void RecalculateCount(bool hideOfflineFiles)
        {
            GetMarkedCount(hideOfflineFiles);
        }

        private void GetMarkedCount(bool hideOfflineFiles)
        {
            // ToArray materializes the strings before the work is queued, so MediaKinds is read on
            // the calling thread and not inside the callback.
            var mediaKindStrings = MediaKinds.Select(item => item.ToString()).ToArray();
            LibraryAdapter.BeginInvoke(
                (mediaLib) =>
                    {
                        mediaLib.Entities.RefreshEntities(Ellemex.Framework.SmmContracts.Entities.EntityTypes.Playlist);

                        var countingFlags = MediaQueryFlags.AddLookupFetch | MediaQueryFlags.NoInitialTransaction | MediaQueryFlags.UseFilterQuery;
                        // The count uses the fixed marked-playlist id with no include option,
                        // filtered only by media kind.
                        int count = mediaLib.Tracks.CountPlaylistItem(Playlist.MarkedPlaylistId, mediaKindStrings, null, countingFlags);
                        UIName = string.Format(CultureInfo.CurrentCulture, "{0} ({1})", Name, count);
                        Dispatcher.BeginInvoke(new Action(() => ReportPropertyChanged("UIName")));
                    });
        }
    }
    
    public class PersonGroupViewModeInfo : CountableViewModeInfo
    {
        protected long Id { get; private set; }

        public PersonGroupViewModeInfo(string name, string viewMode, object itemContext, string key, long id)
            : base(name, viewMode, itemContext, key)
        {
            Id = id;
        }

        public override void RecalculateCount(bool hideOfflineFiles)
        {
            GetFacesCount();
        }

        private void GetFacesCount()
        {
            LibraryAdapter.BeginInvoke(
                (mediaLib) =>
                    {
                        // The query joins this group's person links to the faces of those persons,
                        // keeps faces whose StateInternal is 6, and counts them. A person with
                        // three such faces adds three.
                        int count = (from groupPerson in mediaLib.Entities.FaceGroupPerson2
                                     where groupPerson.FKGroup == Id
                                     from face in mediaLib.Entities.Face2
                                     where groupPerson.FKPerson == face.FKPerson && face.StateInternal == 6
                                     select face.PKFace).Count();
                        UIName = string.Format(CultureInfo.CurrentCulture, "{0} ({1})", Name, count);
                        Dispatcher.BeginInvoke(new Action(() => ReportPropertyChanged("UIName")));
                    });
        }
    }

    public class SmartAlbumViewModeInfo : CountableViewModeInfo
    {
        public override bool IsUpdatable
        {
            get
            {
                return true;
            }
        }

        public SmartAlbumViewModeInfo(string name, string viewMode, object itemContext, string key)
            : base(name, viewMode, itemContext, key)
        {
            // A MiniHubSmartAlbum context gets a reference back to this entry. Any other context,
            // or null, is left as it is.
            var smartAlbum = itemContext as MiniHubSmartAlbum;
            if (smartAlbum != null)
            {
                smartAlbum.ViewModeInfo = this;
            }
        }

        public override void RecalculateCount(bool hideOfflineFiles)
        {
            GetItemsCount();
        }

        private void GetItemsCount()
        {
            // This looks up the view model exported under this entry's ViewMode. If it is not a
            // SmartAlbumViewModelBase, the name shows a count of 0.
            var smartAlbum = CompositionHelper.Default.Container.GetExportedValue<ViewModelBase>(ViewMode) as SmartAlbumViewModelBase;
            if (smartAlbum == null)
            {
                UIName = string.Format(CultureInfo.CurrentCulture, "{0} ({1})", Name, 0);
                Dispatcher.BeginInvoke(new Action(() => ReportPropertyChanged("UIName")));

                return;
            }

            // The view model's current ItemContext is read inside the Dispatcher callback. It is
            // then passed together with this entry's context to GetItemsCount inside the library
            // callback.
            Dispatcher.BeginInvoke(new Action(() =>
                {
                    object oldContext = smartAlbum.ItemContext;
                    var newContext = ItemContext;
                    LibraryAdapter.BeginInvoke((mediaLibrary) =>
                        {
                            UIName = string.Format(CultureInfo.CurrentCulture, "{0} ({1})", Name, smartAlbum.GetItemsCount(mediaLibrary, oldContext, newContext));
                            Dispatcher.BeginInvoke(new Action(() => ReportPropertyChanged("UIName")));
                        });
                }));
        }

        /// <summary>
        /// Sets the shown count directly without querying the library. The notification still goes
        /// through Dispatcher.
        /// </summary>
        public void SetItemsCount(int itemsCount)
        {
            UIName = string.Format(CultureInfo.CurrentCulture, "{0} ({1})", Name, itemsCount);
            Dispatcher.BeginInvoke(new Action(() => ReportPropertyChanged("UIName")));
        }
    }
}
