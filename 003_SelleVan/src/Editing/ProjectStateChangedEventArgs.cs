using System;

namespace SelleVan.Editing
{
    /// <summary>
    /// The project was created, opened, saved or closed.
    /// </summary>
    public class ProjectStateChangedEventArgs : EventArgs
    {
    }
}
