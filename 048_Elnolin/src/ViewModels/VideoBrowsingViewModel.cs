/*
 * Exported as the plain video browsing view model. All behaviour is inherited from
 * VideoBrowsingViewModelBase, which it does not change.
 */
using Ellemex.Framework.MediaLibrary;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;
using System.ComponentModel.Composition;
using Elnolin.Sdk.Features.LastView;
using Elnolin.Sdk.Resources;
using Elnolin.Sdk.ViewModels;
using Elnolin.Helper;
using Ellemex.Framework.MediaLibrary.FolderManagement;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Sdk.Helper;

namespace Elnolin.ViewModels
{
    [Export]
    [ExportViewModel("ImageVideoLibraryViewMode.VideoBrowsing")]
    public class VideoBrowsingViewModel : VideoBrowsingViewModelBase
    {

    }
}
