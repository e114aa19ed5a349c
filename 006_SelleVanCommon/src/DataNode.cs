using System;
using System.Windows;


namespace SelleVan.Common
{
    /// <summary>
    /// Data Model Class that doesn't implement specifically data access, but
    /// keeps a weak reference to its parent node.
    /// </summary>
    public class DataNode : DataModel
    {
        /// <summary>
        /// Held weakly so a child never keeps its parent alive. Parent reads null once the parent
        /// has been collected.
        /// </summary>
        protected WeakReference _parent;

        public virtual DataNode Parent
        {
            get
            {
                if (this._parent == null || !this._parent.IsAlive)
                    return null;

                return this._parent.Target as DataNode;
            }
            set { this._parent = new WeakReference(value); }
        }

        /// <summary>
        /// Walks upward and returns the nearest ancestor of type T, never this node itself. Returns
        /// null if there is none.
        /// </summary>
        public T FindParent<T>()
           where T : DataModel
        {
            if (this.Parent == null)
                return null;

            if (this.Parent is T)
                return this.Parent as T;

            return this.Parent.FindParent<T>();
        }

    }

}
