using System.ComponentModel.Composition;
using Elnolin.Sdk.Attributes;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The library's music browsing screen ("MainViewMode.MusicBrowsing"); the drag-and-drop thumbnail of its
    /// album groups takes it from the container.
    /// </summary>
    [Export]
    [ExportViewModel(MainViewMode.MusicBrowsing)]
    public class MusicBrowsingViewModel : MusicBrowsingViewModelBase
    {
    }
}
