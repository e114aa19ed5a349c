/*
 * Asks whether to save tags and records the answer in Result: Yes sets it true, while No and the
 * title-bar close button both set it false, and each then closes the window. Because DataContext
 * is the window itself, the XAML can bind to IsNeverShowMeAgain and Result, which callers read
 * after the window closes.
 */
using System.Windows;
using System.Windows.Controls;

namespace BraveRex.Controls
{
    /// <summary>
    /// Interaction logic for SaveTagsMessageBox.xaml
    /// </summary>
    public partial class SaveTagsMessageBox : Window
    {
        /// <summary>
        /// No handler in this class sets it, so its value can only come from a XAML binding against
        /// this DataContext or from a caller.
        /// </summary>
        public bool IsNeverShowMeAgain { get; set; }
        public bool Result { get; set; }

        public SaveTagsMessageBox()
        {
            InitializeComponent();
            this.DataContext = this;
            saveTagsMessage.Text = BraveRex.Resources.Strings.IDS_SAVE_TAGS_MESSAGE1;
        }

        private void TitleBar_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void YesButton_Click(object sender, RoutedEventArgs e)
        {
            Result = true;
            this.Close();
        }

        private void NoButton_Click(object sender, RoutedEventArgs e)
        {
            Result = false;
            this.Close();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Result = false;
            this.Close();
        }
    }
}
