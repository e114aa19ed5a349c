namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// ITVShowItem
    /// </summary>
    public interface ITVShowItem
    {
        /// <summary>
        /// Gets or sets the Name
        /// </summary>
        string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Year
        /// </summary>
        string Year
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the DateReleased
        /// </summary>
        string DateReleased
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Rating
        /// </summary>
        string Rating
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the ContentRating
        /// </summary>
        string ContentRating
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Subtitles
        /// </summary>
        string Subtitles
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Languages
        /// </summary>
        string Languages
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Directors
        /// </summary>
        string Directors
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Country
        /// </summary>
        string Country
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Genres
        /// </summary>
        string Genres
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Writers
        /// </summary>
        string Writers
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Starts
        /// </summary>
        string Starts
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the FeaturedCrew
        /// </summary>
        string FeaturedCrew
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the SeasonRegulars
        /// </summary>
        string SeasonRegulars
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the TVShow Poster URL
        /// </summary>
        string Posters
        {
            // Holds the TV show poster URL as text.
            get;
            set;
        }
    }
}
