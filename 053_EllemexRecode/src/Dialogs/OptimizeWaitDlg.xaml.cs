namespace Ellemex.Recode.Dialogs
{
    using System;
    using System.Windows;

    using Ellemex.Framework.UXLibrary.Controls;

    /// <summary>
    /// Shown while the AI upscaling tuning tool runs; the tool is stopped when the user closes it.
    /// </summary>
    public partial class OptimizeWaitDlg : ToolWindow
    {
        public OptimizeWaitDlg()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Set once the window has closed, by the user or by the caller.
        /// </summary>
        public bool IsClosed { get; private set; }

        protected override void OnClosed(EventArgs e)
        {
            this.IsClosed = true;
            base.OnClosed(e);
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
