/*
 * A progress window that is owned by the currently active window and binds to itself. Once loaded
 * it removes the system menu, it can be dragged by its title bar, and its cancel button records
 * the request in IsCanceled before closing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using Microsoft.Win32;
using System.Windows.Input;
using System.Windows.Interop;

namespace BraveRex
{
    /// <summary>
    /// ProgressDialog.xaml 的交互逻辑
    /// </summary>
    public partial class ProgressDialog : Window
    {
        public ProgressDialog(string title)
        {
            this.Title = title;
            this.Owner = System.Windows.Application.Current.FindActiveWindow();
            this.DataContext = this;

            this.Loaded += ProgressDialog_Loaded;
            InitializeComponent();
        }

        /// <summary>
        /// The native window handle exists only once the window has loaded. Clearing WS_SYSMENU in
        /// the style bits removes the title-bar system menu and its close box.
        /// </summary>
        void ProgressDialog_Loaded(object sender, RoutedEventArgs e)
        {
            IntPtr hwnd = new WindowInteropHelper(this).Handle;
            int val = NativeMethods.GetWindowLong(hwnd, NativeMethods.GWL_STYLE);
            NativeMethods.SetWindowLong(hwnd, NativeMethods.GWL_STYLE, val & ~NativeMethods.WS_SYSMENU);
        }

        private void TitleBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        /// <summary>
        /// The cancel button sets this to true just before closing, so a caller can read it
        /// afterwards to tell a cancel apart from any other close.
        /// </summary>
        public bool IsCanceled { get; set; }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            IsCanceled = true;
            this.Close();
        }
    }
}
