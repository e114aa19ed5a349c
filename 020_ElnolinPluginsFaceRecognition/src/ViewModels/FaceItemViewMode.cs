/*
 * Undefined is the first member, so it has the value zero and is what an unset field of this type
 * holds. FacesBrowsingViewModel checks for Description, FacePhotos and FacesGroupPhoto to choose
 * how it refreshes its items.
 */
namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    /// <summary>
    /// The views of the face browsing.
    /// </summary>
    public enum FaceItemViewMode
    {
        Undefined,
        FaceMainBrowsing,
        FaceStack,
        FaceStackView,
        FacePersonView,
        FaceThumbnail,
        FaceDetail,
        FaceDetailView,
        FacePhotos,
        FullPhoto,
        FacesGroup,
        FacesGroupPhoto,
        FacesGroupThumbnail,
        GroupDetailView,
        Description,
        FaceLicenseMessage,
        FaceUpgrading,
        FaceFirUpgrading
    }
}
