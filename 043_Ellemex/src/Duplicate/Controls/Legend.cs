using System.Windows.Media;

namespace Ellemex.Duplicate.Controls
{
    /// <summary>
    /// One entry of a chart's legend: the category, its name and its colour.
    /// </summary>
    public class Legend
    {
        public string DisplayName { get; set; }

        public Category LegendType { get; set; }

        public Brush Color { get; set; }
    }
}
