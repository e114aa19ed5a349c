using System.Windows.Controls;
using System.Windows.Data;

namespace MiniHub.Views
{
    /// <summary>
    /// Base of the group album views (a person's, a pet's or a place's items): the items of the
    /// view model; the selection goes to the view model.
    /// </summary>
    public class FacesGroupView : UserControl
    {
        public FacesGroupView()
        {
            var list = ItemsListHelper.CreateItemsList();
            list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Items"));
            Content = list;
        }
    }
}
