using System;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Linq;
using System.Runtime.Serialization;
using Ellemex.Framework.MediaLibrary.Helper;

namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// Represents an Entity of type Playlist (albums, burn lists and marked lists).
    /// </summary>
    [DataContract(IsReference = true)]
    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("EdmxTool", "1.0.0.0")]
    [EdmEntityTypeAttribute(NamespaceName="Model", Name="Playlist")]
    public class Playlist : EntityBase
    {
        /// <summary>
        /// Stands for the marked list of the media kinds a query is asked for (each kind has its
        /// own marked list); no stored playlist has this key.
        /// </summary>
        public const long MarkedPlaylistId = -1;

        #region Factory

        /// <summary>
        /// Creates a playlist and adds it to the context (saved with the next Save).
        /// </summary>
        public static Playlist CreateNewPlaylist(Entities entities, string name, PlaylistType playlistType, AlbumSortingMode sortingMode)
        {
            if (entities == null) throw new ArgumentNullException("entities");
            Playlist playlist = new Playlist();
            playlist.Name = name;
            playlist.TypeAsNumber = (int)playlistType;
            playlist.SortingModeAsNumber = (int)sortingMode;
            entities.AddToPlaylist(playlist);
            return playlist;
        }

        #endregion

        #region Primitive Properties

        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public long PKPlaylist
        {
            get
            {
                return _PKPlaylist;
            }
            set
            {
                if (_PKPlaylist != value)
                {
                    this.ReportPropertyChanging("PKPlaylist");
                    _PKPlaylist = StructuralObject.SetValidValue(value, "PKPlaylist");
                    this.ReportPropertyChanged("PKPlaylist");
                }
            }
        }
        private long _PKPlaylist;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                this.ReportPropertyChanging("Name");
                _Name = StructuralObject.SetValidValue(value, true, "Name");
                this.ReportPropertyChanged("Name");
            }
        }
        private string _Name;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public int TypeAsNumber
        {
            get
            {
                return _TypeAsNumber;
            }
            set
            {
                this.ReportPropertyChanging("TypeAsNumber");
                _TypeAsNumber = StructuralObject.SetValidValue(value, "TypeAsNumber");
                this.ReportPropertyChanged("TypeAsNumber");
            }
        }
        private int _TypeAsNumber;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public int SortingModeAsNumber
        {
            get
            {
                return _SortingModeAsNumber;
            }
            set
            {
                this.ReportPropertyChanging("SortingModeAsNumber");
                _SortingModeAsNumber = StructuralObject.SetValidValue(value, "SortingModeAsNumber");
                this.ReportPropertyChanged("SortingModeAsNumber");
            }
        }
        private int _SortingModeAsNumber;

        #endregion

        public PlaylistType PlaylistType
        {
            get { return (PlaylistType)TypeAsNumber; }
        }

        public AlbumSortingMode SortingMode
        {
            get { return (AlbumSortingMode)SortingModeAsNumber; }
            set { SortingModeAsNumber = (int)value; }
        }

        /// <summary>
        /// Changes the kind of the list; with <paramref name="save"/> the change is saved at once.
        /// </summary>
        public void SetType(PlaylistType playlistType, bool save)
        {
            TypeAsNumber = (int)playlistType;
            if (save)
            {
                MediaLibrary.Save(true);
            }
        }

        /// <summary>
        /// Takes a file out of its list.
        /// </summary>
        public static void RemoveFile(PlaylistFile playlistFile)
        {
            PlaylistFile.Delete(playlistFile);
        }

        /// <summary>
        /// Changes the kind of the list (by its number) without saving.
        /// </summary>
        public void SetPlaylistType(int playlistType)
        {
            TypeAsNumber = playlistType;
        }

        /// <summary>
        /// Appends a file to the end of the list. A list that was just created is saved first,
        /// because its entries refer to it by key.
        /// </summary>
        public PlaylistFile AddFile(long fileKey)
        {
            if (PKPlaylist == 0)
            {
                MediaLibrary.Save(true);
            }

            long key = PKPlaylist;
            var positions = Context.PlaylistFile.Where(item => item.FKPlaylist == key).Select(item => item.Position).ToList();
            positions.AddRange(Context.ObjectStateManager.GetObjectStateEntries(System.Data.Entity.EntityState.Added)
                .Select(entry => entry.Entity).OfType<PlaylistFile>().Where(item => item.FKPlaylist == key).Select(item => item.Position));
            int position = positions.Count == 0 ? 1 : positions.Max() + 1;
            return PlaylistFile.CreateNewPlaylistFile(Context, this, fileKey, position);
        }

        /// <summary>
        /// Appends the files to the end of the list, in the given order.
        /// </summary>
        public void AddFiles(System.Collections.Generic.IEnumerable<long> fileKeys)
        {
            if (fileKeys == null) throw new ArgumentNullException("fileKeys");
            foreach (long fileKey in fileKeys)
            {
                AddFile(fileKey);
            }
        }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} PKPlaylist:{1} Type:{2}",
                                 StringOrNull(Name), PKPlaylist, TypeAsNumber);
        }
    }
}
