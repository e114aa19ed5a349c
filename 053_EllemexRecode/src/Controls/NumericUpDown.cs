namespace Ellemex.Recode.Controls
{
    /// <summary>
    /// The number editor of the stream settings: CommonUI's NumericUpDown under the name this
    /// part's views use.
    /// </summary>
    public class NumericUpDown : CommonUI.Controls.NumericUpDown
    {
    }
}
