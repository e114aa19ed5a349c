/*
 * Code-behind for the view exported as "MainViewMode.BIUShareImageAndVideoBrowsing", built anew
 * for each import, which takes its data context from the shared view-model registry under that
 * same key.
 */
using Elnolin.Sdk.Attributes;
using System.ComponentModel.Composition;

namespace Elnolin.Views
{
    [ExportView("MainViewMode.BIUShareImageAndVideoBrowsing")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class BIUShareImageAndVideoBrowsingView
    {
        public BIUShareImageAndVideoBrowsingView()
        {
            InitializeComponent();
            // The registry key matches the export key, so this string is the only thing that pairs
            // the view with its view model.
            DataContext = Elnolin.Sdk.Locator.Instance.ViewModels["MainViewMode.BIUShareImageAndVideoBrowsing"];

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
