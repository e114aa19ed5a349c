/*
 * Two display choices, default and compact, for a numeric up-down control.
 */
namespace CommonUI.Controls
{
    public enum NumericUpDownDisplayType
    {
        Default,

        Compact
    }
}
