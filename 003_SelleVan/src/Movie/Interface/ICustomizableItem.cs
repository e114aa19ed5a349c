/*
 * Lets an item report whether it is custom and carry a settable custom name.
 */
using System.Windows.Media.Animation;

using SelleVan.Editing.Interface;

namespace SelleVan.Movie.Interface
{
    public interface ICustomizableItem
    {
        bool IsCustom { get; }
        string CustomName { get; set; }
    }
}
