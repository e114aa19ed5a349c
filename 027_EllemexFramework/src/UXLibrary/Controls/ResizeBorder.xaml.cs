/*
 * Code-behind for a XAML-defined element; its constructor only loads the markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ellemex.Framework.UXLibrary.Controls
{
    internal partial class ResizeBorder
    {
        public ResizeBorder()
        {
            InitializeComponent();
        }
    }
}
