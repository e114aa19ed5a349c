using System.Windows.Controls;

namespace Elnolin.Sdk.GroupingList
{
    /// <summary>
    /// The container of one item of a <see cref="GroupingListBox"/>.
    /// </summary>
    public class ListItem : ListBoxItem
    {
    }
}
