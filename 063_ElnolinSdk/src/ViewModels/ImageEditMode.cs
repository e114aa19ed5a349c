/*
 * A value type holding four flags for image editing, with static presets for common screens. Each
 * preset getter builds a new value every time, so a caller changing a returned copy leaves later
 * presets as they were.
 */
namespace Elnolin.Sdk.ViewModels
{
    public struct ImageEditMode
    {
        public bool IsPhotoStripeAllowed { get; set; }

        public bool IsModificationControlVisible { get; set; }

        public bool CanPlayQuickSlideshow { get; set; }

        public bool IsShowNameFaceDialog { get; set; }

        public static ImageEditMode Normal
        {
            get
            {
                return new ImageEditMode
                {
                    IsPhotoStripeAllowed = true,
                    IsModificationControlVisible = false,
                    IsShowNameFaceDialog = false,
                    CanPlayQuickSlideshow = true,
                };
            }
        }

        /// <summary>
        /// IsShowNameFaceDialog is not set here, so it keeps the struct default of false.
        /// </summary>
        public static ImageEditMode ShowModificationDialog
        {
            get
            {
                return new ImageEditMode
                {
                    IsPhotoStripeAllowed = true, IsModificationControlVisible = true, CanPlayQuickSlideshow = true
                };
            }
        }

        /// <summary>
        /// This preset matches ShowModificationDialog except that the quick slideshow is turned
        /// off.
        /// </summary>
        public static ImageEditMode SlideshowImageEdit
        {
            get
            {
                return new ImageEditMode
                {
                    IsPhotoStripeAllowed = true, IsModificationControlVisible = true, CanPlayQuickSlideshow = false
                };
            }
        }

        /// <summary>
        /// Only two flags are set, so photo stripe and modification control both stay at their
        /// default of false.
        /// </summary>
        public static ImageEditMode ShowNamingFaceDialog
        {
            get
            {
                return new ImageEditMode { CanPlayQuickSlideshow = true, IsShowNameFaceDialog = true };
            }
        }
    }
}
