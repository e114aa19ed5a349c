/*
 * Code-behind for the main BackItUp browsing view, exported under the
 * "MainViewMode.BackItUpBrowsing" view mode.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using MediaHome.Browsing.Contracts;
using MediaHome.Browsing.Contracts.FolderBrowsing;
using Ellemex.Library.Extensions;
using Elnolin.Base;
using Elnolin.Sdk.Attributes;
using FileFormat = Elnolin.Sdk.Logic.FileFormat;

namespace Elnolin.Views
{
    /// <summary>
    /// Interaction logic for BackItUpView.xaml
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportView("MainViewMode.BackItUpBrowsing")]
    public partial class BackItUpView : UserControl
    {
        public BackItUpView()
        {
            InitializeComponent();
            // The view model is looked up with the same key string as the ExportView contract, so
            // the two must stay identical or the bindings get the wrong context.
            DataContext = Elnolin.Sdk.Locator.Instance.ViewModels["MainViewMode.BackItUpBrowsing"];
        }
    }
}
