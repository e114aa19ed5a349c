namespace Utilities
{
    /// <summary>
    /// How a tooltip is drawn: plainly, or with the program's tooltip style.
    /// </summary>
    public enum ToolTipTemplateType
    {
        Simple,
        Standard
    }
}
