using System.Windows;

namespace Elnolin.Sdk.Interfaces
{
    /// <summary>
    /// This interface is to handover data between the views.
    /// </summary>
    public interface IElementHost
    {
        /// <summary>
        /// Adds a element to the States.
        /// </summary>
        /// <param name="element">The element to add.</param>
        void AddElement(FrameworkElement element);

        /// <summary>
        /// Removes a element from the States by the name.
        /// </summary>
        /// <param name="name">The name of the element to remove.</param>
        /// <returns>Returns true if the element was removed from the States.</returns>
        bool RemoveElement(string name);

        /// <summary>
        /// Removes a element from the States.
        /// </summary>
        /// <param name="element">The element to remove.</param>
        void RemoveElement(FrameworkElement element);
    }
}
