using SelleVan.Movie.Interface;
using SelleVan.Utilities;

namespace SelleVan.Editing
{
    internal delegate void LinkageItemChangedEventHandler(object sender, LinkageItemChangedEventArgs e);

	/// <summary>
	/// Shows or hides the info field named by an InfoFieldType.
	/// </summary>
	public enum InfoFieldAction
	{
		Show,
        Hide,
        // 040's other actions on the info field.
        Set,
        Modify,
	}

    public enum InfoFieldType
    {
        TimelineDrag,
        TimelinePaste,
        BackgroundRendering,
        EasymodeMusic,
        // 040's other kinds of message.
        Null,
        Information,
        OPERATION_TYPE,
    }
}
