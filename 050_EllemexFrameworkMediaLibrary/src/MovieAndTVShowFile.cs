namespace Ellemex.Framework.MediaLibrary
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Runtime.Serialization;
    using Ellemex.Framework.MediaLibrary.Helper;
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="Model", Name="MovieAndTVShowFile")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EdmxTool", "1.0.0.0")]
    public class MovieAndTVShowFile : EntityBase
    {
        #region Primitive Properties
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public long PKMovieAndTVShowFile
        {
            get
            {
                return _PKMovieAndTVShowFile;
            }
            set
            {
                if (_PKMovieAndTVShowFile != value)
                {
                    ReportPropertyChanging("PKMovieAndTVShowFile");
                    _PKMovieAndTVShowFile = StructuralObject.SetValidValue(value, "PKMovieAndTVShowFile");
                    ReportPropertyChanged("PKMovieAndTVShowFile");
                }
            }
        }
        private long _PKMovieAndTVShowFile;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public long FKMovieAndTVShow
        {
            get
            {
                return _FKMovieAndTVShow;
            }
            set
            {
                ReportPropertyChanging("FKMovieAndTVShow");
                _FKMovieAndTVShow = StructuralObject.SetValidValue(value, "FKMovieAndTVShow");
                ReportPropertyChanged("FKMovieAndTVShow");
            }
        }
        private long _FKMovieAndTVShow;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public long FKFile
        {
            get
            {
                return _FKFile;
            }
            set
            {
                ReportPropertyChanging("FKFile");
                _FKFile = StructuralObject.SetValidValue(value, "FKFile");
                ReportPropertyChanged("FKFile");
            }
        }
        private long _FKFile;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public string Season
        {
            get
            {
                return _Season;
            }
            set
            {
                ReportPropertyChanging("Season");
                _Season = StructuralObject.SetValidValue(value, true, "Season");
                ReportPropertyChanged("Season");
            }
        }
        private string _Season;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public string Episode
        {
            get
            {
                return _Episode;
            }
            set
            {
                ReportPropertyChanging("Episode");
                _Episode = StructuralObject.SetValidValue(value, true, "Episode");
                ReportPropertyChanged("Episode");
            }
        }
        private string _Episode;

        #endregion

        public static MovieAndTVShowFile CreateNewMovieAndTVShowFile(MovieAndTVShow movieAndTVShow, long fileKey, string season, string episode)
        {
            if (movieAndTVShow == null)
            {
                throw new ArgumentNullException("movieAndTVShow");
            }
            MovieAndTVShowFile movieAndTVShowFile = CreateMovieAndTVShowFile(0, movieAndTVShow.PKMovieAndTVShow, fileKey);
            movieAndTVShowFile.Season = season;
            movieAndTVShowFile.Episode = episode;
            movieAndTVShow.Context.AddToMovieAndTVShowFile(movieAndTVShowFile);
            return movieAndTVShowFile;
        }

        public static void Delete(MovieAndTVShowFile movieAndTVShowFile)
        {
            if (movieAndTVShowFile == null)
            {
                throw new ArgumentNullException("movieAndTVShowFile");
            }

            try
            {
                if (movieAndTVShowFile.IsObjectAlive)
                {
                    object entity = movieAndTVShowFile.Context.GetObjectByKey(movieAndTVShowFile.EntityKey);
                    movieAndTVShowFile.Context.DeleteObject(entity);
                }
            }
            catch(Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
        }

        /// <summary>
        /// Create a new MovieAndTVShowFile object.
        /// </summary>
        /// <param name="pKMovieAndTVShowFile">Initial value of the PKMovieAndTVShowFile property.</param>
        /// <param name="fKMovieAndTVShow">Initial value of the FKMovieAndTVShow property.</param>
        /// <param name="fKFile">Initial value of the FKFile property.</param>
        public static MovieAndTVShowFile CreateMovieAndTVShowFile(long pKMovieAndTVShowFile, long fKMovieAndTVShow, long fKFile)
        {
            MovieAndTVShowFile movieAndTVShowFile = new MovieAndTVShowFile();
            movieAndTVShowFile.PKMovieAndTVShowFile = pKMovieAndTVShowFile;
            movieAndTVShowFile.FKMovieAndTVShow = fKMovieAndTVShow;
            movieAndTVShowFile.FKFile = fKFile;
            return movieAndTVShowFile;
        }
    }
    
    /// <summary>
    /// Class that represents the event arguments used when the MovieAndTVShowFile changes.
    /// </summary>
    public class MovieAndTVShowFileChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor for the MovieAndTVShowFileChangedEventArgs class.
        /// </summary>
        internal MovieAndTVShowFileChangedEventArgs(
            IEnumerable<MovieAndTVShowFile> addedMovieAndTVShowFiles,
            IEnumerable<EntityWithModifications<MovieAndTVShowFile>> modifiedMovieAndTVShowFiles,
            IEnumerable<MovieAndTVShowFile> deletedMovieAndTVShowFiles)
        {
            Added = addedMovieAndTVShowFiles;
            Modified = modifiedMovieAndTVShowFiles;
            Deleted = deletedMovieAndTVShowFiles;
        }

        /// <summary>
        /// Gets the added MovieAndTVShowFile objects.
        /// </summary>
        public IEnumerable<MovieAndTVShowFile> Added { get; private set; }
        
        /// <summary>
        /// Gets the modified MovieAndTVShowFile objects.
        /// </summary>
        public IEnumerable<EntityWithModifications<MovieAndTVShowFile>> Modified { get; private set; }

        /// <summary>
        /// Gets the deleted MovieAndTVShowFile objects.
        /// </summary>
        public IEnumerable<MovieAndTVShowFile> Deleted { get; private set; }
    }
}
