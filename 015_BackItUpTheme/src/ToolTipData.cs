using Utilities.Common;

namespace BackItUp.Theme
{
    /// <summary>
    /// The content of a tooltip: the text of a string id.
    /// </summary>
    public class ToolTipData
    {
        public ToolTipData(string descriptionId)
        {
            Description = ResourceProvider.LoadString(descriptionId);
        }

        public string Description { get; set; }
    }
}
