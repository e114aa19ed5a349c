/*
 * A tool window whose code only loads its XAML-defined content when constructed.
 */
using System.Windows;
using Ellemex.Framework.UXLibrary.Controls;

namespace Elnolin.Dialogs
{
    public partial class AndroidDeviceConnectedDialog: ToolWindow
    {
        public AndroidDeviceConnectedDialog()
        {
            InitializeComponent();
        }
    }
}
