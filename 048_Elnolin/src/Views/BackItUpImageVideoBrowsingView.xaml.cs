/*
 * Browsing view for the image and video mode. At construction, each instance takes its DataContext
 * from the locator's view model registered under that mode's key.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Views
{
    [ExportView("MainViewMode.BackItUpImageAndVideoBrowsing")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class BackItUpImageVideoBrowsingView : UserControl
    {
        public BackItUpImageVideoBrowsingView()
        {
            InitializeComponent();
            DataContext = Elnolin.Sdk.Locator.Instance.ViewModels["MainViewMode.BackItUpImageAndVideoBrowsing"];
        }
    }
}
