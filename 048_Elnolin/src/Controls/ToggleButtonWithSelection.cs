/*
 * Gives a toggle button a bindable IsSelected dependency property, kept apart from its checked
 * state.
 */
namespace Elnolin.Controls;

using System.Windows;
using System.Windows.Controls.Primitives;

public class ToggleButtonWithSelection : ToggleButton
{
    /// <summary>
    /// The false default in the metadata means IsSelected reads false until it is set or bound.
    /// </summary>
    public static readonly DependencyProperty IsSelectedProperty =
        DependencyProperty.Register("IsSelected", typeof(bool), typeof(ToggleButtonWithSelection), new UIPropertyMetadata(false));

    public bool IsSelected
    {
        get { return (bool)(this.GetValue(IsSelectedProperty)); }
        set { this.SetValue(IsSelectedProperty, value); }
    }
}
