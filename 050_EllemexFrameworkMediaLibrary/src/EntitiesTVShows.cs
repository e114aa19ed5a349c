using System.Collections.Generic;
using System.Linq;

namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// The library's files that are episodes of a TV show, as the TV views count them.
    /// </summary>
    public partial class Entities
    {
        /// <summary>
        /// Each file matched to a show that has episodes, with that show (TV). The library keeps no
        /// private or invisible files, so IsPrivate is false and Visible true for each.
        /// </summary>
        public IEnumerable<TVShowLocalFile> TVShowLocalFile
        {
            get
            {
                var episodes = from match in MovieAndTVShowFile
                               join show in MovieAndTVShow on match.FKMovieAndTVShow equals show.PKMovieAndTVShow
                               join file in File on match.FKFile equals file.PKFile
                               where TVShowEpisode.Any(episode => episode.FKMovieAndTVShow == show.PKMovieAndTVShow)
                               select new { file.PKFile, file.IsHidden, show };
                return episodes.AsEnumerable().Select(item => new TVShowLocalFile
                {
                    PKFile = item.PKFile,
                    TV = item.show,
                    Hidden = item.IsHidden == true,
                    IsPrivate = false,
                    Visible = true
                });
            }
        }
    }

    /// <summary>
    /// A file of the library that is an episode of a TV show.
    /// </summary>
    public class TVShowLocalFile
    {
        public long PKFile { get; set; }

        public MovieAndTVShow TV { get; set; }

        public bool Hidden { get; set; }

        public bool IsPrivate { get; set; }

        public bool Visible { get; set; }
    }
}
