using System.Windows.Controls;

namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// A tab of the options dialog. Tabs are exported with <c>[ExportOptionTab(priority)]</c>; a tab
    /// that other parts extend (<c>[ExportOptionTabExtension]</c>) names itself by its id.
    /// </summary>
    public class OptionTab : TabItem
    {
        public string OptionTabId { get; set; }

        /// <summary>
        /// Whether the options dialog opens on this tab (when no tab is asked for); no by default.
        /// </summary>
        public virtual bool IsDefaultSelected
        {
            get { return false; }
        }
    }
}
