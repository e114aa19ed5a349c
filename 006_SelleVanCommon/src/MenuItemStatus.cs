namespace SelleVan.Common
{
    /// <summary>
    /// One entry of the host's button table: whether the menu item with this id is shown and enabled.
    /// </summary>
    public class MenuItemStatus
    {
        public MenuItemID ID { get; set; }

        public bool Show { get; set; }

        public bool Enable { get; set; }
    }
}
