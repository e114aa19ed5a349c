namespace Ellemex.Recode.ViewModels
{
    /// <summary>
    /// The levels of the live guide's VideoEditingView page (no view of the program shows such a page); RangeSlider picks the
    /// guide step from them.
    /// </summary>
    public static class VideoEditingView
    {
        public enum VideoEditingViewIndex
        {
            trim, crop
        }
    }
}
