/*
 * Code-behind for a user control that only loads its XAML content and has no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using Ellemex.Recode.ViewModels;
namespace Ellemex.Recode.Controls
{
    /// <summary>
    /// TrimScaleControl.xaml 的交互逻辑
    /// </summary>
    public partial class TrimScaleControl : UserControl
    {
        public TrimScaleControl()
        {
            InitializeComponent();
        }
    }
}
