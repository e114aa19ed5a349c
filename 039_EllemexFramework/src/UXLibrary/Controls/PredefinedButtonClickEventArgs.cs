/*
 * Routed event data for a predefined-button click, which also carries the button that was clicked
 * along with the routed event and its source.
 */
using System.Windows;

namespace Ellemex.Framework.UXLibrary.Controls
{
  public class PredefinedButtonClickEventArgs : RoutedEventArgs
  {
    public PredefinedButtonClickEventArgs()
    {
    }

    public PredefinedButtonClickEventArgs(RoutedEvent routedEvent) : base(routedEvent)
    {
    }

    public PredefinedButtonClickEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
    {
    }

    public PredefinedButtonId Button { get; set; }
  }
}
