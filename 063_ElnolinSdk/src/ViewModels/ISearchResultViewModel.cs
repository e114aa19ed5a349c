/*
 * Begins handling a search request, receiving the ISearchViewModel that sent it.
 */
namespace Elnolin.Sdk.ViewModels
{
    public interface ISearchResultViewModel
    {
        void BeginHandleSearchRequest(ISearchViewModel sender);
    }
}
