/*
 * Loads the bundled sample audio on a background thread and adds each usable item to the music
 * assets; LoadCompleted is raised on the UI thread when the worker ends.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using SelleVan.Common;

namespace SelleVan.AssetsManager.AssetsLoader
{
    /// <summary>
    /// Sample Audio Loader
    /// </summary>
    internal sealed class SampleAudioLoader : ILoader
    {
       
        public event RunWorkerCompletedEventHandler LoadCompleted;

        public void LoadAsync()
        {
            var worker = new BackgroundWorker();
            // Assign the event handlers.
            worker.RunWorkerCompleted += RunWorkerCompleted;
            worker.DoWork += DoWork;
            // Start the worker thread.
            worker.RunWorkerAsync();
        }

        private void DoWork(object sender, DoWorkEventArgs e)
        {
            // Result becomes true only when the loop completes; an exception instead reaches
            // RunWorkerCompleted as e.Error.
            e.Result = false;

            // OpenAcme fills the creator's AssetList. Only AudioFile entries with CanUse set are
            // passed to AssetHelper.AddMusicAsset, which runs here on the worker thread rather
            // than through the dispatcher.
            var assetCrator = new AudioAssetCreator();

                // Load Ellemex Audio Sample
                assetCrator.MediaType = MediaTypes.Audio;
                AcmeAdapter.OpenAcme(assetCrator);
                foreach (Asset asset in assetCrator.AssetList)
                {
                    var audio = asset as AudioFile; // all audio assets are AudioFile
                    if (audio != null)
                    {
                        if (audio.CanUse)
                        {
                            AssetHelper.AddMusicAsset(asset);
                        }
                    }
                }

                // The logged count covers every asset in the list, including those skipped as
                // unusable.
                NVTrace.TraceOutput("Load {0} audio from Ellemex Content.", assetCrator.AssetList.Count);

                e.Result = true;
            }

      

        private void RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // When no application exists, the method returns before raising LoadCompleted or
            // unhooking the handlers.
            if (Application.Current == null)
            {
                return;
            }
            if (LoadCompleted != null)
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                    (Action)(() => LoadCompleted.Invoke(this, e)));
            }

            var worker = sender as BackgroundWorker;
            if (worker != null)
            {
                worker.RunWorkerCompleted -= RunWorkerCompleted;
                worker.DoWork -= DoWork;
            }
        }
    }
}
