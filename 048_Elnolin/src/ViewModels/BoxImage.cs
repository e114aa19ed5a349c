namespace Elnolin.ViewModels
{
    /// <summary>
    /// Holds a ready image where a view shows an item's thumbnail (e.g. a place group without items
    /// shows the default photo thumbnail): Thumbnail is the image.
    /// </summary>
    public class BoxImage<T>
        where T : class
    {
        public BoxImage(T image)
        {
            Thumbnail = image;
        }

        public T Thumbnail { get; private set; }
    }
}
