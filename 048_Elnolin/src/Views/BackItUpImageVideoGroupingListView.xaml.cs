/*
 * Grouping list view whose code only builds its markup. Unlike its sibling views, it carries no
 * export attribute.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Views
{
    public partial class BackItUpImageVideoGroupingListView : UserControl
    {
        public BackItUpImageVideoGroupingListView()
        {
            InitializeComponent();
        }
    }
}
