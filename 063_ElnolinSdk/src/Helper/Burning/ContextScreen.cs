/*
 * Names the burning-area screens; None is 0, and the rest count up from 1 to 4.
 */
namespace Elnolin.Sdk.Helper.Burning
{
    public enum ContextScreen
    {
        None = 0,
        BurningScreen,
        SlideshowProjectEditingScreen,
        MediaBrowsingScreen, // From MediaBrowser
        CopyDiscScreen
    }
}
