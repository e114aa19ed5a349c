/*
 * Duration change kinds, numbered 0 to 5, and the handler delegate receiving
 * DurationChangedEventArgs.
 */
namespace SelleVan.Editing
{
    public enum DurationChangedAction
    {
        Add = 0,
        Remove = 1,
        Replace = 2,
        Move = 3,
        Cut = 4,
        Zoom = 5,
    }

    public delegate void DurationChangedEventHandler(object sender, DurationChangedEventArgs e);
}
