using System.Windows;
using SelleVan.EditingUI;
using SelleVan.NVResources;

namespace SelleVan
{
    /// <summary>
    /// Asks the user whether to go on (Yes/No).
    /// </summary>
    public static class ContinueQueryHelper
    {
        public static bool GetQueryResult(QueryType type)
        {
            var result = SelleVan.EditingUI.MessageBox.Show(Strings.GetString(type.ToString()), Strings.EditingUIDialogSelleVan,
                                                            MessageBoxButtons.YesNo, MessageBoxImage.Question);
            return result == MessageBoxResult.Yes;
        }
    }
}
