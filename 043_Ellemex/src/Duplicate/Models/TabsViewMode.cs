/*
 * String keys for result tabs, written as a group and a kind joined by a dot.
 */
namespace Ellemex.Duplicate.Models
{
    public static class TabsViewMode
    {
        /// <summary>
        /// SimilarViewMode alone has no dot, while the plain exact key repeats its group as
        /// "Exact.Exact"; splitting "Similar.Resized" at '.' gives "Similar" and "Resized".
        /// </summary>
        public const string SimilarViewMode = "Similar";
        public const string ExactViewMode = "Exact.Exact";
        public const string ExactVideoViewMode = "Exact.Video";
        public const string ExactAudioViewMode = "Exact.Audio";

        public const string SimilarLocationViewMode = "Similar.Location";
        public const string SimilarMotiveViewMode = "Similar.Motive";
        public const string SimilarFormatsViewMode = "Similar.Formats";
        public const string SimilarResizedViewMode = "Similar.Resized";
        public const string SimilarSeriesImageViewMode = "Similar.SeriesImage";
        public const string SimilarOtherViewMode = "Similar.Other";
    }
}
