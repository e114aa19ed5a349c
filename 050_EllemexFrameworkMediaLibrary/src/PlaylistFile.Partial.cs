using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;
using Ellemex.Framework.MediaLibrary.Helper;


namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// Represents an Entity of type PlaylistFile.
    /// </summary>
    [DataContract(IsReference = true)]
    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("EdmxTool", "1.0.0.0")]
    [EdmEntityTypeAttribute(NamespaceName="Model", Name="PlaylistFile")]
    public class PlaylistFile : EntityBase
    {
        #region Factory

        /// <summary>
        /// Creates an empty new instance.
        /// </summary>
        /// <param name="pKPlaylistFile">Initial value of the PKPlaylistFile property.</param>
        /// <param name="fKPlaylist">Initial value of the FKPlaylist property.</param>
        /// <param name="fKFile">Initial value of the FKFile property.</param>
        /// <param name="position">Initial value of the Position property.</param>
        public static PlaylistFile CreatePlaylistFile(long pKPlaylistFile, long fKPlaylist, long fKFile, int position)
        {
            PlaylistFile playlistFile = new PlaylistFile();
            playlistFile.PKPlaylistFile = pKPlaylistFile;
            playlistFile.FKPlaylist = fKPlaylist;
            playlistFile.FKFile = fKFile;
            playlistFile.Position = position;
            return playlistFile;
        }

        #endregion

        #region Primitive Properties

        /// <summary>
        /// There are no comments for PKPlaylistFile in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMember]
        public long PKPlaylistFile
        {
            get
            {
                return _PKPlaylistFile;
            }
            set
            {
                if (_PKPlaylistFile != value)
                {
                    this.ReportPropertyChanging("PKPlaylistFile");
                    _PKPlaylistFile = StructuralObject.SetValidValue(value, "PKPlaylistFile");
                    this.ReportPropertyChanged("PKPlaylistFile");
                }
            }
        }
        private long _PKPlaylistFile;

        /// <summary>
        /// There are no comments for FKPlaylist in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember]
        public long FKPlaylist
        {
            get
            {
                return _FKPlaylist;
            }
            set
            {
                this.ReportPropertyChanging("FKPlaylist");
                _FKPlaylist = StructuralObject.SetValidValue(value, "FKPlaylist");
                this.ReportPropertyChanged("FKPlaylist");
            }
        }
        private long _FKPlaylist;
        
        /// <summary>
        /// There are no comments for FKFile in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember]
        public long FKFile
        {
            get
            {
                return _FKFile;
            }
            set
            {
                this.ReportPropertyChanging("FKFile");
                _FKFile = StructuralObject.SetValidValue(value, "FKFile");
                this.ReportPropertyChanged("FKFile");
            }
        }
        private long _FKFile;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember]
        public int Position
        {
            get
            {
                return _Position;
            }
            set
            {
                this.ReportPropertyChanging("Position");
                _Position = StructuralObject.SetValidValue(value, "Position");
                this.ReportPropertyChanged("Position");
            }
        }
        private int _Position;

        #endregion

        #region Navigation Properties

        public PlaylistFile()
            : base()
        {
            this.FKFile = -1;
        }
            
        private File _file = null;
        public File File
        {
            get
            {
                if (this._file == null)
                {
                    this._file = this.LoadFile();
                }
                return _file;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value", "File entity required.");
                }
                if (value.PKFile == 0)
                {
                    throw new ArgumentNullException("value", "File entity must be stored to database first.");
                }
                if (this._file == value)
                {
                    return;
                }
                this.FKFile = value.PKFile;
                this._file = value;
                this.OnPropertyChanged("File");
            }
        }

        private Playlist _playlist = null;
        public Playlist Playlist
        {
            get
            {
                if (this._playlist == null)
                {
                    this._playlist = this.LoadPlaylist();
                }
                return this._playlist;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value", "Playlist entity required.");
                }
                if (value.PKPlaylist == 0)
                {
                    throw new ArgumentNullException("value", "Playlist entity must be stored to database first.");
                }
                if (this._playlist == value)
                {
                    return;
                }
                this.FKPlaylist = value.PKPlaylist;
                this._playlist = value;
                this.OnPropertyChanged("Playlist");
            }
        }

        public void SetPosition(int pos, bool upSyncRequired = true)
        {
            if (this.Position != pos)
            {
                this.Position = pos;
            }
        }

        /// <param name="context">Context</param>
        /// <param name="playlist">playlist</param>
        /// <param name="fileKey">fileKey</param>
        /// <param name="position">position</param>
        public static PlaylistFile CreateNewPlaylistFile(Entities context, Playlist playlist, long fileKey, int position)
        {
            if (playlist == null) throw new ArgumentNullException("playlist");

            PlaylistFile pf = PlaylistFile.CreatePlaylistFile(0, playlist.PKPlaylist, fileKey, position);
            if (context == null) throw new ArgumentNullException("context");
            context.AddToPlaylistFile(pf);
            
            if (playlist.PlaylistType == PlaylistType.PhotoAlbumList || playlist.PlaylistType == PlaylistType.VideoAlbumList)
            {
                TagTypeValue tagType = TagTypeValue.UserPhotoAlbumTag;
                if (playlist.PlaylistType == PlaylistType.VideoAlbumList)
                {
                    tagType = TagTypeValue.UserVideoAlbumTag;
                }
                List<File> listFiles = context.File.Where(file => file.PKFile == pf.FKFile).ToList();
                List<string> tagList = context.Tag.Where(tag => tag.TagName == playlist.Name && tag.TagType == (int)tagType).Select(tag => tag.TagName).ToList();
                Tag.AddTagsToFiles(context.MediaLibrary, listFiles, tagList, tagType);
            }
            return pf;
        }

        /// <param name="context">Context</param>
        /// <param name="playlist">playlist</param>
        /// <param name="fileKey">fileKey</param>
        /// <param name="position">position</param>
        internal static PlaylistFile CreateNewPlaylistFileSimple(Entities context, Playlist playlist, long fileKey, int position)
        {
            if (playlist == null) throw new ArgumentNullException("playlist");

            PlaylistFile pf = PlaylistFile.CreatePlaylistFile(0, playlist.PKPlaylist, fileKey, position);
            if (context == null) throw new ArgumentNullException("context");
            context.AddToPlaylistFile(pf);
            return pf;
        }

        public static void Delete(PlaylistFile playlistFile)
        {
            if (playlistFile == null) throw new ArgumentNullException("playlistFile");

            Entities context = playlistFile.Context;
            try
            {
                if (playlistFile.IsObjectAlive)
                {
                    object entity = context.GetObjectByKey(playlistFile.EntityKey);
                    context.DeleteObject(entity);
                }
            }
            catch (Exception exception)
            {
                MHStackTrace.Instance.Trace(exception);
            }
        }

        internal static IEnumerable<PlaylistFile> LoadAndInitWithFile(Playlist playlist)
        {
            var result = PlaylistFileEntryByPlaylistKeyQuery.Invoke(playlist.Context, playlist.PKPlaylist);
            return result.Select(item => item.PlaylistFile).AsEnumerable();
        }

        static QueryAdapter1<Entities, long, IQueryable<PlaylistFileEntry>> PlaylistFileEntryByPlaylistKeyQuery;
        static QueryAdapter1<Entities, long, IQueryable<Playlist>> PlaylistByKeyQuery;

        private File LoadFile()
        {
            if (this.Context == null)
            {
                throw new InvalidOperationException("Context not set.");
            }
            return File.GetFile(this.Context, this.FKFile);
        }

        private Playlist LoadPlaylist()
        {
            if (this.Context == null)
            {
                throw new InvalidOperationException("Context not set.");
            }
            return PlaylistByKeyQuery.Invoke(this.Context, this.FKPlaylist).First();
            
        }
      #endregion
    }
}
