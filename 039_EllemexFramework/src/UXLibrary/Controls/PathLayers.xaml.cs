/*
 * Code-behind for a markup-defined element that reports pointer hover in IsHovered, with a Target
 * control and a Geometry exposed for its markup. While IsTargetHovered is true every mouse handler
 * returns early, leaving IsHovered and the private flag unchanged. Otherwise entering sets
 * IsHovered to true, and leaving sets it to isMouseOver.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Ellemex.Framework.UXLibrary.Controls
{
  internal partial class PathLayers
  {
    public static readonly DependencyProperty TargetProperty =
      DependencyProperty.Register(
        "Target",
        typeof(Control),
        typeof(PathLayers));

    public static readonly DependencyProperty GeometryProperty =
      DependencyProperty.Register(
        "Geometry",
        typeof(Geometry),
        typeof(PathLayers));

    public static readonly DependencyProperty IsTargetHoveredProperty =
      DependencyProperty.Register(
        "IsTargetHovered",
        typeof(bool),
        typeof(PathLayers));

    public static readonly DependencyProperty IsHoveredProperty =
      DependencyProperty.Register(
        "IsHovered",
        typeof(bool),
        typeof(PathLayers));

    /// <summary>
    /// Set true by a left button press and reset to false by any mouse move, so at MouseLeave it is
    /// true only when the press was the later of those two events.
    /// </summary>
    private bool isMouseOver;

    public PathLayers() => InitializeComponent();

    public Control Target
    {
      get => (Control)GetValue(TargetProperty);
      set => SetValue(TargetProperty, value);
    }

    public Geometry Geometry
    {
      get => (Geometry)GetValue(GeometryProperty);
      set => SetValue(GeometryProperty, value);
    }

    public bool IsTargetHovered
    {
      get => (bool)GetValue(IsTargetHoveredProperty);
      set => SetValue(IsTargetHoveredProperty, value);
    }

    public bool IsHovered
    {
      get => (bool)GetValue(IsHoveredProperty);
      set => SetValue(IsHoveredProperty, value);
    }

    protected override void OnMouseEnter(MouseEventArgs e)
    {
      if(IsTargetHovered)
        return;

      IsHovered = true;
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      if(IsTargetHovered)
        return;

      // IsHovered can therefore stay true after the pointer leaves.
      IsHovered = isMouseOver;
    }

    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
    {
      if(IsTargetHovered)
        return;

      isMouseOver = true;
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      if(IsTargetHovered)
        return;

      isMouseOver = false;
    }
  }
}
