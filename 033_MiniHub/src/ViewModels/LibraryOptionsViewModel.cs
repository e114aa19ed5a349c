using System.ComponentModel.Composition;
using Elnolin.Sdk.ViewModels;

namespace MiniHub.ViewModels
{
    /// <summary>
    /// The browser's page of the library options (watched folders): the SDK's page, marked as the
    /// browser's so that a folder change is noted for the browser (MB_FOLDER).
    /// </summary>
    [Export]
    public class LibraryOptionsViewModel : LibraryOptionsViewModelBase
    {
        public override bool IsMiniHub
        {
            get { return true; }
        }
    }
}
