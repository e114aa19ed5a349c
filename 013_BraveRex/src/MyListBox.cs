using System.Windows.Controls;

namespace BraveRex
{
    /// <summary>
    /// The list that TagsView shows a tag's files in.
    /// </summary>
    public class MyListBox : ListBox
    {
    }
}
