/*
 * Carries the previous and the current EditToolType of a tool change. Both are set once in the
 * constructor and cannot be changed from outside afterwards.
 */
using System;

namespace SelleVan.Movie.Interface
{
    /// <summary>
    /// The timeline edit tool changed.
    /// </summary>
    public class MovieEditToolChangedEventArgs : EventArgs
    {
        public MovieEditToolChangedEventArgs(EditToolType oldTool, EditToolType newTool)
        {
            OldTool = oldTool;
            NewTool = newTool;
        }

        public EditToolType OldTool { get; private set; }

        public EditToolType NewTool { get; private set; }
    }
}
