/*
 * A ToggleButton whose static constructor makes its default style key its own type, so the theme's
 * style for this type supplies its look.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace CommonUI.Controls
{
    public class HorizontalToggleSwitch : ToggleButton
    {
        static HorizontalToggleSwitch()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HorizontalToggleSwitch),
            new FrameworkPropertyMetadata(typeof(HorizontalToggleSwitch)));
        }
    }
}
