using SelleVan.Common;

namespace SelleVan.Editing
{
    /// <summary>
    /// A guide line on the preview: its direction and its position.
    /// </summary>
    public class GuideLine : DataModel
    {
        public GuideLineType Type { get; set; }

        public double Position { get; set; }
    }
}
