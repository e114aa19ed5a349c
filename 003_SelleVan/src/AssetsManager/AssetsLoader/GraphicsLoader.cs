/*
 * Loads graphics assets off the UI thread and hands each one to AssetHelper on the application
 * dispatcher. LoadAsync starts a BackgroundWorker. DoWork has AcmeAdapter.OpenAcme work on a
 * GraphicAssetCreator, gives each listed asset a localized group name and dispatches it.
 * RunWorkerCompleted then raises LoadCompleted through the dispatcher and detaches its handlers
 * from the worker.
 */
namespace SelleVan.AssetsManager.AssetsLoader
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Threading;
    using SelleVan.Common;

    internal sealed class GraphicsLoader : ILoader
    {
        /// <summary>
        /// Raised on the UI dispatcher with the worker's completion arguments; it is not raised if
        /// Application.Current is null when the worker finishes.
        /// </summary>
        public event RunWorkerCompletedEventHandler LoadCompleted;

        public void LoadAsync()
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.RunWorkerCompleted += RunWorkerCompleted;
            worker.DoWork += DoWork;
            worker.ProgressChanged += ProgressChanged;
            // Progress reports are turned on so that ProgressChanged receives assets passed in
            // UserState.
            worker.WorkerReportsProgress = true;
            worker.RunWorkerAsync();
        }

        private void ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (Application.Current == null)
            {
                return;
            }

            // A UserState that is not a GraphicsAsset (including null) is ignored.
            GraphicsAsset asset = e.UserState as GraphicsAsset;
            if (asset != null)
            {
                Application.Current.Dispatcher.TryInvoke(DispatcherPriority.Normal, (Action)(() => AssetHelper.AddGraphicAsset(asset)));
            }
        }

        #region ILoader Members

        private void DoWork(object sender, DoWorkEventArgs e)
        {
            // Starts as false, so an early return leaves a false result; it becomes true only
            // after every asset has been dispatched.
            e.Result = false;
            if (!(sender is BackgroundWorker))
                return;
            GraphicAssetCreator creator = new GraphicAssetCreator();
            AcmeAdapter.OpenAcme(creator);
            foreach (Asset asset in creator.AssetList)
            {
                var graphicAsset = asset as GraphicsAsset;

                string groupName = "";
                try
                {
                    // The resource key is "AssetsManager.Group" followed by the graphic type name.
                    // Any failure in the lookup is swallowed, and the group name stays empty.
                    groupName = MotionTracker.MTResources.Strings.GetString("AssetsManager.Group" + graphicAsset.GraphicTypeName);
                }
                catch
                {
                }

                // GroupName and SubGroupName receive the same text, so the asset sits in a sub
                // group named like its group.
                graphicAsset.SubGroupName = graphicAsset.GroupName = groupName;

                // Assets are added on the dispatcher rather than on this worker thread. While the
                // application is shutting down (Current is null), the asset is dropped.
                if (Application.Current != null)
                    Application.Current.Dispatcher.TryInvoke(DispatcherPriority.Normal, (Action)(() => AssetHelper.AddGraphicAsset(graphicAsset)));
            }
            NVTrace.TraceOutput("Load {0} graphics from Ellemex Content.", creator.AssetList.Count);
            e.Result = true;
        }

        #endregion

        private const string thumbnailSymbol = "_THUMB";

        /// <summary>
        /// True when the file name after the last backslash contains "_THUMB", in any case,
        /// starting after its first character; for example "C:\art\logo_thumb.png" gives
        /// "logo_thumb.png", the marker is found at index 4, and the result is true.
        /// </summary>
        private static bool IsThumbnailFile(string filePath)
        {
            if (filePath.Substring(filePath.LastIndexOf('\\') + 1).IndexOf(thumbnailSymbol, StringComparison.OrdinalIgnoreCase) > 0)
            {
                return true;
            }

            return false;
        }

        private void RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // With no application left, this returns before LoadCompleted is raised and before the
            // handlers are detached.
            if (Application.Current == null)
            {
                return;
            }

            if (LoadCompleted != null)
            {
                // BeginInvoke queues the call, so listeners run on the UI thread, after this
                // handler has returned.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => LoadCompleted(this, e)));
            }

            // Detaching the handlers stops the finished worker from keeping a reference to this
            // loader.
            BackgroundWorker worker = sender as BackgroundWorker;
            if (worker != null)
            {
                worker.RunWorkerCompleted -= RunWorkerCompleted;
                worker.DoWork -= DoWork;
                worker.ProgressChanged -= ProgressChanged;
            }
        }
    }
}
