/*
 * Video publishing item; its metadata, change forwarding and publish check all come from the
 * shared library-item base.
 */
using System.Windows;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    public class PublishItemVideo : PublishItemLibraryViewModel
    {
        public PublishItemVideo(int newPosition, LibraryItemViewModel itemViewModel): base(newPosition, itemViewModel) 
        {
        }

    }
}
