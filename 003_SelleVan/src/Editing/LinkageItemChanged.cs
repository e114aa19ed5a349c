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
	}

    public enum InfoFieldType
    {
        TimelineDrag,
        TimelinePaste,
        BackgroundRendering,
        EasymodeMusic,
    }
}
