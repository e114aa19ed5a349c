/*
 * Picture publishing item that adds nothing to the shared wrapping and change forwarding of
 * library items.
 */
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    public class PublishItemPicture : PublishItemLibraryViewModel
    {
        public PublishItemPicture(int newPosition, LibraryItemViewModel itemViewModel) :  base(newPosition, itemViewModel)
        {
        }
    }
}
