using System.Windows.Controls;

namespace Ellemex.Recode.Helper.DragDrop
{
    /// <summary>
    /// Interface to add or remove drag and drop support
    /// </summary>
    public interface IDragDropHandler
    {
        /// <summary>
        /// Add drag and drop support.
        /// </summary>
        void Attach(ItemsControl control);
        
        /// <summary>
        /// Remove drag and drop support.
        /// </summary>
        void Detach();

    }
}
