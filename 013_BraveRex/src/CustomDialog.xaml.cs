/*
 * Modal message window with a title, body text and up to three buttons, shown through the static
 * Show methods. Show fills in the captions, collapses any button whose caption is empty and blocks
 * on ShowDialog. It then returns Result, which the button handlers set before closing. The window
 * is its own DataContext so the XAML can bind to Text.
 */
using System;
using System.Windows;
using System.Windows.Input;

using Ellemex.Brand;
using BraveRex.Resources;
using BraveRex.Menu;
using System.Windows.Media.Animation;
using System.Diagnostics;

namespace BraveRex
{
    /// <summary>
    /// Interaction logic for CustomDialog.xaml
    /// </summary>
    public partial class CustomDialog : Window
    {
        public CustomDialog()
        {
            InitializeComponent();

            this.DataContext = this;
        }

        // Using a DependencyProperty as the backing store for Text.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(CustomDialog));

        /// <summary>
        /// Defaults to false, so closing the window without pressing a button makes Show return
        /// false.
        /// </summary>
        private bool Result { get; set; }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public static bool Show(string title, string text, string button1 = "", string button2 = "", string button3 = "")
        {
            // A single caption is moved into the third slot; with "OK" alone, buttons one and two
            // collapse and only button three shows.
            if (!string.IsNullOrEmpty(button1) && string.IsNullOrEmpty(button2) && string.IsNullOrEmpty(button3))
            {
                return Show(Application.Current.FindActiveWindow(), title, text, string.Empty, string.Empty, button1);
            }
            else
            {
                return Show(Application.Current.FindActiveWindow(), title, text, button1, button2, button3);
            }
        }

        public static bool Show(Window owner, string title, string text, string button1Name = "", string button2Name = "", string button3Name = "")
        {
            if (owner != null && owner.IsActive == false)
            {
                owner.Activate();
            }

            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            CustomDialog dlg = new CustomDialog() { Owner = owner };
            // A null title falls back to the owner's title, and null text becomes an empty string.
            dlg.Title = title ?? owner.Title;
            dlg.Text = text ?? string.Empty;
            dlg.button1.Content = button1Name;
            dlg.button2.Content = button2Name;
            dlg.button3.Content = button3Name;

            dlg.button1.Visibility = string.IsNullOrEmpty(button1Name) ? Visibility.Collapsed : Visibility.Visible;
            dlg.button2.Visibility = string.IsNullOrEmpty(button2Name) ? Visibility.Collapsed : Visibility.Visible;
            dlg.button3.Visibility = string.IsNullOrEmpty(button3Name) ? Visibility.Collapsed : Visibility.Visible;
            // ShowDialog blocks until the window closes, so Result is read only after a handler
            // has had the chance to set it.
            dlg.ShowDialog();
            return dlg.Result;
        }

        private void TitleBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left && e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        /// <summary>
        /// The first and third buttons both report true; the second reports false.
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            Result = true;
            Close();
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            Result = false;
            Close();
        }

        private void button3_Click(object sender, RoutedEventArgs e)
        {
            Result = true;
            Close();
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            string url = "https://help.example/?p=17358";
            // A German UI culture opens the German help page; every other culture gets the default
            // page.
            if (System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de")
                url = "https://help.example/?p=17360&lang=de";

            Process.Start(new ProcessStartInfo(url));
        }
    }
}
