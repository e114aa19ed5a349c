/*
 * Loads picture-in-picture templates on a BackgroundWorker and groups them by category name.
 * DoWork opens a PipAssetCreator through AcmeAdapter and passes each asset straight to
 * ProgressChanged. ProgressChanged adds the asset to its group synchronously on the UI dispatcher.
 * RunWorkerCompleted sorts the groups by name and, on the dispatcher, adds the non-empty ones to
 * the PictureInPictureTemplate category before raising LoadCompleted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using SelleVan.Common;

namespace SelleVan.AssetsManager.AssetsLoader
{
    internal sealed class PictureInPictureLoader : ILoader
    {
        #region ILoader Members

        public event RunWorkerCompletedEventHandler LoadCompleted;

        public void LoadAsync()
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.RunWorkerCompleted += RunWorkerCompleted;
            worker.DoWork += DoWork;
            worker.ProgressChanged += ProgressChanged;
            worker.WorkerReportsProgress = true;
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// DoWork never sets e.Result, so LoadCompleted reports a null result unless DoWork threw.
        /// </summary>
        private void DoWork(object sender, DoWorkEventArgs e)
        {
            PipAssetCreator creator = new PipAssetCreator();
            creator.CategoryType = CategoryType.PictureInPictureTemplate;
            creator.MediaType = MediaTypes.None;
            creator.Format = AssetFormat.None;
            AcmeAdapter.OpenAcme(creator);
            foreach (Asset asset in creator.AssetList)
            {
                PictureInPictureAsset pipAsset = asset as PictureInPictureAsset;
                // This calls the handler directly rather than through ReportProgress, so the call
                // runs on the worker thread and waits while Invoke adds the asset.
                this.ProgressChanged(sender, new ProgressChangedEventArgs(0, pipAsset));
            }

            // The logged count includes items that were not PictureInPictureAsset and were
            // skipped.
            NVTrace.TraceOutput("Load {0} PIPs from Ellemex Content.", creator.AssetList.Count);
        }

        private void ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (System.Windows.Application.Current == null)
            {
                return;
            }

            // Null arguments and any UserState that is not a PictureInPictureAsset are ignored.
            if ((e != null) && (e.UserState is PictureInPictureAsset))
            {
                PictureInPictureAsset pipAsset = e.UserState as PictureInPictureAsset;
                // Invoke is synchronous, so _pipGroups is changed only on the UI thread and the
                // worker continues only after the add.
                System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action
                (
                    () =>
                        {
                            StaticGroup group = GetGroupByName(pipAsset.Category);
                            group.Assets.Add(pipAsset);
                        }
                ));
            }
        }

        #endregion

        /// <summary>
        /// Groups in creation order. They are sorted only at completion, after the worker has
        /// stopped adding assets.
        /// </summary>
        private List<StaticGroup> _pipGroups = new List<StaticGroup>();
        /// <summary>
        /// Matches on the exact, case-sensitive name; the first unmatched name creates and stores a
        /// new group.
        /// </summary>
        private StaticGroup GetGroupByName(string groupName)
        {
            foreach (StaticGroup item in _pipGroups)
            {
                if (item.Name == groupName)
                {
                    return item;
                }
            }

            StaticGroup group = new StaticGroup(groupName, MediaTypes.PictureInPictureTemplate);
            _pipGroups.Add(group);
            return group;
        }

        private void RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (System.Windows.Application.Current == null)
            {
                return;
            }

            // Sorts only when there are at least two groups to order.
            if (_pipGroups.Count > 1)
            {
                _pipGroups.Sort(CompareByName);
            }

            System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                if (_pipGroups.Count > 0)
                {
                    Category category = CategoryManager.Instance.GetCategory(CategoryType.PictureInPictureTemplate);
                    foreach (StaticGroup group in _pipGroups)
                    {
                        // Groups with no assets are left out of the category.
                        if (group.Assets.Count > 0)
                        {
                            category.Groups.Add(group);
                        }
                    }
                }
                if (LoadCompleted != null)
                {
                    LoadCompleted(this, e);
                }
            }));
        }

        /// <summary>
        /// Ordinal, case-insensitive name order; both groups are assumed to be non-null.
        /// </summary>
        private int CompareByName(StaticGroup first, StaticGroup second)
        {
            return string.Compare(first.Name, second.Name, System.StringComparison.OrdinalIgnoreCase);
        }
    }
}
