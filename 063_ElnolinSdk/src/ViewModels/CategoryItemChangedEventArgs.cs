using System;

namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// Provides data for the SidebarCategory.CategoryChanged event
    /// </summary>
    public class CategoryItemChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets a value indicating whether the category is expanded
        /// </summary>
        public bool IsExpanded { get; set; }

        /// <summary>
        /// Gets or sets the item to select
        /// </summary>
        public SidebarItem ItemToSelect { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the item to select is a new Item
        /// </summary>
        public bool IsAdded { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the item to select is a removed Item
        /// </summary>
        public bool IsRemoved { get; set; }
    }
}
