using System;
using System.Collections.Generic;
using System.Linq;
using Elnolin.Sdk.ViewModels;
using MediaKind = Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// A slideshow in the publish list, published as one video: a slideshow of the library, or the selected photos as a
    /// quick slideshow (PublishSlideshowViewModel).
    /// </summary>
    public class PublishItemSlideshow : PublishItem
    {
        public PublishItemSlideshow(int newPosition, SlideshowViewModel slideshowViewModel)
            : base(newPosition)
        {
            if (slideshowViewModel == null)
            {
                throw new ArgumentNullException(nameof(slideshowViewModel));
            }

            SlideshowViewModel = slideshowViewModel;
            PublishTitle = slideshowViewModel.Name;
        }

        public SlideshowViewModel SlideshowViewModel { get; private set; }

        /// <summary>
        /// The slides of the slideshow.
        /// </summary>
        public IList<ISlideshowItem> Items
        {
            get { return SlideshowViewModel.AllItems.ToList(); }
        }

        public override MediaKind MediaKind
        {
            get { return MediaKind.Video; }
        }

        public override Uri Uri
        {
            get { return null; }
        }

        /// <summary>
        /// A slideshow can be published while it has slides and none of them is a broken file.
        /// </summary>
        internal override bool PreemptiveCheck(IEnumerable<string> brokenFiles, out bool dialogShown, bool needShowDialog)
        {
            dialogShown = false;
            var broken = new HashSet<string>(brokenFiles ?? Enumerable.Empty<string>(), StringComparer.CurrentCultureIgnoreCase);
            return Items.Count > 0 && Items.All(item => item.Uri == null || !broken.Contains(item.Uri.LocalPath));
        }
    }
}
