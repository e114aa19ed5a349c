// Stand-in for WPF's CollectionViewSource (PresentationFramework): each source gives its own view of the
// collection, filtered and sorted as the view is set.
using System.Collections;
using System.ComponentModel;

namespace System.Windows.Data
{
    public class CollectionViewSource
    {
        private ICollectionView view;

        public object Source { get; set; }

        public ICollectionView View
        {
            get
            {
                if (view == null && Source is IEnumerable)
                {
                    view = new SourceCollectionView((IEnumerable)Source);
                }
                return view;
            }
        }
    }
}
