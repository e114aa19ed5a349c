/*
 * Drives an image-mask effect property whose long value stores an ImageStrechMode. Changing the
 * mode writes the model in a history step and shows the sibling at child index 2 of the enclosing
 * effect only in Scale mode. The same visibility rule is applied again when the template loads,
 * deferred to render priority, and whenever the model's Value changes, for example on undo. The
 * open-file command lets the user pick an image, checks through the editing engine that the image
 * has a nonzero width and height, sets it as the effect's mask image and remembers its folder for
 * the next time.
 */
using MotionTracker.EditingView;
using MotionTracker.MTResources;
using SelleVan.Common;
using SelleVan.Editing;
using SelleVan.Utilities.UndoRedo;
using NEEPro;
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using System.Windows.Threading;

namespace MotionTracker.EditingUI
{
    public class ImagePropertyViewModel : LongPropertySliderViewModel, IUndoableObject
    {
        private ImageStrechMode _imageMode;
        public ImagePropertyViewModel(FXPropertyLong property, TreeViewItemViewModel propertyEffectItem)
            : base(property, propertyEffectItem)
        {
            // The mode is the model's integer cast to the enum; integers that match no member are
            // kept unchanged.
            _imageMode = (ImageStrechMode)property.Value;
        }

        public ImageStrechMode ImageMode
        {
            get
            { return _imageMode; }
            set
            {
                // Every assignment records a history step, including setting the mode it already
                // has.
                History.Start("ImageMode", GetEffectPropertiesChangedAction(), true);
                _imageMode = value;
                ((FXPropertyLong)model).Value = (int)_imageMode;
                History.Commit();

                // Visibility is tied to child index 2 of the nearest BaseSegmentEffectViewModel
                // ancestor; when that ancestor has fewer than three children, nothing changes.
                BaseSegmentEffectViewModel rootViewModel = FindParent<BaseSegmentEffectViewModel>();
                if ((rootViewModel != null) && (rootViewModel.Children.Count > 2))
                {
                    (rootViewModel.Children[2] as PropertyBaseViewModel).IsVisible = (_imageMode == ImageStrechMode.Scale);
                }
                OnPropertyChanged("ImageMode");
            }
        }

