using System.ComponentModel;
using System.Windows;

namespace SelleVan
{
    /// <summary>
    /// Base of the pages' view models: a dependency object (its dispatcher and dependency
    /// properties) that reports property changes, under an optional parent view model.
    /// </summary>
    public class TreeViewItemViewModel : DependencyObject, INotifyPropertyChanged
    {
        private readonly TreeViewItemViewModel _parent;

        public TreeViewItemViewModel(TreeViewItemViewModel parent)
        {
            _parent = parent;
        }

        public TreeViewItemViewModel Parent
        {
            get { return _parent; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
