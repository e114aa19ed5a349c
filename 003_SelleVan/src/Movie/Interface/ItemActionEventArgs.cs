using SelleVan.Editing;
using System;

namespace SelleVan.Movie.Interface
{
    /// <summary>
    /// An action on a timeline item (or on none), with the positions it concerns; -1 where none applies.
    /// </summary>
    public class ItemActionEventArgs : EventArgs
    {
        public ItemActionEventArgs(ItemAction action, VisualItem item, long startPos, long endPos)
        {
            Action = action;
            Item = item;
            StartPos = startPos;
            EndPos = endPos;
        }

        public ItemActionEventArgs(ItemAction action, VisualItem item)
            : this(action, item, -1, -1)
        {
        }

        public ItemAction Action { get; private set; }

        public VisualItem Item { get; private set; }

        public long StartPos { get; private set; }

        public long EndPos { get; private set; }
    }
}
