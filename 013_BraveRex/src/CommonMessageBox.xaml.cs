/*
 * Message window whose buttons, text and optional custom content are chosen by the constructor and
 * bound through DataContext to its own properties. Each button handler records the pressed button
 * in Result and closes the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BraveRex
{  
    /// <summary>
    /// Interaction logic for CommonMessageBox.xaml
    /// </summary>
    public partial class CommonMessageBox : Window
    {
        public string Message { get; set; }
        public bool ShowMessage { get; set; }
        public FrameworkElement CustomContent { get; set; }
        public bool ShowContent { get; set; }
        public MessageBoxButtons Result { get; set; }
        
        public bool ShowYes { get; set; }
        public bool ShowNo { get; set; }
        public bool ShowOk { get; set; }
        public bool ShowCancel { get; set; }
        public CommonMessageBox(Window owner, string message, FrameworkElement content, string title, MessageBoxButtons buttons)
        {
            // Each flag is set independently. OkCancel turns on ShowOk and ShowCancel, and YesNo
            // turns on ShowYes and ShowNo. Any value not named in these checks leaves all four
            // flags false.
            if(buttons == MessageBoxButtons.Ok || buttons ==MessageBoxButtons.OkCancel)
            {
                this.ShowOk = true;
            }

            if (buttons == MessageBoxButtons.Cancel || buttons == MessageBoxButtons.OkCancel)
            {
                this.ShowCancel = true;
            }

            if (buttons == MessageBoxButtons.Yes || buttons == MessageBoxButtons.YesNo)
            {
                this.ShowYes = true;
            }

            if (buttons == MessageBoxButtons.No || buttons == MessageBoxButtons.YesNo)
            {
                this.ShowNo = true;
            }
            

            this.Owner = owner;
            this.Title = title;
            this.Message = message;
            // A null message and an empty message both hide the text area, and null content hides
            // the custom content area.
            this.ShowMessage = !string.IsNullOrEmpty(message);
            this.CustomContent = content;
            this.ShowContent = content != null;

            // These properties raise no change notifications, so everything is set before
            // InitializeComponent creates the bindings.
            this.DataContext = this;

            InitializeComponent();
        }

        void TitleBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        /// <summary>
        /// Closes without touching Result, so Result keeps its default MessageBoxButtons value
        /// unless it was set earlier.
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Yes_Click(object sender, RoutedEventArgs e)
        {
            this.Result = MessageBoxButtons.Yes;
            Close();
        }


        private void No_Click(object sender, RoutedEventArgs e)
        {
            this.Result = MessageBoxButtons.No;
            Close();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            this.Result = MessageBoxButtons.Ok;
            Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Result = MessageBoxButtons.Cancel;
            Close();
        }
    }
}
