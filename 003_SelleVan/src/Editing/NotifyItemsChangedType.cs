/*
 * Item collection change kinds with explicit codes 0 to 4, and the internal delegate that handles
 * them.
 */
namespace SelleVan.Editing
{
	/// <summary>
	/// Summary description for NotifyItemsChangedType.
	/// </summary>
	public enum NotifyItemsChangedAction
	{
		Add = 0,
		Remove = 1,
		Replace = 2,
		Move = 3,
        Reset = 4,
	}

    internal delegate void NotifyItemsChangedEventHandler(object sender, NotifyItemsChangedEventArgs e);
}
