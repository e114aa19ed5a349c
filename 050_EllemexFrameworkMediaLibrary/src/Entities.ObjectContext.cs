using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core;
using System.Data.Entity.Core.Objects;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using Ellemex.Framework.MediaLibrary.Helper;
using System.Data.SQLite;



namespace Ellemex.Framework.MediaLibrary
{
	[System.CodeDom.Compiler.GeneratedCode("EdmxTool", "1.0.0.0")]
	public partial class Entities : ObjectContext
	{
		#region Fields

		int saveChangesAccessCounter;

		MediaLibrary mediaLibrary;
		ObjectSet<Drive> _Drive;
		ObjectSet<File> _File;
		ObjectSet<Folder> _Folder;
	    ObjectSet<Playlist> _Playlist;
		ObjectSet<PlaylistFile> _PlaylistFile;
		ObjectSet<Slideshow> _Slideshow;
		ObjectSet<SlideshowFile> _SlideshowFile;
		ObjectSet< FileGroupedByMediaKindView> _FileGroupedByMediaKindView;
        ObjectSet<FolderConfiguration> _FolderConfiguration;
		ObjectSet<Configuration> _Configuration;
		ObjectSet<Property> _Property;
		ObjectSet<Face> _Face;
		ObjectSet<Person> _Person;
		ObjectSet<FaceGroup> _FaceGroup;
		ObjectSet<FaceGroupPerson> _FaceGroupPerson;
		ObjectSet<Tag> _Tag;
		ObjectSet<FileTag> _FileTag;
		ObjectSet<FileTag2> _FileTag2;
		ObjectSet<SmartAlbum> _SmartAlbum;
		ObjectSet<SmartAlbumTag> _SmartAlbumTag;
        ObjectSet<Place> _Place;
        ObjectSet<PlaceFile> _PlaceFile;
        ObjectSet<SceneTag> _SceneTag;
        ObjectSet<SceneTagFile> _SceneTagFile;
        ObjectSet<Share> _Share;
        ObjectSet<ShareFile> _ShareFile;
		ObjectSet<MovieAndTVShow> _MovieAndTVShow;
        ObjectSet<MovieAndTVShowFile> _MovieAndTVShowFile;
        ObjectSet<TVShowSeason> _TVShowSeason;
        ObjectSet<TVShowEpisode> _TVShowEpisode;
        
        ObjectSet<Face2> _Face2;
        ObjectSet<Person2> _Person2;
        ObjectSet<FaceGroup2> _FaceGroup2;
        ObjectSet<FaceGroupPerson2> _FaceGroupPerson2;


		#endregion

		#region Properties
        public MediaLibrary MediaLibrary
        {
            get
            {
                return mediaLibrary;
            }
            internal set
            {
                mediaLibrary = value;
                OnMediaLibrarySet();
            }
        }
        #endregion

		#region Save updates

