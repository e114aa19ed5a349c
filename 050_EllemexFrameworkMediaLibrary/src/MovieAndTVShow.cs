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
    [EdmEntityTypeAttribute(NamespaceName="Model", Name="MovieAndTVShow")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EdmxTool", "1.0.0.0")]
    public class MovieAndTVShow : EntityBase, ITVShowItem
    {
        public string SeasonRegulars { get; set; }
        #region Primitive Properties
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public long PKMovieAndTVShow
        {
            get
            {
                return _PKMovieAndTVShow;
            }
            set
            {
                if (_PKMovieAndTVShow != value)
                {
                    ReportPropertyChanging("PKMovieAndTVShow");
                    _PKMovieAndTVShow = StructuralObject.SetValidValue(value, "PKMovieAndTVShow");
                    ReportPropertyChanged("PKMovieAndTVShow");
                }
            }
        }
        private long _PKMovieAndTVShow;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                ReportPropertyChanging("Name");
                _Name = StructuralObject.SetValidValue(value, false, "Name");
                ReportPropertyChanged("Name");
            }
        }
        private string _Name;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string OriginalTitle
        {
            get
            {
                return _OriginalTitle;
            }
            set
            {
                ReportPropertyChanging("OriginalTitle");
                _OriginalTitle = StructuralObject.SetValidValue(value, true, "OriginalTitle");
                ReportPropertyChanged("OriginalTitle");
            }
        }
        private string _OriginalTitle;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Year
        {
            get
            {
                return _Year;
            }
            set
            {
                ReportPropertyChanging("Year");
                _Year = StructuralObject.SetValidValue(value, true, "Year");
                ReportPropertyChanged("Year");
            }
        }
        private string _Year;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string DateReleased
        {
            get
            {
                return _DateReleased;
            }
            set
            {
                ReportPropertyChanging("DateReleased");
                _DateReleased = StructuralObject.SetValidValue(value, true, "DateReleased");
                ReportPropertyChanged("DateReleased");
            }
        }
        private string _DateReleased;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Rating
        {
            get
            {
                return _Rating;
            }
            set
            {
                ReportPropertyChanging("Rating");
                _Rating = StructuralObject.SetValidValue(value, true, "Rating");
                ReportPropertyChanged("Rating");
            }
        }
        private string _Rating;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string ContentRating
        {
            get
            {
                return _ContentRating;
            }
            set
            {
                ReportPropertyChanging("ContentRating");
                _ContentRating = StructuralObject.SetValidValue(value, true, "ContentRating");
                ReportPropertyChanged("ContentRating");
            }
        }
        private string _ContentRating;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Subtitles
        {
            get
            {
                return _Subtitles;
            }
            set
            {
                ReportPropertyChanging("Subtitles");
                _Subtitles = StructuralObject.SetValidValue(value, true, "Subtitles");
                ReportPropertyChanged("Subtitles");
            }
        }
        private string _Subtitles;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Languages
        {
            get
            {
                return _Languages;
            }
            set
            {
                ReportPropertyChanging("Languages");
                _Languages = StructuralObject.SetValidValue(value, true, "Languages");
                ReportPropertyChanged("Languages");
            }
        }
        private string _Languages;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Directors
        {
            get
            {
                return _Directors;
            }
            set
            {
                ReportPropertyChanging("Directors");
                _Directors = StructuralObject.SetValidValue(value, true, "Directors");
                ReportPropertyChanged("Directors");
            }
        }
        private string _Directors;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Country
        {
            get
            {
                return _Country;
            }
            set
            {
                ReportPropertyChanging("Country");
                _Country = StructuralObject.SetValidValue(value, true, "Country");
                ReportPropertyChanged("Country");
            }
        }
        private string _Country;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Genres
        {
            get
            {
                return _Genres;
            }
            set
            {
                ReportPropertyChanging("Genres");
                _Genres = StructuralObject.SetValidValue(value, true, "Genres");
                ReportPropertyChanged("Genres");
            }
        }
        private string _Genres;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Writers
        {
            get
            {
                return _Writers;
            }
            set
            {
                ReportPropertyChanging("Writers");
                _Writers = StructuralObject.SetValidValue(value, true, "Writers");
                ReportPropertyChanged("Writers");
            }
        }
        private string _Writers;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Starts
        {
            get
            {
                return _Starts;
            }
            set
            {
                ReportPropertyChanging("Starts");
                _Starts = StructuralObject.SetValidValue(value, true, "Starts");
                ReportPropertyChanged("Starts");
            }
        }
        private string _Starts;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string FeaturedCrew
        {
            get
            {
                return _FeaturedCrew;
            }
            set
            {
                ReportPropertyChanging("FeaturedCrew");
                _FeaturedCrew = StructuralObject.SetValidValue(value, true, "FeaturedCrew");
                ReportPropertyChanged("FeaturedCrew");
            }
        }
        private string _FeaturedCrew;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Posters
        {
            get
            {
                return _Posters;
            }
            set
            {
                ReportPropertyChanging("Posters");
                _Posters = StructuralObject.SetValidValue(value, true, "Posters");
                ReportPropertyChanged("Posters");
            }
        }
        private string _Posters;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string TMDBId
        {
            get
            {
                return _TMDBId;
            }
            set
            {
                ReportPropertyChanging("TMDBId");
                _TMDBId = StructuralObject.SetValidValue(value, true, "TMDBId");
                ReportPropertyChanged("TMDBId");
            }
        }
        private string _TMDBId;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public bool NeedUpdate
        {
            get
            {
                return _NeedUpdate;
            }
            set
            {
                ReportPropertyChanging("NeedUpdate");
                _NeedUpdate = StructuralObject.SetValidValue(value, "NeedUpdate");
                ReportPropertyChanged("NeedUpdate");
            }
        }
        private bool _NeedUpdate;
    
        #endregion

        /// <summary>
        /// Create a new MovieAndTVShow object.
        /// </summary>
        /// <param name="context">Entities context</param>
        /// <param name="name">Initial value of the Name property.</param>
        /// <param name="originalTitle">Initial value of the OriginalTitle property.</param>
        /// <param name="year">Initial value of the Year property.</param>
        /// <param name="dateReleased">Initial value of the DateReleased property.</param>
        /// <param name="rating">Initial value of the Rating property.</param>
        /// <param name="contentRating">Initial value of the ContentRating property.</param>
        /// <param name="subtitles">Initial value of the Subtitles property.</param>
        /// <param name="languages">Initial value of the Languages property.</param>
        /// <param name="directors">Initial value of the Directors property.</param>
        /// <param name="country">Initial value of the Country property.</param>
        /// <param name="genres">Initial value of the Genres property.</param>
        /// <param name="writers">Initial value of the Writers property.</param>
        /// <param name="starts">Initial value of the Starts property.</param>
        /// <param name="featuredCrew">Initial value of the FeaturedCrew property.</param>
        /// <param name="posters">Initial value of the Posters property.</param>
        /// <param name="tmdbId">Initial value of the TMDBId property.</param>
        /// <param name="needUpdate">Initial value of the NeedUpdate property.</param>
        public static MovieAndTVShow CreateMovieAndTVShow(Entities context, string name, string originalTitle, string year, string dateReleased, string rating, string contentRating, string subtitles, string languages, string directors, string country, string genres, string writers, string starts, string featuredCrew, string posters, string tmdbId, bool needUpdate)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            MovieAndTVShow movieAndTVShow = CreateMovieAndTVShow(0, name, needUpdate);
            movieAndTVShow.OriginalTitle = originalTitle;
            movieAndTVShow.Year = year;
            movieAndTVShow.DateReleased = dateReleased;
            movieAndTVShow.Rating = rating;
            movieAndTVShow.ContentRating = contentRating;
            movieAndTVShow.Subtitles = subtitles;
            movieAndTVShow.Languages = languages;
            movieAndTVShow.Directors = directors;
            movieAndTVShow.Country = country;
            movieAndTVShow.Genres = genres;
            movieAndTVShow.Writers = writers;
            movieAndTVShow.Starts = starts;
            movieAndTVShow.FeaturedCrew = featuredCrew;
            movieAndTVShow.Posters = posters;
            movieAndTVShow.TMDBId = tmdbId;
            movieAndTVShow.NeedUpdate = needUpdate;
            context.AddToMovieAndTVShow(movieAndTVShow);
            context.MediaLibrary.Save(true);
            return movieAndTVShow;
        }

        public static void Delete(MovieAndTVShow movieAndTVShow)
        {
            if (movieAndTVShow == null) throw new ArgumentNullException("movieAndTVShow");

            Entities context = movieAndTVShow.Context;
            try
            {
                if (movieAndTVShow.IsObjectAlive)
                {
                    var entity = context.GetObjectByKey(movieAndTVShow.EntityKey);
                    context.DeleteObject(entity);
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
        }

        public MovieAndTVShowFile AddFile(long fileKey, string season, string episode)
        {
            return MovieAndTVShowFile.CreateNewMovieAndTVShowFile(this, fileKey, season, episode);
        }

        public static void RemoveFile(MovieAndTVShowFile movieAndTVShowFile)
        {
            MovieAndTVShowFile.Delete(movieAndTVShowFile);
        }

        public TVShowSeason AddSeason(string season,string name, string dateReleased, string seasonRegulars, string poster)
        {
            return TVShowSeason.CreateNewTVShowSeason(this, season, name, dateReleased, seasonRegulars, poster);
        }

        public static void RemoveSeason(TVShowSeason tvShowSeason)
        {
            TVShowSeason.Delete(tvShowSeason);
        }

        public TVShowEpisode AddEpisode(string season, string episode, string name, string dateReleased, string director, string rating, string cast, string writers, string poster)
        {
            return TVShowEpisode.CreateNewTVShowEpisode(this, season, episode, name, dateReleased, director, rating, cast, writers, poster);
        }

        public static void RemoveEpisode(TVShowEpisode tvShowEpisode)
        {
            TVShowEpisode.Delete(tvShowEpisode);
        }

        /// <summary>
        /// Create a new MovieAndTVShow object.
        /// </summary>
        /// <param name="pKMovieAndTVShow">Initial value of the PKMovieAndTVShow property.</param>
        /// <param name="name">Initial value of the Name property.</param>
        /// <param name="needUpdate">Initial value of the NeedUpdate property.</param>
        public static MovieAndTVShow CreateMovieAndTVShow(long pKMovieAndTVShow, string name, bool needUpdate)
        {
            MovieAndTVShow movieAndTVShow = new MovieAndTVShow();
            movieAndTVShow.PKMovieAndTVShow = pKMovieAndTVShow;
            movieAndTVShow.Name = name;
            movieAndTVShow.NeedUpdate = needUpdate;
            return movieAndTVShow;
        }
    }
    
    /// <summary>
    /// Class that represents the event arguments used when the MovieAndTVShow changes.
    /// </summary>
    public class MovieAndTVShowChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor for the MovieAndTVShowChangedEventArgs class.
        /// </summary>
        internal MovieAndTVShowChangedEventArgs(
            IEnumerable<MovieAndTVShow> addedMovieAndTVShow,
            IEnumerable<EntityWithModifications<MovieAndTVShow>> modifiedMovieAndTVShow,
            IEnumerable<MovieAndTVShow> deletedMovieAndTVShow)
        {
            Added = addedMovieAndTVShow;
            Modified = modifiedMovieAndTVShow;
            Deleted = deletedMovieAndTVShow;
        }

        /// <summary>
        /// Gets the added MovieAndTVShow objects.
        /// </summary>
        public IEnumerable<MovieAndTVShow> Added { get; private set; }
        
        /// <summary>
        /// Gets the modified MovieAndTVShow objects.
        /// </summary>
        public IEnumerable<EntityWithModifications<MovieAndTVShow>> Modified { get; private set; }

        /// <summary>
        /// Gets the deleted MovieAndTVShow objects.
        /// </summary>
        public IEnumerable<MovieAndTVShow> Deleted { get; private set; }
    }
}
