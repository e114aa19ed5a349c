/*
 * Code-behind for the account view; the constructor calls InitializeComponent, which builds the
 * element tree declared in the paired XAML, and this part of the class adds nothing else.
 */
namespace Elnolin.Views
{
    using System.Windows.Controls;

    using Elnolin.Sdk.Attributes;
    using Elnolin.Sdk.Interfaces.ViewModels;
    using Elnolin.Sdk.Interfaces.Views;
    using Elnolin.Sdk.Model;
    using Elnolin.Sdk.Model.Interfaces;
    using Elnolin.Sdk.Providers;
    using Elnolin.Sdk.Services;
    using Elnolin.Sdk.ViewModels;

    /// <summary>
    /// Interaction logic for BackItUpAccountView.xaml
    /// </summary>
    public partial class BackItUpAccountView
    {
        #region constructor
        public BackItUpAccountView()
        {
            this.InitializeComponent();
        }

        #endregion
    }
}
