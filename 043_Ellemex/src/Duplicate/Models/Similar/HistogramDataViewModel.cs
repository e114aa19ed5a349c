namespace Ellemex.Duplicate.Models.Similar
{
    /// <summary>
    /// Colour histogram that HistogramViewer draws (its DataContext): the pixel count of each of
    /// the 256 levels of red, green and blue.
    /// </summary>
    public class HistogramDataViewModel
    {
        public int[] Red { get; set; }

        public int[] Green { get; set; }

        public int[] Blue { get; set; }
    }
}
