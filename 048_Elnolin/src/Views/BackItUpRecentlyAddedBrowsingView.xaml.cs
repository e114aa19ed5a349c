/*
 * Code-behind for the view exported as "MainViewMode.BackItUpRecentlyAddedBrowsing", one instance
 * per import, which only loads its markup.
 */
using Elnolin.Sdk.Attributes;
using System.ComponentModel.Composition;

namespace Elnolin.Views
{
    [ExportView("MainViewMode.BackItUpRecentlyAddedBrowsing")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class BackItUpRecentlyAddedBrowsingView
    {
        public BackItUpRecentlyAddedBrowsingView()
        {
            InitializeComponent();
        }
    }
}
