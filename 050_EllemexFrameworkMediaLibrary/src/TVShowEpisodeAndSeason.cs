namespace Ellemex.Framework.MediaLibrary
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Runtime.Serialization;

    #region TVShowEpisode

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [Serializable()]
	[DataContract(IsReference = true)]
	[EdmEntityTypeAttribute(NamespaceName="Model", Name="TVShowEpisode")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("EdmxTool", "1.0.0.0")]
	public class TVShowEpisode : EntityBase, ITVShowItem
	{
		#region Private members

		private long _PKTVShowEpisode;
        private long _FKMovieAndTVShow;
        private string _Season;
        private string _Episode;
        private string _Name;
		private string _DateReleased;
		private string _Directors;
		private string _Rating;
		private string _Cast;
		private string _Writers;
		private string _Posters;
        private string _TMDBId;

        #endregion Private members

        #region Constructors

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public TVShowEpisode()
        {
        }

        #endregion Constructors

        #region Factory methods

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public static TVShowEpisode CreateNewTVShowEpisode(MovieAndTVShow movieAndTVShow, string season, string episode, string name, string dateReleased, string director, string rating, string cast , string writers, string poster)
        {
			if (movieAndTVShow == null)
			{
			    throw new ArgumentNullException("movieAndTVShow");
			}

            TVShowEpisode tvShowEpisode = TVShowEpisode.CreateTVShowEpisode(0, movieAndTVShow.PKMovieAndTVShow);
            tvShowEpisode.Season = season;
            tvShowEpisode.Episode = episode;
            tvShowEpisode.Name = name;
            tvShowEpisode.DateReleased = dateReleased;
            tvShowEpisode.Directors = director;
            tvShowEpisode.Rating = rating;
            tvShowEpisode.Cast = cast;
            tvShowEpisode.Writers = writers;
            tvShowEpisode.Posters = poster;

            movieAndTVShow.Context.AddToTVShowEpisode(tvShowEpisode);
			
			return tvShowEpisode;
		}

        /// <summary>
        /// Creates a TVShowEpisode with its key values set.
        /// </summary>
        public static TVShowEpisode CreateTVShowEpisode(long pKTVShowEpisode, long fKMovieAndTVShow)
        {
            TVShowEpisode tvShowEpisode = new TVShowEpisode();
            tvShowEpisode.PKTVShowEpisode = pKTVShowEpisode;
            tvShowEpisode.FKMovieAndTVShow = fKMovieAndTVShow;
            return tvShowEpisode;
        }

        public static void Delete(TVShowEpisode tvShowEpisode)
        {
            if (tvShowEpisode == null)
            {
                throw new ArgumentNullException("movieAndTVShowFile");
            }
            try
            {
                if (tvShowEpisode.IsObjectAlive)
                {
                    object entity = tvShowEpisode.Context.GetObjectByKey(tvShowEpisode.EntityKey);
                    tvShowEpisode.Context.DeleteObject(entity);
                }
            }
            catch (Exception e)
            {
                Helper.MHStackTrace.Instance.Trace(e);
            }
        }

        #endregion Factory methods

        #region Unmapped Properties

        public String Year { get; set; }
        public String ContentRating { get; set; }
        public String Subtitles { get; set; }
        public String Languages { get; set; }
        public String Country { get; set; }

        public String Genres { get; set; }
        public String Starts { get; set; }

        public String FeaturedCrew { get; set; }
        public String SeasonRegulars { get; set; }

        #endregion Unmapped Properties

        #region Primitive Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
		[DataMember()]
		public long PKTVShowEpisode
		{
			get
			{
				return this._PKTVShowEpisode;
			}
			set
			{
				if (this._PKTVShowEpisode != value)
				{
                    this.ReportPropertyChanging("PKTVShowEpisode");
					this._PKTVShowEpisode = StructuralObject.SetValidValue(value, "PKTVShowEpisode");
                    this.ReportPropertyChanged("PKTVShowEpisode");
				}
			}
		}
		
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMember()]
		public long FKMovieAndTVShow
		{
			get
			{
				return this._FKMovieAndTVShow;
			}
			set
			{
                this.ReportPropertyChanging("FKMovieAndTVShow");
				this._FKMovieAndTVShow = StructuralObject.SetValidValue(value, "FKMovieAndTVShow");
                this.ReportPropertyChanged("FKMovieAndTVShow");
			}
		}

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMember()]
        public string Season
        {
            get { return this._Season; }
            set
            {
                this.ReportPropertyChanging("Season");
                this._Season = StructuralObject.SetValidValue(value, true, "Season");
                this.ReportPropertyChanged("Season");
            }
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMember()]
        public string Episode
        {
            get { return this._Episode; }
            set
            {
                this.ReportPropertyChanging("Episode");
                this._Episode = StructuralObject.SetValidValue(value, true, "Episode");
                this.ReportPropertyChanged("Episode");
            }
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMember()]
        public string Name
        {
            get { return this._Name; }
            set
            {
                this.ReportPropertyChanging("Name");
                this._Name = StructuralObject.SetValidValue(value, true, "Name");
                this.ReportPropertyChanged("Name");
            }
        }

		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
		[DataMember()]
		public string DateReleased
		{
			get
			{
				return this._DateReleased;
			}
			set
			{
                this.ReportPropertyChanging("DateReleased");
				this._DateReleased = StructuralObject.SetValidValue(value, true, "DateReleased");
                this.ReportPropertyChanged("DateReleased");
			}
		}
		
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
		[DataMember()]
		public string Directors
		{
			get
			{
				return this._Directors;
			}
			set
			{
                this.ReportPropertyChanging("Directors");
				this._Directors = StructuralObject.SetValidValue(value, true, "Directors");
                this.ReportPropertyChanged("Directors");
			}
		}

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMember()]
        public string Rating
        {
            get
            {
                return this._Rating;
            }
            set
            {
                this.ReportPropertyChanging("Rating");
                this._Rating = StructuralObject.SetValidValue(value, true, "Rating");
                this.ReportPropertyChanged("Rating");
            }
        }
		
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
		[DataMember()]
		public string Cast
		{
			get
			{
				return this._Cast;
			}
			set
			{
                this.ReportPropertyChanging("Cast");
				this._Cast = StructuralObject.SetValidValue(value, true, "Cast");
                this.ReportPropertyChanged("Cast");
			}
		}
		
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
		[DataMember()]
		public string Writers
		{
			get
			{
				return this._Writers;
			}
			set
			{
                this.ReportPropertyChanging("Writers");
				this._Writers = StructuralObject.SetValidValue(value, true, "Writers");
                this.ReportPropertyChanged("Writers");
			}
		}
		
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
		[DataMember()]
		public string Posters
		{
			get
			{
				return this._Posters;
			}
			set
			{
                this.ReportPropertyChanging("Posters");
				this._Posters = StructuralObject.SetValidValue(value, true, "Posters");
                this.ReportPropertyChanged("Posters");
			}
		}

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMember()]
        public string TMDBId
        {
            get
            {
                return this._TMDBId;
            }
            set
            {
                this.ReportPropertyChanging("TMDBId");
                this._TMDBId = StructuralObject.SetValidValue(value, true, "TMDBId");
                this.ReportPropertyChanged("TMDBId");
            }
        }
        #endregion Primitive Properties
    }

	/// <summary>
	/// Object returned when the TVShowEpisode changes.
	/// </summary>
	public class TVShowEpisodeChangedEventArgs : EventArgs
	{
		internal TVShowEpisodeChangedEventArgs(IEnumerable<TVShowEpisode> addedTVShowEpisode,
			IEnumerable<EntityWithModifications<TVShowEpisode>> modifiedTVShowEpisode,
			IEnumerable<TVShowEpisode> deletedTVShowEpisode)
		{
			this.Added = addedTVShowEpisode;
			this.Modified = modifiedTVShowEpisode;
			this.Deleted = deletedTVShowEpisode;
		}
		public IEnumerable<TVShowEpisode> Added { get; private set; }
		public IEnumerable<EntityWithModifications<TVShowEpisode>> Modified { get; private set; }
		public IEnumerable<TVShowEpisode> Deleted { get; private set; }
	}

	#endregion

	#region TVShowSeason

	/// <summary>
	/// No Metadata Documentation available.
	/// </summary>
    [Serializable()]
    [DataContract(IsReference = true)]
    [EdmEntityTypeAttribute(NamespaceName="Model", Name="TVShowSeason")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("EdmxTool", "1.0.0.0")]
	public class TVShowSeason : EntityBase, ITVShowItem
	{
		#region Private members

		private long _PKTVShowSeason;
		private long _FKMovieAndTVShow;
		private string _Season;
		private string _Name;
		private string _Year;
		private string _DateReleased;
        private string _SeasonRegulars;
		private string _Posters;
		private string _TMDBId;

		#endregion

		#region Constructors
		
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		public TVShowSeason()
		{
		}
		
		#endregion
		
		#region Factory methods

		public String ContentRating { get; set; }
        public String Country { get; set; }
        public String Directors { get; set; }
        public String Genres { get; set; }
        public String Languages { get; set; }
        public String Rating { get; set; }
        public String Starts { get; set; }
        public String Subtitles { get; set; }
        public String Writers { get; set; }
        public String FeaturedCrew { get; set; }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public static TVShowSeason CreateNewTVShowSeason(MovieAndTVShow movieAndTVShow, string season, string name, string dateReleased, string seasonRegulars, string poster)
		{
			if (movieAndTVShow == null)
			{
			    throw new ArgumentNullException("movieAndTVShow");
			}

			TVShowSeason tvShowSeason = TVShowSeason.CreateTVShowSeason(0, movieAndTVShow.PKMovieAndTVShow, season);
			tvShowSeason.Season = season;
			tvShowSeason.Name = name;
			tvShowSeason.DateReleased = dateReleased;
            tvShowSeason.SeasonRegulars = seasonRegulars;
			tvShowSeason.Posters = poster;
			
			movieAndTVShow.Context.AddToTVShowSeason(tvShowSeason);
			
			return tvShowSeason;
		}

        public static void Delete(TVShowSeason tvShowSeason)
        {
            if (tvShowSeason == null)
            {
                throw new ArgumentNullException("movieAndTVShowFile");
            }
            try
            {
                if (tvShowSeason.IsObjectAlive)
                {
                    object entity = tvShowSeason.Context.GetObjectByKey(tvShowSeason.EntityKey);
                    tvShowSeason.Context.DeleteObject(entity);
                }
            }
            catch (Exception e)
            {
                Helper.MHStackTrace.Instance.Trace(e);
            }
        }

        /// <summary>
        /// Creates a TVShowSeason with its key and required values set.
        /// </summary>
        public static TVShowSeason CreateTVShowSeason(long pKTVShowSeason, long fKMovieAndTVShow, string season)
        {
            TVShowSeason tvShowSeason = new TVShowSeason();
            tvShowSeason.PKTVShowSeason = pKTVShowSeason;
            tvShowSeason.FKMovieAndTVShow = fKMovieAndTVShow;
            tvShowSeason.Season = season;
            return tvShowSeason;
        }

        #endregion
		
		#region Primitive Properties
		
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
		[DataMember()]
		public long PKTVShowSeason
		{
			get
			{
				return this._PKTVShowSeason;
			}
			set
			{
				if (this._PKTVShowSeason != value)
				{
                    this.ReportPropertyChanging("PKTVShowSeason");
					this._PKTVShowSeason = StructuralObject.SetValidValue(value, "PKTVShowSeason");
                    this.ReportPropertyChanged("PKTVShowSeason");
				}
			}
		}
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMember()]
		public long FKMovieAndTVShow
		{
			get
			{
				return this._FKMovieAndTVShow;
			}
			set
			{
                this.ReportPropertyChanging("FKMovieAndTVShow");
				this._FKMovieAndTVShow = StructuralObject.SetValidValue(value, "FKMovieAndTVShow");
                this.ReportPropertyChanged("FKMovieAndTVShow");
			}
		}
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMember()]
		public string Season
		{
			get
			{
				return this._Season;
			}
			set
			{
                this.ReportPropertyChanging("Season");
				this._Season = StructuralObject.SetValidValue(value, false, "Season");
                this.ReportPropertyChanged("Season");
			}
		}
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
		[DataMember()]
		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
                this.ReportPropertyChanging("Name");
				this._Name = StructuralObject.SetValidValue(value, true, "Name");
                this.ReportPropertyChanged("Name");
			}
		}

		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
		[DataMember()]
		public string Year
		{
			get
			{
				return this._Year;
			}
			set
			{
                this.ReportPropertyChanging("Year");
				this._Year = StructuralObject.SetValidValue(value, true, "Year");
                this.ReportPropertyChanged("Year");
			}
		}

		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
		[DataMember()]
		public string DateReleased
		{
			get
			{
				return this._DateReleased;
			}
			set
			{
                this.ReportPropertyChanging("DateReleased");
				this._DateReleased = StructuralObject.SetValidValue(value, true, "DateReleased");
                this.ReportPropertyChanged("DateReleased");
			}
		}

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMember()]
        public string SeasonRegulars
        {
            get
            {
                return this._SeasonRegulars;
            }
            set
            {
                this.ReportPropertyChanging("SeasonRegulars");
                this._SeasonRegulars = StructuralObject.SetValidValue(value, true, "SeasonRegulars");
                this.ReportPropertyChanged("SeasonRegulars");
            }
        }

		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
		[DataMember()]
		public string Posters
		{
			get
			{
				return this._Posters;
			}
			set
			{
                this.ReportPropertyChanging("Posters");
				this._Posters = StructuralObject.SetValidValue(value, true, "Posters");
                this.ReportPropertyChanged("Posters");
			}
		}

		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
		[DataMember()]
		public string TMDBId
		{
			get
			{
				return this._TMDBId;
			}
			set
			{
                this.ReportPropertyChanging("TMDBId");
				this._TMDBId = StructuralObject.SetValidValue(value, true, "TMDBId");
                this.ReportPropertyChanged("TMDBId");
			}
		}

        #endregion

        #region TVShowSeasonChangedEventArgs
        /// <summary>
        /// Object returned when the TVShowSeason changes.
        /// </summary>
        public class TVShowSeasonChangedEventArgs : EventArgs
        {
            internal TVShowSeasonChangedEventArgs(IEnumerable<TVShowSeason> addedTVShowEpisode,
                IEnumerable<EntityWithModifications<TVShowSeason>> modifiedTVShowEpisode,
                IEnumerable<TVShowSeason> deletedTVShowEpisode)
            {
                this.Added = addedTVShowEpisode;
                this.Modified = modifiedTVShowEpisode;
                this.Deleted = deletedTVShowEpisode;
            }
            public IEnumerable<TVShowSeason> Added { get; private set; }
            public IEnumerable<EntityWithModifications<TVShowSeason>> Modified { get; private set; }
            public IEnumerable<TVShowSeason> Deleted { get; private set; }
        }
        #endregion
    }
    #endregion
}
