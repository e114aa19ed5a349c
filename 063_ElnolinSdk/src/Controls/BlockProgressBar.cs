namespace Elnolin.Sdk.Controls
{
    using System.Windows.Controls;

    /// <summary>
    /// A progress bar that shows a block moving across it while a job of unknown length runs
    /// (048's batch-resize progress dialog shows one; 043 Duplicate has its own templated twin).
    /// </summary>
    public class BlockProgressBar : ProgressBar
    {
        public BlockProgressBar()
        {
            this.IsIndeterminate = true;
        }
    }
}
