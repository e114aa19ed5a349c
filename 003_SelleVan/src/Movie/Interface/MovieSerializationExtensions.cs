using SelleVan.Editing;

namespace SelleVan.Movie.Interface
{
    /// <summary>
    /// Saving a movie into a project file and restoring it from one, through the timeline's
    /// saver and serializer.
    /// </summary>
    public static class MovieSerializationExtensions
    {
        public static void SerializeTo(this IMovie movie, out SelleVan.Editing.Serialization.Timeline timeline)
        {
            timeline = new TimelineSaver().Save((Timeline)movie);
        }

        public static void DeserializeFrom(this IMovie movie, SelleVan.Editing.Serialization.Timeline timeline)
        {
            new TimelineSerializer().Load((Timeline)movie, timeline);
        }
    }
}
