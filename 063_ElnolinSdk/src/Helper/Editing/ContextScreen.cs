/*
 * Names the editing-area screens; SlideshowProjectEditingScreen is 2 here, as it is in the Burning
 * list.
 */
namespace Elnolin.Sdk.Helper.Editing
{
    public enum ContextScreen
    {
        None = 0,
        EditingPhotoScreen,
        SlideshowProjectEditingScreen,
        MediaBrowserScreen, // From MediaBrowser
        ViewingPhotosScreen
    }
}
