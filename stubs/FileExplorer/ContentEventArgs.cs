// Stand-in for FileExplorer's ContentEventArgs: an event about one item. IsProperty is true when the item's own
// property was set, false when the change was passed on to it from a parent or child.
using System;

namespace FileExplorer
{
    public class ContentEventArgs<T> : EventArgs
    {
        public ContentEventArgs(T content, bool isProperty)
        {
            Content = content;
            IsProperty = isProperty;
        }

        public T Content { get; private set; }

        public bool IsProperty { get; private set; }
    }
}
