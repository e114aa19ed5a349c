/*
 * Exported as the plain image browsing view model. All of its behaviour comes from
 * ImageBrowsingViewModelBase.
 */
using Elnolin.Sdk.Composition;
using Elnolin.Sdk.Features.LastView;
using Elnolin.Sdk.ViewModels;
using Elnolin.Sdk.Resources;
using System.ComponentModel.Composition;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Sdk.Attributes;
using Elnolin.Helper;
using System.Windows.Controls;

namespace Elnolin.ViewModels
{
    [Export]
    [ExportViewModel("ImageVideoLibraryViewMode.ImageBrowsing")]
    public class ImageBrowsingViewModel : ImageBrowsingViewModelBase
    {

    }

}