        protected override void OnDataTypeUILoaded(object sender)
        {
            base.OnDataTypeUILoaded(sender);

            // Queued at Render priority on the current dispatcher, so the parent lookup runs after
            // this load handler has returned.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
            {
                BaseSegmentEffectViewModel rootViewModel = FindParent<BaseSegmentEffectViewModel>();
                if ((rootViewModel != null) && (rootViewModel.Children.Count > 2))
                {
                    (rootViewModel.Children[2] as PropertyBaseViewModel).IsVisible = (_imageMode == ImageStrechMode.Scale);
                }
            }));
        }

        protected override void PropertyPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The base handler is not called here. Only Value changes are handled, and they
            // refresh the cached mode and the sibling's visibility.
            if (e.PropertyName == "Value")
            {
                var property = sender as FXPropertyLong;
                if (property != null)
                {
                    _imageMode = (ImageStrechMode)property.Value;

                    BaseSegmentEffectViewModel rootViewModel = FindParent<BaseSegmentEffectViewModel>();
                    if ((rootViewModel != null) && (rootViewModel.Children.Count > 2))
                    {
                        (rootViewModel.Children[2] as PropertyBaseViewModel).IsVisible = (_imageMode == ImageStrechMode.Scale);
                    }

                    OnPropertyChanged("ImageMode");
                }
            }
        }

        public ICommand IOpenImageFileDialogCommand
        {
            get
            {
                return new OpenImageFileDialogCommand(this);
            }
        }

        public History UndoHistory
        {
            // Resolved on every get, so it always points to the history of whatever timeline is
            // current.
            get
            { return EditingViewSolution.EditViewModel.CurrentTimeline.UndoHistory; }
        }

        #region Commands

        private class OpenImageFileDialogCommand : ViewModelCommandBase<ImagePropertyViewModel>
        {
            public OpenImageFileDialogCommand(ImagePropertyViewModel viewModel) : base(viewModel) { }
            public override void Execute(object parameter)
            {
                // A stored directory that exists is replaced by its full path, one that does not
                // exist is passed on unchanged, and when none is stored the common pictures folder
                // is used.
                string projectDir = EditingSolution.Configuration.Editing.ImageEffectDirectory;
                if (!string.IsNullOrEmpty(projectDir))
                {
                    var dirInfo = new DirectoryInfo(projectDir);
                    if (dirInfo.Exists)
                    {
                        projectDir = dirInfo.FullName;
                    }
                }
                else
                {
                    projectDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonPictures);
                }

                // GetAwaiter().GetResult() blocks on the dialog, so Execute returns only after the
                // dialog closes.
                var result = DialogHostClient.TryShowAsync(new DialogHostClient.DialogRequest
                {
                    Mode = DialogHostClient.DialogMode.PickFile,
                    Filter = Strings.GetString("EditingUI.FileBrowserFilterImageFiles"),
                    InitialDirectory = projectDir,
                    MultiSelect = false
                }).GetAwaiter().GetResult();

                if (result.Ok)
                {
                    // Only the first selected path is used, since MultiSelect is off; a null or
                    // empty selection returns without any message.
                    var imageFullName = (result.SelectedPaths != null && result.SelectedPaths.Length > 0) ? result.SelectedPaths[0] : null;
                    if (string.IsNullOrEmpty(imageFullName))
                    {
                        return;
                    }

                    // canLoadProject stays false unless the engine exists and reports a positive
                    // width and height; an exception during probing is logged and counts as
                    // failure.
                    bool canLoadProject = false;
                    try
                    {
                        if (EditingSolution.EngineManager.EditingEngine != null)
                        {
                            INEImageMetaData metadata = EditingSolution.EngineManager.EditingEngine.CreateImageMetaData();
                            try
                            {
                                uint width = 0;
                                uint height = 0;
                                metadata.openURL(imageFullName);
                                // With no metadata entries, width and height stay 0 and the image
                                // is rejected.
                                if (metadata.GetMetaDataCount() > 0)
                                {
                                    width = (uint)metadata.GetImageInfo(NeImageInfoKey.ImageWidth);
                                    height = (uint)metadata.GetImageInfo(NeImageInfoKey.ImageHeight);
                                }
                                if (width > 0 && height > 0)
                                {
                                    canLoadProject = true;
                                }
                            }
                            finally
                            {
                                // The COM object is released in finally whether probing succeeds
                                // or throws, and an error in the release itself is swallowed so it
                                // cannot replace the probe's outcome.
                                try
                                {
                                    if (Marshal.IsComObject(metadata)) Marshal.ReleaseComObject(metadata);
                                }
                                catch
                                {
                                    // ignored
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        NVTrace.ExceptionOutput(ex);
                    }
                    if (!canLoadProject)
                    {
                        // The [PROJECT_NAME] token in the localized message is replaced with the
                        // image path.
                        MessageDialog messagebox = new MessageDialog(Strings.GetString("EditingUI.FailedLoadMsg").Replace("[PROJECT_NAME]", imageFullName), MessageDialogType.OKType);
                        messagebox.ShowDialog();
                        return;
                    }

                    // The mask is set only when the parent is a PropertyEffectItemViewModel and
                    // the effect exposes the masked-effect interface; otherwise no mask is set,
                    // but the folder below is still saved.
                    var propertyEffectItem = viewModel.Parent as PropertyEffectItemViewModel;
                    if (propertyEffectItem != null)
                    {
                        NEEPro.IMaskedEffect effect = (propertyEffectItem.Model.DataModel as EffectItem).NeEffectCom.AsMaskedEffect();
                        if (effect != null)
                        {
                            effect.MaskImage = imageFullName;
                            // No history step is opened for the mask change; the project is only
                            // marked modified and the preview refreshed.
                            ProjectManager.Instance.IsProjectModified = true;
                            EditingViewSolution.PreivewView.Refresh();
                        }
                    }

                    // The folder is cut at the last backslash, so D:\img\a.png gives D:\img.
                    int length = imageFullName.LastIndexOf("\\");
                    EditingSolution.Configuration.Editing.ImageEffectDirectory = imageFullName.Substring(0, length);
                }
            }
        }
        #endregion

    }
}
