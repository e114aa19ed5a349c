namespace CalmeVan
{
    public partial class MainWindow
    {
        private PSNPipe psnPipe;

        /// <summary>
        /// Listens for the command lines of later copies (App hands them over and ends): their
        /// pictures, or their collection file, are imported here as if this copy had been started
        /// with them.
        /// </summary>
        private void StartPSNPipe()
        {
            psnPipe = new PSNPipe(StreamString.pipeName, args =>
            {
                ProcessCommandLineArgs(args);
                ProcessArgs(args);
            });
            psnPipe.Start();
        }

        private void AbortServer()
        {
            if (psnPipe != null)
            {
                psnPipe.Abort();
            }
        }
    }
}
