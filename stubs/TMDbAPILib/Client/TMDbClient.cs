// Stand-in for TMDbAPILib's client of The Movie Database web API (version 3). It sends each call as
// an HTTP GET to the server the setting names: TMDB_BASE_ADDRESS (environment) or appSettings
// "TMDbBaseAddress", else the loopback default http://127.0.0.1:18090/. The host that a caller
// hands to the constructor is not called. API calls go to "<base>3/...", images are
// served from "<base>t/p/<size><path>".
using System;
using System.Configuration;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using TMDbAPILib.JsonObject.General;
using TMDbAPILib.JsonObject.Movies;
using TMDbAPILib.JsonObject.Search;
using TMDbAPILib.JsonObject.TvShows;

namespace TMDbAPILib.Client
{
    public class TMDbClient
    {
        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            ContractResolver = new DefaultContractResolver { NamingStrategy = new SnakeCaseNamingStrategy() },
            MissingMemberHandling = MissingMemberHandling.Ignore,
            NullValueHandling = NullValueHandling.Ignore,
        };

        private readonly string language;
        private readonly string apiKey;
        private readonly HttpClient httpClient = new HttpClient();
        private TMDbConfig config;

        public TMDbClient(string language, string apiKey, bool useSsl, string baseUrl)
        {
            this.language = language;
            this.apiKey = apiKey;
            UseSsl = useSsl;
        }

        public bool UseSsl { get; private set; }

        public static string BaseAddress
        {
            get
            {
                string address = Environment.GetEnvironmentVariable("TMDB_BASE_ADDRESS")
                    ?? ConfigurationManager.AppSettings["TMDbBaseAddress"]
                    ?? "http://127.0.0.1:18090/";
                return address.EndsWith("/", StringComparison.Ordinal) ? address : address + "/";
            }
        }

        /// <summary>The poster size that the callers ask images in.</summary>
        public string PosterImageSize
        {
            get { return "w500"; }
        }

        /// <summary>
        /// The API's configuration (image sizes), read from the server on first use.
        /// </summary>
        public TMDbConfig Config
        {
            get
            {
                if (config == null)
                {
                    config = GetAsync<TMDbConfig>("configuration", null).GetAwaiter().GetResult() ?? new TMDbConfig();
                }

                return config;
            }
        }

        /// <summary>
        /// Cancels the requests still running.
        /// </summary>
        public void ClearRequest()
        {
            httpClient.CancelPendingRequests();
        }

        public Task<SearchContainer<SearchMovie>> SearchMovieAsync(string query)
        {
            return GetAsync<SearchContainer<SearchMovie>>("search/movie", "query=" + Uri.EscapeDataString(query ?? string.Empty));
        }

        public Task<SearchContainer<SearchTv>> SearchTvShowAsync(string query)
        {
            return GetAsync<SearchContainer<SearchTv>>("search/tv", "query=" + Uri.EscapeDataString(query ?? string.Empty));
        }

        /// <param name="languageOverride">The language of the answer; null takes the client's.</param>
        public Task<Movie> GetMovieDetailAsync(int movieId, string languageOverride = null)
        {
            return GetAsync<Movie>("movie/" + movieId.ToString(CultureInfo.InvariantCulture), "append_to_response=credits,images", languageOverride);
        }

        public Task<TvShow> GetTvShowDetailAsync(int tvShowId, string languageOverride = null)
        {
            return GetAsync<TvShow>("tv/" + tvShowId.ToString(CultureInfo.InvariantCulture), "append_to_response=credits,images,content_ratings", languageOverride);
        }

        public Task<TvSeason> GetTvSeasonDetailAsync(int tvShowId, int seasonNumber, string languageOverride = null)
        {
            return GetAsync<TvSeason>("tv/" + tvShowId.ToString(CultureInfo.InvariantCulture) + "/season/" + seasonNumber.ToString(CultureInfo.InvariantCulture), "append_to_response=credits,images", languageOverride);
        }

        public Uri GetImageUrl(string size, string filePath)
        {
            return GetImageUrl(size, filePath, UseSsl);
        }

        /// <summary>
        /// The address of an image of the given size; the image server is the one the setting names,
        /// whatever <paramref name="useSsl"/> asks.
        /// </summary>
        public Uri GetImageUrl(string size, string filePath, bool useSsl)
        {
            return new Uri(BaseAddress + "t/p/" + size + "/" + (filePath ?? string.Empty).TrimStart('/'));
        }

        private async Task<T> GetAsync<T>(string path, string query, string languageOverride = null)
        {
            string url = BaseAddress + "3/" + path + "?api_key=" + Uri.EscapeDataString(apiKey ?? string.Empty)
                + "&language=" + Uri.EscapeDataString(languageOverride ?? language ?? string.Empty)
                + (string.IsNullOrEmpty(query) ? string.Empty : "&" + query);
            using (var response = await httpClient.GetAsync(url).ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();
                string json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                return JsonConvert.DeserializeObject<T>(json, JsonSettings);
            }
        }
    }
}
