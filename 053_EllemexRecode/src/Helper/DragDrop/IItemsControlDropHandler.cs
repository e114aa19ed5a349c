using System.Windows;


namespace Ellemex.Recode.Helper.DragDrop
{
    /// <summary>
    /// Provides methods that can be used with <see cref="ItemsControlDropHelper"/>
    /// to create complex drag and drop experiences
    /// </summary>
    public interface IItemsControlDropHandler
    {
        /// <summary>
        /// Called to query the potential drag effects enabled
        /// for the data being dropped.
        /// </summary>
        DragDropEffects OnQueryDragDropEffects(IDataObject data);

        /// <summary>
        /// Called when an object is dropped on the control
        /// </summary>
        void OnDrop(IDataObject data, int insertionIndex);

        /// <summary>
        /// A data template for the placeholder that will be added into the
        /// tree
        /// </summary>
        DataTemplate DataTemplate { get; set; }
    }
}
