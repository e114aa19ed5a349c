/*
 * Keeps the photo rated album's star level and rated-star count in photo-specific settings, saving
 * each change at once. The base constructor and filters read these overrides, so photo choices
 * stay separate from the movie and default rated albums.
 */
namespace MiniHub.ViewModels
{
    using Elnolin.Sdk.Attributes;

    [ExportViewModel("MainViewMode.PhotoRatedSmartAlbum")]
    public class PhotoRatedSmartAlbumViewModel : PhotoVideoRatedSmartAlbumViewModel
    {
        protected override SmartAlbumStarLevel SmartAlbumStarLevel
        {
            get { return Properties.Settings.Default.SmartPhotoAlbumStarLevel; }
            set
            {
                Properties.Settings.Default.SmartPhotoAlbumStarLevel = value;
                Properties.Settings.Default.Save();
            }
        }

        protected override int SmartAlbumRatedStars
        {
            get { return Properties.Settings.Default.SmartPhotoAlbumRatedStars; }
            set
            {
                Properties.Settings.Default.SmartPhotoAlbumRatedStars = value;
                Properties.Settings.Default.Save();
            }
        }
    }
}
