/*
 * Code-behind for the view exported as "MainViewMode.BIUShareSlideshowBrowsing", created anew for
 * each import, which takes its data context from the shared view-model registry under that same
 * key.
 */
using Elnolin.Sdk.Attributes;
using System.ComponentModel.Composition;

namespace Elnolin.Views
{
    [ExportView("MainViewMode.BIUShareSlideshowBrowsing")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class BIUShareSlideshowBrowsingView
    {
        public BIUShareSlideshowBrowsingView()
        {
            InitializeComponent();
            // This lookup key must stay equal to the export key, because that string alone ties
            // the view to its view model.
            DataContext = Elnolin.Sdk.Locator.Instance.ViewModels["MainViewMode.BIUShareSlideshowBrowsing"];
            
            Loaded += self_Loaded;
            Unloaded += self_Unloaded;
        }

        void self_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        void self_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
        }

    }
}
