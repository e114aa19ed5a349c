namespace Ellemex.Recode.Dialogs
{
    using System.Windows;

    using Ellemex.Framework.UXLibrary.Controls;
    using Ellemex.Recode.Converters;

    /// <summary>
    /// Asks for a disc to burn on: it names the recorder, the kinds of disc that fit and the size
    /// of the compilation. The burn closes it when a usable disc is found; closing it ends the wait.
    /// </summary>
    public partial class WaitForDiscDialog : ToolWindow
    {
        private long _compilationSize;

        public WaitForDiscDialog()
        {
            this.InitializeComponent();
        }

        public string Recorder
        {
            get { return this.txtRecorder.Text; }
            set { this.txtRecorder.Text = value; }
        }

        public string RequiredDisc
        {
            get { return this.txtRequiredDisc.Text; }
            set { this.txtRequiredDisc.Text = value; }
        }

        /// <summary>
        /// The size of the compilation in bytes.
        /// </summary>
        public long CompilationSize
        {
            get { return _compilationSize; }
            set
            {
                _compilationSize = value;
                this.txtCompilationSize.Text = (string)new FileSizeToStringConverter().Convert(value, typeof(string), null, System.Globalization.CultureInfo.CurrentCulture);
            }
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
