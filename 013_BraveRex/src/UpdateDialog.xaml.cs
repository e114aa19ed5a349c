/*
 * Modal update prompt whose Text is a dependency property bound through DataContext. The static
 * Show method activates the owner if needed, opens the dialog and blocks until it closes, then
 * returns true only when Update Now was clicked. The title bar drags the window, and the hyperlink
 * opens a support page chosen by UI language.
 */
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Input;

namespace BraveRex
{
    /// <summary>
    /// UpdateDialog.xaml의 상호 작용 논리
    /// </summary>
    public partial class UpdateDialog : Window
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(nameof(Text), typeof(string), typeof(UpdateDialog));

        public UpdateDialog()
        {
            InitializeComponent();
            this.DataContext = this;
            Result = false;
        }

        public bool Result { get; set; }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public static bool Show(Window owner, string title, string text)
        {
            // The owner is brought to the front before the dialog opens. A null owner skips this
            // step and is rejected just below.
            if (owner != null && !owner.IsActive)
            {
                owner.Activate();
            }

            if (owner == null)
            {
                throw new System.ArgumentNullException(nameof(owner));
            }

            // A null title falls back to the owner's title, and null text becomes empty so the
            // bound text never shows null.
            var dlg = new UpdateDialog
            {
                Owner = owner,
                Title = title ?? owner.Title,
                Text = text ?? string.Empty
            };

            // Result starts false from the constructor, so closing the window any other way
            // returns false.
            dlg.ShowDialog();
            return dlg.Result;
        }

        private void TitleBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove lets the custom title bar move the window while a mouse button is held
            // down.
            DragMove();
        }

        private void UpdateNow_Click(object sender, RoutedEventArgs e)
        {
            Result = true;
            Close();
        }

        private void NotNow_Click(object sender, RoutedEventArgs e)
        {
            Result = false;
            Close();
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            var url = "https://support.example/?p=17358";
            // Only a UI culture whose two-letter code is "de" gets the German page, and every
            // other language opens the default one.
            if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de")
            {
                url = "https://support.example/?p=17360&lang=de";
            }

            Process.Start(new ProcessStartInfo(url));
        }
    }
}
