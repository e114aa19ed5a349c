/*
 * Sets up sample content in the local media library on first use. When the library reports added
 * files, the handler saves a setting that records the sample folder as added and builds sample
 * image and video albums, a playlist and a slideshow from those files. CheckNewFolderAdded reads
 * the indexed folders on the library's own dispatcher and then acts on the UI Dispatcher. Once any
 * folder other than the demo one is indexed, it sets a saved flag, may drop the demo folder from
 * the index and hides the demo wizard.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Threading;
using Windows.Management.Deployment;
using Elnolin.Properties;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using pl.altador.behaviors;
using FileExtender;
using Elnolin.BrowserViews;
using Elnolin.Contracts;
using Elnolin.DataAccessLayer;
using Elnolin.Extensions;
using Elnolin.Helpers;
using Elnolin.ModelServices;
using Elnolin.Resources;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Common;
using Elnolin.Sdk.ExportViewModels;
using Elnolin.Sdk.Helpers;
using Elnolin.Sdk.Main;
using Elnolin.Sdk.MVCM;
using Elnolin.Sdk.Navigation;
using Elnolin.Sdk.ReuseHelpers;
using Elnolin.Sdk.Sharing;
using Elnolin.Sdk.Usage;
using Elnolin.Sdk.Services.Common;
using Elnolin.Sdk.Services.Playback;
using Elnolin.Sdk.Sounds;
using Elnolin.Sdk.ViewModels;
using WindowsType = Elnolin.Sdk.Common.WindowsType;
using Microsoft.Web.WebView2.Wpf;
using Microsoft.Web.WebView2.Core;
using Windows.System;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.ApplicationModel;
using Windows.System.RemoteSystems;
using Ellemex.Components.Utilities.Streaming.Promotion;

namespace Elnolin.ViewModels
{
    public sealed partial class MainViewModel : ViewModelBase, IMainViewModel, IDropTargetExtension
    {
        private void LibraryAdapter_FilesChanged(object sender, Ellemex.Framework.MediaLibrary.MediaLibraryFilesChangedEventArgs e)
        {
            // The handler detaches itself first, so only the first change notification it receives
            // builds sample collections.
            Ellemex.MediaLibrary.MediaLibraries.LocalLibrary.FilesChanged -= LibraryAdapter_FilesChanged;
            // ToList wraps the added items now, so the UI-thread closure works on a fixed list
            // instead of re-reading e.Added later.
            List<LibraryItemViewModel> addedItems = e.Added.Select(item => new LibraryItemViewModel(item)).ToList();
            Dispatcher.BeginInvoke((Action)(() =>
            {
                // Trial and full versions keep this flag in separate settings.
                if (IsTrialVersion){
                    Elnolin.Properties.Settings.Default.IsSampleFolderAddedFor2019TrialVersion = true;
                }
                else{
                    Elnolin.Properties.Settings.Default.IsSampleFolderAdded = true;
                }
                Elnolin.Properties.Settings.Default.Save();

                // An empty batch still saves the flag but creates no collections.
                if (addedItems.Any())
                {
                    // Each collection takes only items of its own media kind and is named like
                    // "<sample album> 01"; images feed both the image album and the slideshow
                    // below.
                    CompositionHelper.Default.Container.GetExportedValue<ImageAlbumManagerViewModel>().CreateAlbumWithName($"{Strings.IDS_SAMPLE_ALBUM} 01", addedItems.Where(item => item.MediaKind == Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Image), false);
                    CompositionHelper.Default.Container.GetExportedValue<VideoAlbumManagerViewModel>().CreateAlbumWithName($"{Strings.IDS_SAMPLE_ALBUM} 01", addedItems.Where(item => item.MediaKind == Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Video), false);
                    CompositionHelper.Default.Container.GetExportedValue<PlaylistManager>().CreatePlaylistItemsName($"{Strings.IDS_SAMPLE_PLAYLIST} 01", addedItems.Where(item => item.MediaKind == Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Audio), false);
                    SlideshowViewModel slideshow = new SlideshowViewModel($"{Strings.IDS_SAMPLE_SLIDESHOW} 01", addedItems.Where(item => item.MediaKind == Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Image));
                    CompositionHelper.Default.Container.GetExportedValue<SlideshowBrowsingViewModel>().AddSlideshow(slideshow);
                }
            }));
        }

        private void CheckNewFolderAdded()
        {
            // Once the flag is saved as true, every later call returns here at once.
            if (Elnolin.Properties.Settings.Default.IsNewFolderAdded)
                return;

            // The demo folder is taken to sit beside the executing assembly; its trailing
            // backslash is trimmed again in the comparison below.
            string fileFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\Demo Content\";
            // IndexedFolders is read on the library's own dispatcher at background priority, and
            // the results are handed to the UI Dispatcher afterwards.
            Ellemex.MediaLibrary.MediaLibraries.LocalLibrary.BeginInvoke(DispatcherPriority.Background, new Action<Ellemex.Framework.MediaLibrary.MediaLibrary>(mediaLibrary =>
            {
                // A snapshot of the indexed folders, so the count checked later stays fixed.
                List<Ellemex.Framework.MediaLibrary.FolderManagement.IndexedFolder> watchFolders = mediaLibrary.IndexedFolders.ToList();
                // Matches only when the demo folder itself is indexed, ignoring case and a
                // trailing separator.
                var existFolder = watchFolders.FirstOrDefault(indexed => string.Equals(indexed.FolderPath.TrimEnd('\\'), fileFolder.TrimEnd('\\'), StringComparison.OrdinalIgnoreCase));

                Dispatcher.BeginInvoke((Action)(() =>
                {
                    // When the user remove the demo folder, the wizard can not be shown again.
                    if ((existFolder != null && watchFolders.Count > 1) ||
                        (existFolder == null && watchFolders.Count > 0) )
                    {
                        // Reached only when some non-demo folder is indexed: demo plus one user
                        // folder gives Count 2 with existFolder set, which passes. Demo alone
                        // gives Count 1 and fails, which leaves the flag unset so the check
                        // repeats on the next call.
                        Elnolin.Properties.Settings.Default.IsNewFolderAdded = true;
                        Elnolin.Properties.Settings.Default.Save();

                        // The demo folder is removed from the index only while the wizard is still
                        // showing; otherwise it stays indexed.
                        if (existFolder != null && IsShowDemoWizard)
                        {
                            Ellemex.MediaLibrary.MediaLibraries.LocalLibrary.BeginInvoke(new Action<Ellemex.Framework.MediaLibrary.MediaLibrary>(library =>
                            {
                                library.IndexedFolders.Remove(existFolder);
                                // The removal also runs on the library dispatcher, and SaveChanges
                                // makes it persist.
                                library.IndexedFolders.SaveChanges();
                            }));
                        }

                        IsShowDemoWizard = false;
                        IsDemoFolderRemoved = true;
                    }
                }));
            }));
        }

        #region Properties
        public bool IsShowDemoWizard
        {
            get { return isShowDemoWizard; }
            set
            {
                // A change notification is raised only when the value actually differs.
                if (isShowDemoWizard != value)
                {
                    isShowDemoWizard = value;
                    ReportPropertyChanged("IsShowDemoWizard");
                }
            }
        }

        /// <summary>
        /// A plain auto-property; unlike IsShowDemoWizard, setting it raises no change
        /// notification.
        /// </summary>
        public bool IsDemoFolderRemoved { get; set; }
        #endregion

    }
}
