// Stand-in for TMDbAPILib's image lists (The Movie Database web API, JSON read with snake_case names).
using System.Collections.Generic;

namespace TMDbAPILib.JsonObject.General
{
    public class Images
    {
        public List<ImageData> Posters { get; set; } = new List<ImageData>();
    }
}
