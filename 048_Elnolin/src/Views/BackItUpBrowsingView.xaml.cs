/*
 * Code-behind for the browsing view, which the NonShared policy makes the container create anew
 * for each import. The constructor builds the XAML-defined tree first and then subscribes to
 * Loaded and Unloaded, which WPF can raise more than once as the view enters and leaves the
 * element tree.
 */
namespace Elnolin.Views
{
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Controls;

    using Elnolin.Sdk.Attributes;
    using Elnolin.Sdk.Interfaces.ViewModels;
    using Elnolin.Sdk.Interfaces.Views;
    using Elnolin.Sdk.Providers;
    using Elnolin.Sdk.Services;
    using Elnolin.Sdk.ViewModels;
    using Elnolin.ViewModels;

    /// <summary>
    /// Interaction logic for BackItUpBrowsingView.xaml
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class BackItUpBrowsingView
    {
        #region Constructor
        public BackItUpBrowsingView()
        {
            this.InitializeComponent();
            this.Loaded += this.self_Loaded;
            this.Unloaded += this.self_Unloaded;
        }

        private void self_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        private void self_Loaded(object sender, RoutedEventArgs e)
        {
        }

        #endregion
    }
}
