using System;
using System.Collections.ObjectModel;
using System.Windows.Data;

namespace MiniHub.ViewModels
{
    /// <summary>
    /// A group of a grouped view (e.g. the faces of one person) as a selectable list entry: its
    /// name and its items.
    /// </summary>
    public class CollectionViewGroupWrapper
    {
        public CollectionViewGroupWrapper(CollectionViewGroup group)
        {
            if (group == null)
                throw new ArgumentNullException("group");

            Group = group;
        }

        public CollectionViewGroup Group { get; private set; }

        public object Name
        {
            get { return Group.Name; }
        }

        public ReadOnlyObservableCollection<object> Items
        {
            get { return Group.Items; }
        }

        public int ItemCount
        {
            get { return Group.ItemCount; }
        }

        public override string ToString()
        {
            return Convert.ToString(Name, System.Globalization.CultureInfo.CurrentCulture);
        }
    }
}
