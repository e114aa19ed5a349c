using System;

namespace Elnolin.Sdk.ViewModels
{
    public interface ISearchViewModel
    {
        /// <summary>
        /// Gets or Sets a applied search query.
        /// If you set this query, the 'Search action' were executed.
        /// </summary>
        String SearchQuery { get; set; }

        /// <summary>
        /// Gets or informs if the 'Search function' can be used.
        /// </summary>
        bool IsSearchSupported { get; }
    }
}
