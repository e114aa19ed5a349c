/*
 * Loads music assets on a BackgroundWorker. DoWork opens a MusicAssetCreator for the Music media
 * type through AcmeAdapter, sets CanUse to true on each asset and passes it to
 * AssetHelper.AddMusicAsset. RunWorkerCompleted then raises LoadCompleted on the UI dispatcher and
 * detaches its handlers.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using SelleVan.Common;

namespace SelleVan.AssetsManager.AssetsLoader
{
    internal sealed class MusicLoader : ILoader
    {
        #region ILoader Members

        public MusicLoader()
        {
        }

        public event RunWorkerCompletedEventHandler LoadCompleted;

        public void LoadAsync()
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.RunWorkerCompleted += RunWorkerCompleted;
            worker.DoWork += DoWork;
            worker.RunWorkerAsync();
        }

        private void DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = false;
            MusicAssetCreator creator = new MusicAssetCreator();
            // The creator's media type is set before OpenAcme runs.
            creator.MediaType = MediaTypes.Music;
            const bool useLimitedLength = true;
            AcmeAdapter.OpenAcme(creator);
            foreach (Asset asset in creator.AssetList)
            {
                (asset as MusicAsset).CanUse = useLimitedLength;
                // Unlike the graphics and picture-in-picture loaders, this call is made directly
                // on the worker thread and not through the dispatcher.
                AssetHelper.AddMusicAsset(asset);
            }
            NVTrace.TraceOutput("Load {0} musics from Ellemex Content.", creator.AssetList.Count);
            e.Result = true;
        }

        private void RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // With no application, the handler exits before raising LoadCompleted and before
            // detaching itself.
            if (Application.Current == null)
            {
                return;
            }

            if (LoadCompleted != null)
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => LoadCompleted(this, e)));
            }

            BackgroundWorker worker = sender as BackgroundWorker;
            if (worker != null)
            {
                worker.RunWorkerCompleted -= RunWorkerCompleted;
                worker.DoWork -= DoWork;
            }
        }

        #endregion
    }
}
