namespace Ellemex.Recode.Dialogs
{
    using System.Windows;

    using Ellemex.Framework.UXLibrary.Controls;
    using Ellemex.Recode.JobManager;

    /// <summary>
    /// Asks what to do with a rewritable disc that holds data: overwrite it (OK), eject it and
    /// insert another (cancel) or abort the burn (Cancel, also when the window is just closed).
    /// </summary>
    public partial class DiscNotEmptyDlg : ToolWindow
    {
        public DiscNotEmptyDlg(RecodeJob job)
        {
            this.InitializeComponent();
            this.Job = job;
            this.Result = InteractionResult.Cancel;
        }

        public RecodeJob Job { get; private set; }

        public InteractionResult Result { get; private set; }

        private void OnOverwrite(object sender, RoutedEventArgs e)
        {
            this.Result = InteractionResult.OK;
            this.Close();
        }

        private void OnEject(object sender, RoutedEventArgs e)
        {
            this.Result = InteractionResult.cancel;
            this.Close();
        }

        private void OnAbort(object sender, RoutedEventArgs e)
        {
            this.Result = InteractionResult.Cancel;
            this.Close();
        }
    }
}
