using System.Linq;
using Ellemex.Framework.MediaLibrary;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    public partial class MovieSmartAlbumBrowsingViewModel
    {
        /// <summary>
        /// All files of the library as movie items; BaseFilter narrows them to the smart album's movies.
        /// </summary>
        private IQueryable<MovieItemViewModel> BaseQuery(Entities entities)
        {
            return MovieQueries.Movies(entities);
        }
    }
}
