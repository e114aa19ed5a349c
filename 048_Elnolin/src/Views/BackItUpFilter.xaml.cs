/*
 * Code-behind for a user control that is exported through MEF as custom header-bar content for the
 * "PositionRight4" slot. The NonShared policy gives each import its own instance.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using MediaHome.BackendProxy;
using MediaHome.Scanner;
using Ellemex.Library.Extensions;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Settings;

namespace Elnolin.Views
{
    /// <summary>
    /// Interaction logic for BackItUpFilter.xaml
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportCustomHeaderBarContent( "PositionRight4")]
    public partial class BackItUpFilter : UserControl
    {
        public BackItUpFilter()
        {
            // Builds the control's visual tree from its XAML; the constructor does no other setup.
            InitializeComponent();
        }
    }
}
