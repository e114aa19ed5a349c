using System.Windows.Controls;

namespace SelleVan.Common
{
    /// <summary>
    /// The editor's tool-bar button (032's PageToolBar and project type dialog, 040's footer). Its look
    /// comes from the theme's style; callers use only the Button members.
    /// </summary>
    public class ImageButton : Button
    {
    }
}
