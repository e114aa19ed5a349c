using System.Globalization;

namespace Elnolin.Sdk.Interfaces
{
    /// <summary>
    /// This interface is used by the view model to segregate the grouping information from the view.
    /// </summary>
    public interface IGroupableItem
    {
        /// <summary>
        /// Returns the group name which the item belongs to.
        /// One item can be map to only one group name.
        /// </summary>
        /// <param name="level">The level parameter is the depth for the item to be grouped, starts at 0 (the first level).</param>
        /// <param name="culture">This parameter provides culture information which is used to determine the language-specific mapping.</param>
        /// <returns>The group then the item belongs to.</returns>
        object GroupNameFromItem(int level, CultureInfo culture);

        /// <summary>
        /// Gets the group image source for the item in the specific level.
        /// </summary>
        /// <param name="level">The level parameter is the depth for the item to be grouped, starts at 0 (the first level).</param>
        /// <param name="culture">This parameter provides culture information which is used to determine the language-specific mapping.</param>
        /// <returns>The image source of the group.</returns>
        string ImageSourceFromItem(int level, CultureInfo culture);
    }
}
