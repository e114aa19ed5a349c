/*
 * Searches points of interest by name and holds the OSMBrowser control.
 */
using Elnolin.Sdk.Controls;

namespace Elnolin.Sdk.ViewModels
{
    public interface IPlacesTabViewModel
    {
        void SearchPOIWithName(string name);

        OSMBrowser Browser { get; set; }
    }
}
