/*
 * Exported as the view model for the folder image browsing mode. It takes the folder from the
 * image library's main view model when activated. It mirrors each folder change into its own path,
 * name and drive fields and into the shared ImageLibraryViewModel, then refreshes the view.
 */
using Elnolin.Sdk.Resources;
using Elnolin.Sdk.ViewModels;
using System.ComponentModel.Composition;
using Ellemex.Framework.MediaLibrary;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk;

namespace Elnolin.ViewModels
{
    [Export]
    [ExportViewModel("ImageVideoLibraryViewMode.FolderImageBrowsing")]
    public class FolderImageBrowsingViewModel : ImageBrowsingViewModelBase
    {
        /// <summary>
        /// The folder is copied before base.OnActivated runs, so base activation already sees the
        /// main view's folder. If the main export is missing or not a MainViewModelBase, the
        /// current folder is left unchanged.
        /// </summary>
        protected override void OnActivated()
        {
            MainViewModelBase mainViewModel = CompositionHelper.Default.Container.GetExportedValue<ViewModelBase>("MainViewMode.ImageLibrary") as MainViewModelBase;
            if (mainViewModel != null)
            {
                CurrentFolder = mainViewModel.CurrentFolder;
            }
            base.OnActivated();
        }

        /// <summary>
        /// The branch reads CurrentFolder rather than newValue. Any value that is not a
        /// FolderViewModel, including null, clears the path and name, sets DriveId to -1 and clears
        /// the parent's folder.
        /// </summary>
        protected override void OnCurrentFolderChanged(object oldValue, object newValue)
        {
            base.OnCurrentFolderChanged(oldValue, newValue);
            ImageLibraryViewModel parentViewModel = CompositionHelper.Default.Container.GetExportedValue<ImageLibraryViewModel>();
            FolderViewModel folderValue = CurrentFolder as FolderViewModel;
            if (folderValue != null)
            {
                IsFolderBrowsingMode = true;
                CurrentFolderPath = folderValue.Path;
                FolderName = folderValue.FolderName;
                DriveId = folderValue.DriveId;
                parentViewModel.CurrentFolder = folderValue;
            }
            else
            {
                IsFolderBrowsingMode = false;
                CurrentFolderPath = null;
                FolderName = null;
                DriveId = -1;
                parentViewModel.CurrentFolder = null;
            }
            // Runs only after all folder fields and the parent are updated, so the refresh sees
            // the new state.
            RefreshView();
        }
    }
}
