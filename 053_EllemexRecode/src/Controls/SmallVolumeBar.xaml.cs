/*
 * Volume bar user control whose code-behind does nothing except load its XAML-defined content
 * through InitializeComponent.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Ellemex.Recode.Controls
{
    /// <summary>
    /// Interaction logic for SmallVolumeBar.xaml
    /// </summary>
    public partial class SmallVolumeBar : UserControl
    {
        public SmallVolumeBar()
        {
            InitializeComponent();
        }
    }
}
