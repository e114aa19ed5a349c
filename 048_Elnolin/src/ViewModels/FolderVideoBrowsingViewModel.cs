/*
 * Exported as the view model for the folder video browsing mode. It matches the image folder view
 * model step by step. On activation it takes the folder from the video library's main view model,
 * and each folder change updates its path, name and drive fields, the shared VideoLibraryViewModel
 * and the view.
 */
using Ellemex.Framework.MediaLibrary;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;
using System.ComponentModel.Composition;
using Elnolin.Sdk.Features.LastView;
using Elnolin.Sdk.Resources;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    [Export]
    [ExportViewModel("ImageVideoLibraryViewMode.FolderVideoBrowsing")]
    public class FolderVideoBrowsingViewModel : VideoBrowsingViewModelBase
    {
        /// <summary>
        /// The folder is assigned before base.OnActivated, so base activation runs with it. A
        /// missing main export, or one that is not a MainViewModelBase, leaves the current folder
        /// unchanged.
        /// </summary>
        protected override void OnActivated()
        {
            MainViewModelBase mainViewModel = CompositionHelper.Default.Container.GetExportedValue<ViewModelBase>("MainViewMode.VideoLibrary") as MainViewModelBase;
            if (mainViewModel != null)
            {
                CurrentFolder = mainViewModel.CurrentFolder;
            }
            base.OnActivated();
        }

        /// <summary>
        /// CurrentFolder is checked, not newValue. Null or any non-FolderViewModel value resets the
        /// fields, with -1 as DriveId, and clears the parent's folder.
        /// </summary>
        protected override void OnCurrentFolderChanged(object oldValue, object newValue)
        {
            base.OnCurrentFolderChanged(oldValue, newValue);
            VideoLibraryViewModel parentViewModel = CompositionHelper.Default.Container.GetExportedValue<VideoLibraryViewModel>();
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
            // Called last, once every field and the parent hold the new folder state.
            RefreshView();
        }
    }
}