		[SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506")]
		internal void Save(bool isReportChange, StartWriteBack startWriteBack = StartWriteBack.No, bool reportImmediately = true)
		{
            try
            {
                Interlocked.Increment(ref saveChangesAccessCounter);

                //-- deleted child entities must also be deleted
                foreach (var itemToDelete in ObjectStateManager.GetObjectStateEntries(EntityState.Deleted))
                {
                    var baseItemToDelete = itemToDelete.Entity as EntityBase;
                    if (baseItemToDelete != null && !baseItemToDelete.IsDeleted)
                    {
                        baseItemToDelete.IsDeleted = true;
                    }
                }

                IEnumerable<ObjectStateEntry> modifiedObjects = ObjectStateManager.GetObjectStateEntries(
                    EntityState.Modified |
                    EntityState.Added |
                    EntityState.Deleted
                    );

                if (!modifiedObjects.Any())
                    return;

                ILookup<Type, ObjectStateEntry> stateEntriesPerType = modifiedObjects.ToLookup(stateEntry => stateEntry.Entity.GetType());

                ModificationsCollection modifications = new ModificationsCollection(stateEntriesPerType, MediaLibrary,
                                                                                    MediaLibrary.ReportImmediately ? (bool?)null : reportImmediately);

                var timeAfterTryToSaveEnds = DateTime.Now;
                bool triedToSave = false;
                int numberOfTriesLeft = modifiedObjects.Count();
                while (triedToSave || numberOfTriesLeft > 0)
                {
                    if (!triedToSave)
                    {
                        numberOfTriesLeft--;
                    }

                    try
                    {
                        base.SaveChanges();
                        break;
                    }
                    catch (OptimisticConcurrencyException ex)
                    {
                        triedToSave = false;

                        if (ex.StateEntries.Count == 0)
                        {
                            Trace.TraceError(@"Optimistic concurrency issue cannot be resolved.");
                            throw;
                        }

                        var stateEntry = ex.StateEntries[0];

                        RemoveEntityFromContextAndCleanupReportedFilesAndLogException(modifications, stateEntry, ex);
                    }
                    catch (UpdateException ex)
                    {
                        triedToSave = false;

                        var stateEntry = ex.StateEntries[0];

                        RemoveEntityFromContextAndCleanupReportedFilesAndLogException(modifications, stateEntry, ex);
                    }
                    catch (SQLiteException ex)
                    {
                        if (ex.ResultCode == SQLiteErrorCode.Busy)
                        {
                            if (!triedToSave)
                            {
                                timeAfterTryToSaveEnds = DateTime.Now.AddMinutes(3);
                                triedToSave = true;
                            }
                            else
                            {
                                if (timeAfterTryToSaveEnds > DateTime.Now)
                                {
                                    Thread.Sleep(100);
                                }
                                else
                                {
                                    throw;
                                }
                            }
                        }
                        else
                        {
                            DiskFullHandler.HandleIfDiskFullException(ex);
                        }
                    }
                    catch (Exception ex)
                    {
                        Ellemex.Framework.MediaLibrary.Helper.MHStackTrace.Instance.Trace(ex);
                        if (numberOfTriesLeft <= 0)
                            throw;
                    }
                }

                MediaLibrary.LastUpdate = DateTime.Now;

                if (isReportChange)
                    modifications.ReportChanges(MediaLibrary.LastUpdate, startWriteBack);
            }
            finally
            {
                Interlocked.Decrement(ref saveChangesAccessCounter);
            }
        }

        static void RemoveEntityFromContextAndCleanupReportedFilesAndLogException(ModificationsCollection modifications,
                                                                                  ObjectStateEntry stateEntry,
                                                                                  Exception exception)
        {
            modifications.Remove(stateEntry.Entity, stateEntry.State);

            File fileToDelete = null;
            try
            {
                fileToDelete = stateEntry.Entity as File;
            }
            catch (InvalidOperationException)
            {
                // swallow exception that occurs when meta data information for stateEntry.Entity could not be found in ObjectStateManager
            }
            EntityState state = stateEntry.State;

            EntityBase.RemoveFromContext(stateEntry);

            try
            {
                if (fileToDelete != null && exception != null)
                {
                    Trace.TraceInformation("Database update failed: {0}", exception.Message);
                    Trace.TraceInformation("Exception callstack: {0}", exception.ToString());
                    Trace.TraceInformation("Exception operation: File {0} {1}{2}{3}{4}",
                        state, fileToDelete.Folder.Drive.DriveName,
                        fileToDelete.Folder.FolderName, fileToDelete.FileName, fileToDelete.Extension);
                }
            }
            catch (NullReferenceException nr)
            {
                Trace.TraceInformation("Exception logging failed: {0}", nr.Message);
            }
        }
        #endregion
        #region SaveChanges SM21
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic",
            Justification = "We need to override the base member.")]
        public new int SaveChanges()
        {
            throw new NotImplementedException("You must call Save(), not SaveChanges()!");
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "acceptChangesDuringSave",
            Justification = "We need to override the base member.")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic",
            Justification = "We need to override the base member.")]
        public new int SaveChanges(bool acceptChangesDuringSave)
        {
            throw new NotImplementedException("You must call Save(), not SaveChanges()!");
        }

        #endregion

        #region Locking
        public bool CheckAccess()
        {
            return MediaLibrary.CheckAccess();
        }

        [Conditional("DEBUG")]
        public void VerifyAccess()
        {
            MediaLibrary.VerifyAccess();
        }
        #endregion
        #region Instance Management

        void OnMediaLibrarySet()
        {
        }

        #endregion

        #region Initialization
		public Entities()
			: base("name=Entities", "Entities")
		{
			this.OnContextCreated();
		}

		public Entities(string connectionString)
			: base(connectionString, "Entities")
		{
			this.OnContextCreated();
		}

		public Entities(System.Data.Entity.Core.EntityClient.EntityConnection connection)
			: base(connection, "Entities")
		{
			this.OnContextCreated();
		}

		private void OnContextCreated()
		{
			this.SavingChanges += (sender, e) =>
			{

			};
		}

		#endregion

		#region ObjectSet Properties

		
		public ObjectSet<Drive> Drive
		{
			get
			{
				if (this._Drive == null)
				{
					this._Drive = base.CreateObjectSet<Drive>("Drive");
				}
				return this._Drive;
			}
		}

		public ObjectSet<File> File
		{
			get
			{
				if (this._File == null)
				{
					this._File = base.CreateObjectSet<File>("File");
				}
				return this._File;
			}
		}

		public ObjectSet<Folder> Folder
		{
			get
			{
				if (this._Folder == null)
				{
					this._Folder = base.CreateObjectSet<Folder>("Folder");
				}
				return this._Folder;
			}
		}
        
		public ObjectSet<Playlist> Playlist
		{
			get
			{
				if ((this._Playlist == null))
				{
					this._Playlist = base.CreateObjectSet<Playlist>("Playlist");
				}
				return this._Playlist;
			}
		}
        
		public ObjectSet<PlaylistFile> PlaylistFile
		{
			get
			{
				if ((this._PlaylistFile == null))
				{
					this._PlaylistFile = base.CreateObjectSet<PlaylistFile>("PlaylistFile");
				}
				return this._PlaylistFile;
			}
		}
        
		public ObjectSet<Slideshow> Slideshow
		{
			get
			{
				if ((this._Slideshow == null))
				{
					this._Slideshow = base.CreateObjectSet<Slideshow>("Slideshow");
				}
				return this._Slideshow;
			}
		}
        
		public ObjectSet<SlideshowFile> SlideshowFile
		{
			get
			{
				if ((this._SlideshowFile == null))
				{
					this._SlideshowFile = base.CreateObjectSet<SlideshowFile>("SlideshowFile");
				}
				return this._SlideshowFile;
			}
		}
        
		internal ObjectSet<FileGroupedByMediaKindView> FileGroupedByMediaKindView
		{
			get
			{
				if ((this._FileGroupedByMediaKindView == null))
				{
					this._FileGroupedByMediaKindView = base.CreateObjectSet<FileGroupedByMediaKindView>("FileGroupedByMediaKindView");
				}
				return this._FileGroupedByMediaKindView;
			}
		}
        
		internal ObjectSet<FolderConfiguration> FolderConfiguration
		{
			get
			{
				if ((this._FolderConfiguration == null))
				{
					this._FolderConfiguration = base.CreateObjectSet<FolderConfiguration>("FolderConfiguration");
				}
				return this._FolderConfiguration;
			}
		}
        
		public ObjectSet<Configuration> Configuration
		{
			get
			{
				if ((this._Configuration == null))
				{
					this._Configuration = base.CreateObjectSet<Configuration>("Configuration");
				}
				return this._Configuration;
			}
		}

		internal ObjectSet<Property> Property
		{
			get
			{
				if ((this._Property == null))
				{
					this._Property = base.CreateObjectSet<Property>("Property");
				}
				return this._Property;
			}
		}

		public ObjectSet<Face> Face
		{
			get
			{
				if ((this._Face == null))
				{
					this._Face = base.CreateObjectSet<Face>("Face");
				}
				return this._Face;
			}
		}

		public ObjectSet<Person> Person
		{
			get
			{
				if ((this._Person == null))
				{
					this._Person = base.CreateObjectSet<Person>("Person");
				}
				return this._Person;
			}
		}

		public ObjectSet<FaceGroup> FaceGroup
		{
			get
			{
				if ((this._FaceGroup == null))
				{
					this._FaceGroup = base.CreateObjectSet<FaceGroup>("FaceGroup");
				}
				return this._FaceGroup;
			}
		}

		public ObjectSet<FaceGroupPerson> FaceGroupPerson
		{
			get
			{
				if ((this._FaceGroupPerson == null))
				{
					this._FaceGroupPerson = base.CreateObjectSet<FaceGroupPerson>("FaceGroupPerson");
				}
				return this._FaceGroupPerson;
			}
		}

		public ObjectSet<Tag> Tag
		{
			get
			{
				if ((this._Tag == null))
				{
					this._Tag = base.CreateObjectSet<Tag>("Tag");
				}
				return this._Tag;
			}
		}

		public ObjectSet<FileTag> FileTag
		{
			get
			{
				if ((this._FileTag == null))
				{
					this._FileTag = base.CreateObjectSet<FileTag>("FileTag");
				}
				return this._FileTag;
			}
		}

		public ObjectSet<FileTag2> FileTag2
		{
			get
			{
				if ((this._FileTag2 == null))
				{
					this._FileTag2 = base.CreateObjectSet<FileTag2>("FileTag2");
				}
				return this._FileTag2;
			}
		}

        public ObjectSet<SmartAlbum> SmartAlbum
        {
			get
			{
				if ((this._SmartAlbum == null))
				{
					this._SmartAlbum = base.CreateObjectSet<SmartAlbum>("SmartAlbum");
				}
				return this._SmartAlbum;
			}
		}

		public ObjectSet<SmartAlbumTag> SmartAlbumTag
		{
			get
			{
				if ((this._SmartAlbumTag == null))
				{
					this._SmartAlbumTag = base.CreateObjectSet<SmartAlbumTag>("SmartAlbumTag");
				}
				return this._SmartAlbumTag;
			}
		}

		public ObjectSet<Place> Place
		{
			get
			{
				if ((this._Place == null))
				{
					this._Place = base.CreateObjectSet<Place>("Place");
				}
				return this._Place;
			}
		}

		public ObjectSet<PlaceFile> PlaceFile
		{
			get
			{
				if ((this._PlaceFile == null))
				{
					this._PlaceFile = base.CreateObjectSet<PlaceFile>("PlaceFile");
				}
				return this._PlaceFile;
			}
		}

		public ObjectSet<SceneTag> SceneTag
		{
			get
			{
				if ((this._SceneTag == null))
				{
					this._SceneTag = base.CreateObjectSet<SceneTag>("SceneTag");
				}
				return this._SceneTag;
			}
		}

		public ObjectSet<SceneTagFile> SceneTagFile
		{
			get
			{
				if ((this._SceneTagFile == null))
				{
					this._SceneTagFile = base.CreateObjectSet<SceneTagFile>("SceneTagFile");
				}
				return this._SceneTagFile;
			}
		}

		public ObjectSet<Share> Share
		{
			get
			{
				if ((this._Share == null))
				{
					this._Share = base.CreateObjectSet<Share>("Share");
				}
				return this._Share;
			}
		}

		public ObjectSet<ShareFile> ShareFile
		{
			get
			{
				if ((this._ShareFile == null))
				{
					this._ShareFile = base.CreateObjectSet<ShareFile>("ShareFile");
				}
				return this._ShareFile;
			}
		}

		public ObjectSet<MovieAndTVShow> MovieAndTVShow
		{
			get
			{
				if ((this._MovieAndTVShow == null))
				{
					this._MovieAndTVShow = base.CreateObjectSet<MovieAndTVShow>("MovieAndTVShow");
				}
				return this._MovieAndTVShow;
			}
		}

		public ObjectSet<MovieAndTVShowFile> MovieAndTVShowFile
		{
			get
			{
				if ((this._MovieAndTVShowFile == null))
				{
					this._MovieAndTVShowFile = base.CreateObjectSet<MovieAndTVShowFile>("MovieAndTVShowFile");
				}
				return this._MovieAndTVShowFile;
			}
		}

		public ObjectSet<TVShowSeason> TVShowSeason
		{
			get
			{
				if ((this._TVShowSeason == null))
				{
					this._TVShowSeason = base.CreateObjectSet<TVShowSeason>("TVShowSeason");
				}
				return this._TVShowSeason;
			}
		}

		public ObjectSet<TVShowEpisode> TVShowEpisode
		{
			get
			{
				if ((this._TVShowEpisode == null))
				{
					this._TVShowEpisode = base.CreateObjectSet<TVShowEpisode>("TVShowEpisode");
				}
				return this._TVShowEpisode;
			}
		}

        public ObjectSet<Face2> Face2
		{
			get
			{
				if ((this._Face2 == null))
				{
					this._Face2 = base.CreateObjectSet<Face2>("Face2");
				}
				return this._Face2;
			}
		}

		public ObjectSet<Person2> Person2
		{
			get
			{
				if ((this._Person2 == null))
				{
					this._Person2 = base.CreateObjectSet<Person2>("Person2");
				}
				return this._Person2;
			}
		}

		public ObjectSet<FaceGroup2> FaceGroup2
		{
			get
			{
				if ((this._FaceGroup2 == null))
				{
					this._FaceGroup2 = base.CreateObjectSet<FaceGroup2>("FaceGroup2");
				}
				return this._FaceGroup2;
			}
		}

		public ObjectSet<FaceGroupPerson2> FaceGroupPerson2
		{
			get
			{
				if ((this._FaceGroupPerson2 == null))
				{
					this._FaceGroupPerson2 = base.CreateObjectSet<FaceGroupPerson2>("FaceGroupPerson2");
				}
				return this._FaceGroupPerson2;
			}
		}

		#endregion

		#region AddTo Methods

		public void AddToDrive(Drive drive)
		{
			base.AddObject("Drive", drive);
		}

        public void AddToFile(File file)
		{
			base.AddObject("File", file);
		}

		public void AddToFolder(Folder folder)
		{
			base.AddObject("Folder", folder);
		}

        public void AddToPlaylist(Playlist playlist)
		{
			base.AddObject("Playlist", playlist);
		}

        public void AddToPlaylistFile(PlaylistFile playlistFile)
		{
			base.AddObject("PlaylistFile", playlistFile);
		}

		public void AddToSlideshow(Slideshow slideshow)
		{
			base.AddObject("Slideshow", slideshow);
		}

        public void AddToSlideshowFile(SlideshowFile slideshowFile)
		{
			base.AddObject("SlideshowFile", slideshowFile);
		}

        internal void AddToFileGroupedByMediaKindView(FileGroupedByMediaKindView fileGroupedByMediaKindView)
		{
			base.AddObject("FileGroupedByMediaKindView", fileGroupedByMediaKindView);
		}

        internal void AddToFolderConfiguration(FolderConfiguration folderConfiguration)
		{
			base.AddObject("FolderConfiguration", folderConfiguration);
		}

        public void AddToConfiguration(Configuration configuration)
		{
			base.AddObject("Configuration", configuration);
		}

        public void AddToProperty(Property property)
		{
			base.AddObject("Property", property);
		}

        public void AddToFace(Face face)
		{
			base.AddObject("Face", face);
		}

        public void AddToPerson(Person person)
		{
			base.AddObject("Person", person);
		}

        public void AddToFaceGroup(FaceGroup faceGroup)
		{
			base.AddObject("FaceGroup", faceGroup);
		}

        public void AddToFaceGroupPerson(FaceGroupPerson faceGroupPerson)
		{
			base.AddObject("FaceGroupPerson", faceGroupPerson);
		}

        public void AddToTag(Tag tag)
		{
			base.AddObject("Tag", tag);
		}

        public void AddToFileTag(FileTag fileTag)
		{
			base.AddObject("FileTag", fileTag);
		}

        public void AddToFileTag2(FileTag2 fileTag2)
		{
			base.AddObject("FileTag2", fileTag2);
		}

        public void AddToSmartAlbum(SmartAlbum smartAlbum)
        {
			base.AddObject("SmartAlbum", smartAlbum);
		}

        public void AddToSmartAlbumTag(SmartAlbumTag smartAlbumTag)
		{
			base.AddObject("SmartAlbumTag", smartAlbumTag);
		}

		public void AddToPlace(Place place)
		{
			base.AddObject("Place", place);
		}

		public void AddToPlaceFile(PlaceFile placeFile)
		{
			base.AddObject("PlaceFile", placeFile);
		}

		public void AddToSceneTag(SceneTag sceneTag)
		{
			base.AddObject("SceneTag", sceneTag);
		}

		public void AddToSceneTagFile(SceneTagFile sceneTagFile)
		{
			base.AddObject("SceneTagFile", sceneTagFile);
		}

		public void AddToShare(Share share)
		{
			base.AddObject("Share", share);
		}

		public void AddToShareFile(ShareFile shareFile)
		{
			base.AddObject("ShareFile", shareFile);
		}

		public void AddToMovieAndTVShow(MovieAndTVShow movieAndTVShow)
		{
			base.AddObject("MovieAndTVShow", movieAndTVShow);
		}

		public void AddToMovieAndTVShowFile(MovieAndTVShowFile movieAndTVShowFile)
		{
			base.AddObject("MovieAndTVShowFile", movieAndTVShowFile);
		}

		public void AddToTVShowSeason(TVShowSeason tVShowSeason)
		{
			base.AddObject("TVShowSeason", tVShowSeason);
		}

		public void AddToTVShowEpisode(TVShowEpisode tVShowEpisode)
		{
			base.AddObject("TVShowEpisode", tVShowEpisode);
		}

		public void AddToFace2(Face2 face2)
		{
			base.AddObject("Face2", face2);
		}

		public void AddToPerson2(Person2 person2)
		{
			base.AddObject("Person2", person2);
		}

		public void AddToFaceGroup2(FaceGroup2 faceGroup2)
		{
			base.AddObject("FaceGroup2", faceGroup2);
		}

		public void AddToFaceGroupPerson2(FaceGroupPerson2 faceGroupPerson2)
		{
			base.AddObject("FaceGroupPerson2", faceGroupPerson2);
		}

		#endregion
	}
}
