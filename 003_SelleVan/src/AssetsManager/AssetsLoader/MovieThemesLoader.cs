/*
 * Loads movie theme assets on a dedicated STA background thread and sorts them into theme groups.
 * The thread builds a MovieThemesCreator, opens it through AcmeAdapter and passes each theme whose
 * file exists to ProgressChanged. ProgressChanged files the theme into a group synchronously on
 * the UI dispatcher. RunWorkerCompleted then orders the groups and queues a dispatcher call that
 * registers the non-empty ones in the MovieWizardTemplate category and raises LoadCompleted. All
 * group fields are filled while the thread runs and read only after it has finished.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using SelleVan.Common;

namespace SelleVan.AssetsManager.AssetsLoader
{
    internal sealed class MovieThemesLoader : ILoader
    {
        #region ILoader Members
        /// <summary>
        /// The landscape and portrait "Basic" groups are kept outside _themeGroups. They escape the
        /// name sort and are put at the front at completion.
        /// </summary>
        private MovieThemeGroup _basicGroup;
        private MovieThemeGroup _basicGroup4Vertical;
        private const string BasicGroupName = "Basic";
        /// <summary>
        /// Groups other than Basic, in creation order until RunWorkerCompleted sorts them.
        /// </summary>
        private List<MovieThemeGroup> _themeGroups = new List<MovieThemeGroup>();

        public MovieThemesLoader()
        {
        }

        /// <summary>
        /// Raised with a bool result and the caught exception, if any. The .NET
        /// RunWorkerCompletedEventArgs throws on Result when Error is set, so listeners must check
        /// Error first.
        /// </summary>
        public event System.ComponentModel.RunWorkerCompletedEventHandler LoadCompleted;

        public void LoadAsync()
        {
            Thread thread = new Thread(ThreadProc);
            // A plain thread with an STA apartment is used instead of a BackgroundWorker.
            // IsBackground keeps it from holding the process open.
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }

        #endregion ILoader Members

        #region Private Methods

        private void ThreadProc()
        {
            try
            {
                MovieThemesCreator creator = new MovieThemesCreator();
                AcmeAdapter.OpenAcme(creator);
                // Only MovieThemeAsset items whose file exists are grouped; other items are
                // skipped silently.
                foreach (Asset asset in creator.AssetList)
                {
                    MovieThemeAsset movieThemeAsset = asset as MovieThemeAsset;
                    if (movieThemeAsset != null)
                    {
                        if (movieThemeAsset.FileExists())
                        {
                            this.ProgressChanged(1, movieThemeAsset);
                        }
                    }
                }

                // The count logged is the full asset list, including items skipped above.
                NVTrace.TraceOutput("Load {0} movie themes from Ellemex Content.", creator.AssetList.Count);
                this.RunWorkerCompleted(true, null);
            }
            catch (IOException ioException)
            {
                // Every failure path ends in RunWorkerCompleted with false and the exception, so
                // LoadCompleted still fires whenever the application exists.
                this.RunWorkerCompleted(false, ioException);
            }
            catch (ArgumentException argumentException)
            {
                this.RunWorkerCompleted(false, argumentException);
            }
            catch (UnauthorizedAccessException unauthorizedAccessException)
            {
                this.RunWorkerCompleted(false, unauthorizedAccessException);
            }
            catch (Exception exception)
            {
                this.RunWorkerCompleted(false, exception);
            }
        }

        private void ProgressChanged(int progressPercentage, MovieThemeAsset asset)
        {
            if (Application.Current == null)
            {
                return;
            }

            if (asset != null)
            {
                // Invoke blocks this thread until the asset is added, so the group lists are
                // changed only on the UI thread and never while the loop moves on.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    // The thread always passes 1 here, so the guard always passes.
                    if (progressPercentage >= 0)
                    {
                        MovieThemeGroup group = GetGroupByName(asset.Category, asset.PackageAffiliation, asset.SortPriority, asset.IsPortrait);
                        group.Assets.Add(asset);
                    }
                }));
            }
        }

        /// <summary>
        /// Runs on the loading thread after the last synchronous Invoke, so the group list can be
        /// sorted here without racing the UI thread.
        /// </summary>
        private void RunWorkerCompleted(bool isSuccess, Exception e)
        {
            if (Application.Current == null)
            {
                return;
            }

            if (_themeGroups.Count > 0)
            {
                _themeGroups.Sort(CompareByName);
            }
            // The insertion order matters: the landscape Basic group goes in first and the
            // portrait one is then inserted ahead of it, giving portrait Basic, landscape Basic,
            // then the sorted groups.
            if (_basicGroup != null)
            {
                _themeGroups.Insert(0, _basicGroup);
            }
            if (_basicGroup4Vertical != null)
            {
                _themeGroups.Insert(0, _basicGroup4Vertical);
            }

            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (_themeGroups.Count > 0)
                {
                    Category category = CategoryManager.Instance.GetCategory(CategoryType.MovieWizardTemplate);
                    foreach (MovieThemeGroup group in _themeGroups)
                    {
                        // Groups with no assets are not added to the category.
                        if (group.Assets.Count > 0)
                        {
                            category.Groups.Add(group);
                        }
                    }
                }

                if (LoadCompleted != null)
                {
                    LoadCompleted(this, new System.ComponentModel.RunWorkerCompletedEventArgs(isSuccess, e, false));
                }
            }));
        }

        /// <summary>
        /// "Basic" is matched with a current-culture, case-insensitive comparison, and one lazily
        /// created group is kept per orientation. The first asset in a group fixes its package
        /// affiliation and sort priority.
        /// </summary>
        private MovieThemeGroup GetGroupByName(string groupName, int packageAffiliation, double sortPriority, bool isPortrait, bool isBonus = false)
        {
            if (groupName.Equals(BasicGroupName, StringComparison.CurrentCultureIgnoreCase))
            {
                if (isPortrait)
                {
                    if (_basicGroup4Vertical == null)
                    {
                        _basicGroup4Vertical = new MovieThemeGroup(groupName, packageAffiliation, MediaTypes.MovieWizardTemplate, true, sortPriority, isPortrait, isBonus);
                    }
                    return _basicGroup4Vertical;
                }

                if (_basicGroup == null)
                {
                    _basicGroup = new MovieThemeGroup(groupName, packageAffiliation, MediaTypes.MovieWizardTemplate, true, sortPriority, isPortrait, isBonus);
                }
                return _basicGroup;
            }

            // Other groups match on exact name, bonus flag, orientation and package affiliation.
            // For example, "Travel" portrait and "Travel" landscape produce two groups.
            foreach (MovieThemeGroup item in _themeGroups)
            {
                if (item.Name == groupName && item.IsBonus == isBonus && item.IsPortrait == isPortrait && item.PackageAffiliation == packageAffiliation)
                {
                    return item;
                }
            }

            // Only the Basic groups are created as permanent; all others pass isPermanent false.
            MovieThemeGroup group = new MovieThemeGroup(groupName, packageAffiliation, MediaTypes.MovieWizardTemplate, isPermanent: false, sortPriority: sortPriority, isPortrait: isPortrait, isBonus: isBonus);
            _themeGroups.Add(group);
            return group;
        }

        /// <summary>
        /// Null groups sort first, then groups with a null name. Groups whose priorities are not
        /// close sort by ascending SortPriority, so 1.0 comes before 2.0. Otherwise names are
        /// compared with NumericStringCompare in ascending order.
        /// </summary>
        private int CompareByName(MovieThemeGroup first, MovieThemeGroup second)
        {
            if (first == null && second == null)
            {
                return 0;
            }

            if (first == null)
            {
                return -1;
            }

            if (second == null)
            {
                return 1;
            }

            if (first.Name == null && second.Name == null)
            {
                return 0;
            }
            if (first.Name == null)
            {
                return -1;
            }
            if (second.Name == null)
            {
                return 1;
            }

            if (!DoubleUtilities.AreClose(first.SortPriority, second.SortPriority))
            {
                return first.SortPriority < second.SortPriority ? -1 : 1;
            }

            return NumericStringCompare.Compare(first.Name, second.Name, MediaSortDirection.Ascending);
        }

        /// <summary>
        /// Null assets sort first; otherwise names are compared with NumericStringCompare in
        /// ascending order.
        /// </summary>
        private int CompareByAssetName(Asset first, Asset second)
        {
            if (first == null && second == null)
            {
                return 0;
            }

            if (first == null)
            {
                return -1;
            }

            if (second == null)
            {
                return 1;
            }

            return NumericStringCompare.Compare(first.Name, second.Name, MediaSortDirection.Ascending);
        }

        #endregion Private Methods
    }
}
