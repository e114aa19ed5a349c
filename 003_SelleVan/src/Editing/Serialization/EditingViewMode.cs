/*
 * Two view modes; Advanced and Easy are aliases sharing values 0 and 1.
 */
namespace SelleVan.Editing.Serialization
{
    public enum EditingViewMode
    {
        Timeline = 0,
        Storyboard = 1,
        Advanced = Timeline,
        Easy = Storyboard,
    }
}
