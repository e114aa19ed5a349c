using System.ComponentModel.Composition;
using System.Windows.Controls;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Views
{
    public partial class BackItUpImageVideoBrowsingView : UserControl
    {
        /// <summary>
        /// Only loads its markup.
        /// </summary>
        public BackItUpImageVideoBrowsingView()
        {
            InitializeComponent();
        }
    }
}
