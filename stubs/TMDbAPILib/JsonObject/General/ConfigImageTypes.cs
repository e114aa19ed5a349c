// Stand-in for TMDbAPILib's image part of the API configuration: the image server and the sizes it serves.
using System.Collections.Generic;

namespace TMDbAPILib.JsonObject.General
{
    public class ConfigImageTypes
    {
        public List<string> LogoSizes { get; set; } = new List<string>();

        public List<string> PosterSizes { get; set; } = new List<string>();
    }
}
