using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Base of the editor's view models: a node in a tree (timeline, tracks, items, effects,
    /// properties, asset groups) with a parent, child view models, expansion and selection state,
    /// property-change notification and disposal.
    /// </summary>
    public class TreeViewItemViewModel : DependencyObject, INotifyPropertyChanged, IDisposable
    {
        private readonly ObservableCollection<TreeViewItemViewModel> _children = new ObservableCollection<TreeViewItemViewModel>();
        private readonly TreeViewItemViewModel _parent;
        private bool _isExpanded;
        private bool _isSelected;
        private int _zIndex;
        private bool _disposed;

        public TreeViewItemViewModel(TreeViewItemViewModel parent)
        {
            _parent = parent;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public TreeViewItemViewModel Parent
        {
            get { return _parent; }
        }

        public ObservableCollection<TreeViewItemViewModel> Children
        {
            get { return _children; }
        }

        public virtual bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }
            }
        }

        public virtual bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// The drawing order of the node's element among its siblings.
        /// </summary>
        public virtual int ZIndex
        {
            get { return _zIndex; }
            set
            {
                _zIndex = value;
                OnPropertyChanged("ZIndex");
            }
        }

        /// <summary>
        /// The name UI automation finds the node's element by; the type name unless a view model
        /// gives its own.
        /// </summary>
        public virtual string AutomationId
        {
            get { return GetType().Name; }
        }

        /// <summary>
        /// The nearest ancestor of the given type (the node itself is not looked at), or null.
        /// </summary>
        public T FindParent<T>() where T : class
        {
            TreeViewItemViewModel node = _parent;
            while (node != null && !(node is T))
            {
                node = node.Parent;
            }
            return node as T;
        }

        /// <summary>
        /// The top node of the tree this node is in (the node itself when it has no parent).
        /// </summary>
        public TreeViewItemViewModel GetRootElement()
        {
            TreeViewItemViewModel node = this;
            while (node.Parent != null)
            {
                node = node.Parent;
            }
            return node;
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the child view models once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            if (disposing)
            {
                foreach (TreeViewItemViewModel child in _children)
                {
                    child.Dispose();
                }
            }
        }
    }
}
