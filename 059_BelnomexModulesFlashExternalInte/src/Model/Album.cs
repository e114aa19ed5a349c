/*
 * Holds a labelled album of child nodes. Because the album is itself an IPhotoNode, its children
 * can be photos or further albums, so albums can nest into a tree. The child list is private: the
 * Nodes getter returns a fresh array, so editing that array never changes the album. Only Add,
 * AddRange, Remove, Clear, Sort and the Nodes setter change it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belnomex.Modules.Flash.ExternalInterface.Model
{
    public class Album : IPhotoNode
    {
        private string _id;
        private string _label;
        private string _urlThumb;
        private List<IPhotoNode> _nodes = new List<IPhotoNode>();
        /// <summary>
        /// Starts as true, so a new album counts as loaded until a caller sets it otherwise.
        /// </summary>
        private bool _loaded = true;

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Label
        {
            get { return _label; }
            set { _label = value; }
        }

        public string UrlThumb
        {
            get { return _urlThumb; }
            set { _urlThumb = value; }
        }

        public IPhotoNode[] Nodes
        {
            get { return _nodes.ToArray(); }
            // Copies the given array into a new list; a null array makes the List constructor
            // throw ArgumentNullException.
            set { _nodes = new List<IPhotoNode>(value); }
        }

        public bool Loaded
        {
            get { return _loaded; }
            set { _loaded = value; }
        }

        public void Add(IPhotoNode node)
        {
            _nodes.Add(node);
        }

        public void AddRange(IPhotoNode[] nodes)
        {
            _nodes.AddRange(nodes);
        }

        public void Remove(IPhotoNode node)
        {
            _nodes.Remove(node);
        }

        public void Clear()
        {
            _nodes.Clear();
        }

        public void Sort(IComparer<IPhotoNode> comparer)
        {
            _nodes.Sort(comparer);
        }
    }
}
