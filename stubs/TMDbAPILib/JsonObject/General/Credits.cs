// Stand-in for TMDbAPILib's credits (The Movie Database web API, JSON read with snake_case names).
using System.Collections.Generic;

namespace TMDbAPILib.JsonObject.General
{
    public class Credits
    {
        public List<Cast> Cast { get; set; } = new List<Cast>();

        public List<Crew> Crew { get; set; } = new List<Crew>();
    }
}
