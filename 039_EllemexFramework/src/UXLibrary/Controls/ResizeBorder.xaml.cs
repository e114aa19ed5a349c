/*
 * Code-behind that only loads the element's markup through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ellemex.Framework.UXLibrary.Controls
{
  internal partial class ResizeBorder
  {
    public ResizeBorder() => InitializeComponent();
  }
}
