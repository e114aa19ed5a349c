namespace DorleRex.Dialog
{
    using System.Windows;
    using DorleRex.Helper;

    /// <summary>
    /// this dialog showes information includ recording or paused reminder, the countdown timer to start record
    /// and record status.
    /// </summary>
    public partial class InformationDialog : Window
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InformationDialog"/> class.
        /// </summary>
        public InformationDialog()
        {
            this.Loaded += this.InformationDialog_Loaded;
            this.InitializeComponent();
            this.Topmost = true;
        }

        private void InformationDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // WS_EX_TRANSPARENT makes mouse clicks pass through the overlay to the windows
            // beneath. This runs on Loaded because the native handle only exists once the window
            // is shown.
            int exstyle = NativeMethods.GetWindowLong(this.GetHandle(), NativeMethods.GWL_EXSTYLE);
            NativeMethods.SetWindowLong(this.GetHandle(), NativeMethods.GWL_EXSTYLE, exstyle | NativeMethods.WS_EX_TRANSPARENT);
        }
    }
}
