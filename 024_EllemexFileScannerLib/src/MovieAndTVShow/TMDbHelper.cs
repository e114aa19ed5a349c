using Ellemex.Library.Extensions;
using System.Diagnostics.CodeAnalysis;

namespace Ellemex.FileScannerLib.MovieAndTVShow
{
    using System;
    using System.Globalization;
    using System.Net.Http;
    using System.Threading.Tasks;
    using TMDbAPILib.Client;
    using TMDbAPILib.JsonObject.TvShows;

    /// <summary>
    /// Holds one shared TMDb client and one shared helper, each created on first access and reused
    /// afterwards.
    /// </summary>
    public class TMDbHelper
    {
        #region Constant

        private const int MAXIMAGENUM = 10;

        #endregion

        #region Fields

        private static TMDbClient client;
        private static TMDbHelper instance;
        private HttpClient httpClient;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the UI culture.
        /// </summary>
        /// <value>
        /// The UI culture.
        /// </value>
        public static string UICulture { get; set; }

        /// <summary>
        /// Gets the client.
        /// </summary>
        /// <value>
        /// The client.
        /// </value>
        public static TMDbClient Client
        {
            get
            {
                // UICulture must be set before the first access. It is lowercased and fixed into
                // the client, so later changes to UICulture do not reach it.
                if (client == null)
                {
                    client = new TMDbClient(TMDbHelper.UICulture.ToLower(CultureInfo.CurrentCulture), "YOUR_TMDB_API_KEY", true, "api.themoviedb.org");
                }

                return client;
            }
        }

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static TMDbHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TMDbHelper();
                }

                return instance;
            }
        }

        /// <summary>
        /// Gets the HTTP client.
        /// </summary>
        /// <value>
        /// The HTTP client.
        /// </value>
        public HttpClient HttpClient
        {
            get
            {
                // There is one HttpClient per helper instance, created on first use and then
                // reused. Every request goes through SimpleHttpClientHandler, and responses up to
                // int.MaxValue bytes may be buffered.
                if (this.httpClient == null)
                {
                    SimpleHttpClientHandler httpClientHandler = new SimpleHttpClientHandler();
                    this.httpClient = new HttpClient(httpClientHandler)
                    {
                        MaxResponseContentBufferSize = int.MaxValue
                    };
                }

                return this.httpClient;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the poster of TV show.
        /// </summary>
        /// <param name="tvShow">The tv show.</param>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "tvShow")]
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "tv")]
        public void GetTVShowPoster(TvShow tvShow)
        {
        }
        #endregion
    }

    /// <summary>
    /// Sets the User-Agent header to a fixed browser-style value on every request before
    /// passing it on.
    /// </summary>
    public class SimpleHttpClientHandler : HttpClientHandler
    {
        #region Methods

        /// <summary>
        /// Sends an HTTP request as an asynchronous operation.
        /// </summary>
        /// <param name="request">The HTTP request message to send.</param>
        /// <param name="cancellationToken">A cancellation token to cancel operation.</param>
        /// <returns>
        /// Returns the task object representing the asynchronous operation.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, System.Threading.CancellationToken cancellationToken)
        {
            request.Headers.Add("User-Agent", "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 6.1; WOW64; Trident/5.0; SLCC2; .NET CLR 2.0.50727)");
            return base.SendAsync(request, cancellationToken);
        }
        #endregion
    }
}
