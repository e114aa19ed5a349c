/*
 * Handles the main window's image editing and account actions: rotating and flipping, zooming, the
 * comparison layout, filter effects, edit operations, reset and sign-in state. Editing works on
 * files. sourceImageName holds the before image and TargetImageName the accumulated after image,
 * and most steps write a new file under AppDataPath, named by GetTargetFileName, then reload the
 * ImageBefore, ImageLater and ImageLaterSource viewers. Filter effects from Do run on a worker
 * task and come back through Invoke, which queues work on the dispatcher; borderMask acts as a
 * busy overlay until HideWaiting collapses it. Account changes arrive through
 * Instance_OnAccountChanged, while RefreshAccount_Click falls back to license checks when no
 * account information is available.
 */
using CalroRix;
using ZenroRen;
using CalmeVan.Account;
using CalmeVan.Resources;
using CalmeVan.UIControl;
using EllemexWebEngine;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace CalmeVan
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Puts the window into side-by-side mode. It clears IsAutoSwithView, so ResetEditOperation
        /// will not call this again on its own, shows both captions, switches every viewer into
        /// toggle mode and splits the two grid columns into equal 50/50 star widths.
        /// </summary>
        public void SwitchToComparedView()
        {
            IsAutoSwithView = false;
            txtBlockBefore.Visibility = System.Windows.Visibility.Visible;
            txtBlockAfter.Visibility = System.Windows.Visibility.Visible;
            imageViewMode = ImageViewMode.TwoImage;
            ImageBefore.ToogleMode = true;
            ImageLater.ToogleMode = true;
            ImageLaterSource.ToogleMode = true;
            // The button is checked only when it is not already checked; IsChecked is read through
            // .Value, so it must not be null here.
            if (!this.BtnTwoImage.IsChecked.Value)
            {
                this.BtnTwoImage.IsChecked = true;
            }
            this.ImageGridLeft.Width = new GridLength(50, GridUnitType.Star);
            this.ImageGridRight.Width = new GridLength(50, GridUnitType.Star);
        }

        /// <summary>
        /// Handler for the two-image button; after switching the layout it reports a usage event
        /// through the analytics helper.
        /// </summary>
        private void BtnTwoImage_Click(object sender, RoutedEventArgs e)
        {
            IsAutoSwithView = false;
            SwitchToComparedView();
            GAnalyticsHelper.TrackLevelTwoEvent("Main screen", "General", "Switch to compared view");
        }

        /// <summary>
        /// Rotates counter-clockwise. The filter selection, the filter and any LUT application are
        /// cancelled first. RotateImage then rewrites the before and after files, and the step is
        /// recorded with ImageEditHelper together with the after and before paths.
        /// </summary>
        private void btnRotateLeft_Click(object sender, RoutedEventArgs e)
        {
            this.FilterListBox.UnselectAll();

            CancelFilter();

            CancelLUTApply();

            RotateImage(RotateFlipType.Rotate270FlipNone);

            // rotateState steps back one quarter turn and wraps around. RotateNoneFlipNone (0)
            // minus one falls below 0 and becomes Rotate270FlipNone (3), while Rotate180FlipNone
            // (2) simply becomes Rotate90FlipNone (1).
            rotateState = rotateState - 1 >= RotateFlipType.RotateNoneFlipNone ?
                rotateState - 1 : RotateFlipType.Rotate270FlipNone;

            this.ImageModification.IsImageEdited = true;

            ImageEditHelper.AddEditOperation(new EditOperation
            {
                ActionName = Strings.IDS_ROTATE_LEFT,
                filePath = TargetImageName,
                sourcePath = sourceImageName,
                editType = ImageEditType.RotateLeft
            });
            //Track counter-clockwise
            GAnalyticsHelper.TrackLevelTwoEvent("Main screen", "General", "Rotate counter-clockwise");
        }


        /// <summary>
        /// Rotates clockwise with the same sequence as the left rotation: cancel filter and LUT
        /// work, rotate both files, mark the image edited, record the step and report the event.
        /// </summary>
        private void btnRotateRight_Click(object sender, RoutedEventArgs e)
        {
            this.FilterListBox.UnselectAll();

            CancelFilter();

            CancelLUTApply();

            RotateImage(RotateFlipType.Rotate90FlipNone);


            // rotateState advances one quarter turn and wraps around. Rotate270FlipNone (3) plus
            // one passes the last rotation value and returns to RotateNoneFlipNone (0), while
            // Rotate90FlipNone (1) becomes Rotate180FlipNone (2).
            rotateState = rotateState + 1 > RotateFlipType.Rotate270FlipNone ?
                RotateFlipType.RotateNoneFlipNone : rotateState + 1;

            this.ImageModification.IsImageEdited = true;

            ImageEditHelper.AddEditOperation(new EditOperation
            {
                ActionName = Strings.IDS_ROTATE_RIGHT,
                filePath = TargetImageName,
                sourcePath = sourceImageName,
                editType = ImageEditType.RotateRight
            });
            //Track clockwise
            GAnalyticsHelper.TrackLevelTwoEvent("Main screen", "General", "Rotate clockwise");
        }

        /// <summary>
        /// Flips top to bottom. Rotate180FlipX is passed because a half turn followed by a
        /// horizontal mirror gives a vertical mirror, and RotateImagePTT maps this value to
        /// FlipVerticalOperation.
        /// </summary>
        private void btnFlipVertical_Click(object sender, RoutedEventArgs e)
        {
            this.FilterListBox.UnselectAll();

            CancelFilter();

            CancelLUTApply();

            RotateImage(RotateFlipType.Rotate180FlipX);

            // rotateState is advanced with the same wrap-around as a clockwise rotation.
            rotateState = rotateState + 1 > RotateFlipType.Rotate270FlipNone ?
                RotateFlipType.RotateNoneFlipNone : rotateState + 1;

            this.ImageModification.IsImageEdited = true;

            ImageEditHelper.AddEditOperation(new EditOperation
            {
                ActionName = Strings.IDS_FLIP_VERTICAL,
                filePath = TargetImageName,
                sourcePath = sourceImageName,
                editType = ImageEditType.FlipVertical
            });
            //Track Flip vertical
            GAnalyticsHelper.TrackLevelTwoEvent("Main screen", "General", "Flip Vertical");

        }

        /// <summary>
        /// Mirrors left to right; RotateNoneFlipX is the value RotateImagePTT maps to
        /// FlipHorizontalOperation.
        /// </summary>
        private void btnFlipHorizontal_Click(object sender, RoutedEventArgs e)
        {
            this.FilterListBox.UnselectAll();

            CancelFilter();

            CancelLUTApply();

            RotateImage(RotateFlipType.RotateNoneFlipX);

            rotateState = rotateState + 1 > RotateFlipType.Rotate270FlipNone ?
                RotateFlipType.RotateNoneFlipNone : rotateState + 1;

            this.ImageModification.IsImageEdited = true;

            ImageEditHelper.AddEditOperation(new EditOperation
            {
                ActionName = Strings.IDS_FLIP_HORIZONTAL,
                filePath = TargetImageName,
                sourcePath = sourceImageName,
                editType = ImageEditType.FlipHorizontal
            });
            //Track Filp horizontal
            GAnalyticsHelper.TrackLevelTwoEvent("Main screen", "General", "Flip Horizontal");
        }

        /// <summary>
        /// Loads sourceimagefile into an ImageManager, applies the rotate or flip operation picked
        /// by type and writes the result to desimagefile, creating or overwriting it. Four
        /// RotateFlipType values are mapped to operations. When CurrentSelectedImage is a raw file
        /// the output is exported as PNG; otherwise the manager's own export format is used. The
        /// method returns true whenever no exception escapes.
        /// </summary>
        private bool RotateImagePTT(string sourceimagefile, string desimagefile, RotateFlipType type)
        {
            ImageManager im = new ImageManager(sourceimagefile);

            ImageEditOperation operation = null;

            switch (type)
            {
                case RotateFlipType.Rotate270FlipNone:
                    {
                        operation = new RotateLeftOperation();
                    }
                    break;
                case RotateFlipType.Rotate90FlipNone:
                    {
                        operation = new RotateRightOperation();
                    }
                    break;
                case RotateFlipType.RotateNoneFlipX:
                    {
                        operation = new FlipHorizontalOperation();
                    }
                    break;
                case RotateFlipType.Rotate180FlipX:
                    {
                        operation = new FlipVerticalOperation();
                    }
                    break;
                default:
                    break;
            }

            im.Apply(operation);


            // The stream is disposed by the using block, so the output file is closed before the
            // caller reloads it into a viewer.
            using (Stream s = CalroRix.FileOperations.Open(desimagefile, FileMode.Create, FileAccess.ReadWrite, FileShare.Delete))
            {
                if (AlmeLin.EllemexWICProxy.WIC_IsRawFile(CurrentSelectedImage))
                {
                    im.ExportTo(s, ImageProcessLib.ImageProcess_ImageFormat.FORMAT_PNG, Strings.IDS_APPLICATION_TITLE);
                }
                else
                {
                    im.ExportTo(s, Strings.IDS_APPLICATION_TITLE);
                }
            }

            return true;
        }

        private string RotateImageGDI(string imagefile, RotateFlipType type)
        {
            string imageout = "";

            if (AlmeLin.EllemexWICProxy.WIC_IsHEICFile(imagefile))
            {
                IntPtr hwic = AlmeLin.EllemexWICProxy.WIC_Create();

                int rotatetype = 0;

                if (type == RotateFlipType.Rotate90FlipNone)
                {
                    rotatetype = 1;
                }
                if (type == RotateFlipType.Rotate270FlipNone)
                {
                    rotatetype = 0;
                }
                if (type == RotateFlipType.RotateNoneFlipX)
                {
                    rotatetype = 2;
                }
                if (type == RotateFlipType.Rotate180FlipX)
                {
                    rotatetype = 3;
                }


                string targetimagefile = GetRandomImgName("rotate", ".HEIC");

                AlmeLin.EllemexWICProxy.WIC_RotateImage(hwic, imagefile, targetimagefile, rotatetype);

                AlmeLin.EllemexWICProxy.WIC_Close(hwic);

                imageout = targetimagefile;
            }
            else
            {

                string ext = System.IO.Path.GetExtension(imagefile);

                string tempimageName = GetRandomImgName("source", ext);

                File.Copy(imagefile, tempimageName);

                System.Drawing.Image img = System.Drawing.Image.FromFile(tempimageName);
                img.RotateFlip(type);
                CalmeVanHelper.AutoSaveFile(img, tempimageName);
                img.Dispose();

                imageout = tempimageName;
            }


            return imageout;
        }

        /// <summary>
        /// Rotates or flips the before image and, when there is one, the after image, so both panes
        /// keep the same orientation. A RotateNoneFlipNone value does nothing, and nothing happens
        /// without a source image. Each file is written to a new temp file rather than in place,
        /// and the viewers are cleared and reloaded from the new paths.
        /// </summary>
        private void RotateImage(RotateFlipType type)
        {
            if (type != RotateFlipType.RotateNoneFlipNone)
            {
                if (string.IsNullOrEmpty(sourceImageName))
                    return;

                // editType tells each viewer's Refresh what kind of change happened. Any type
                // other than the left, right and horizontal cases falls through to FlipVertical.
                ImageEditType editType = ImageEditType.None;

                if (type == RotateFlipType.Rotate270FlipNone || type == RotateFlipType.Rotate270FlipNone)
                    editType = ImageEditType.RotateLeft;
                else if (type == RotateFlipType.Rotate90FlipNone || type == RotateFlipType.Rotate90FlipNone)
                    editType = ImageEditType.RotateRight;
                else if (type == RotateFlipType.RotateNoneFlipX || type == RotateFlipType.RotateNoneFlipX)
                    editType = ImageEditType.FlipHorizontal;
                else
                    editType = ImageEditType.FlipVertical;

                string ext = System.IO.Path.GetExtension(sourceImageName);

                // Raw sources get a .png temp name, to match the PNG export that RotateImagePTT
                // uses for raw input.
                if (AlmeLin.EllemexWICProxy.WIC_IsRawFile(sourceImageName))
                    ext = ".png";

                string tempimageName = GetRandomImgName("rotate", ext);

                RotateImagePTT(sourceImageName, tempimageName, type);

                // SourceImageName now points at the rotated copy, so later filters and edits read
                // the rotated file.
                this.SourceImageName = tempimageName;

                this.ImageBefore.Clear();

                this.ImageBefore.LoadImage(sourceImageName, useWICForTIFF);
                this.ImageBefore.Refresh(editType);

                if (!string.IsNullOrEmpty(this.TargetImageName))
                {
                    // Straightening is reset, open enhance controls are closed and ApplyPreview
                    // runs before TargetImageName is read for rotation.
                    ImageModification.ResetStraighten(false);
                    ImageModification.CloseAllEnhanceControls(false);
                    ImageModification.ApplyPreview();
                    // A second temp name is drawn, so the after file gets its own rotated copy
                    // instead of sharing the source's.
                    tempimageName = GetRandomImgName("rotate", ext);
                    RotateImagePTT(TargetImageName, tempimageName, type);
                    this.TargetImageName = tempimageName;


                    this.ImageLater.Clear();

                    this.ImageLater.DoRefresh(ImageEditType.None);
                    this.ImageLater.LoadImage(TargetImageName, useWICForTIFF);
                    this.ImageLater.Refresh(editType);

                    this.ImageLaterSource.Clear();

                    this.ImageLaterSource.LoadImage(TargetImageName, useWICForTIFF);
                    this.ImageLaterSource.Refresh(editType);
                }
            }
        }

        /// <summary>
        /// Applies the zoom entry picked in the combo box. "Fit" refits the image to its frame, and
        /// each percentage maps to a factor for Zoom, for example "150%" to 1.5. Any other entry
        /// only reports the event. The box text is set to the entry so it shows the chosen label.
        /// </summary>
        private void cboZoom_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cboZoom.SelectedItem == null)
            {
                return;
            }
            string key = cboZoom.SelectedItem.ToString();
            this.cboZoom.Text = key;
            switch (key)
            {
                case "Fit":
                    // In single-image mode with an after image loaded, the after panes are the
                    // visible ones and get refit; otherwise the before pane does. When a preview
                    // file exists and the image was resized, the preview is regenerated first.
                    if (imageViewMode == ImageViewMode.OneImage && ImageLater.img.Source != null)
                    {
                        if (!String.IsNullOrEmpty(PreviewImageName) && this.ImageModification.IsResized == true)
                        {
                            this.ImageModification.UpdatePreviewImage();
                        }
                        ImageLater.Refresh(ImageEditType.None);
                        ImageLaterSource.Refresh(ImageEditType.None);
                    }
                    else
                        ImageBefore.Refresh(ImageEditType.None);
                    break;
                case "25%":
                    Zoom(0.25);
                    break;
                case "50%":
                    Zoom(0.5);
                    break;
                case "100%":
                    Zoom(1);
                    break;
                case "150%":
                    Zoom(1.5);
                    break;
                case "200%":
                    Zoom(2);
                    break;
                case "400%":
                    Zoom(4);
                    break;
                default:
                    break;
            }
            GAnalyticsHelper.TrackLevelTwoEvent("Main screen", "General", "Zoom");
        }

        /// <summary>
        /// Scales the visible image by a factor, where 1 means 100%. The target pane follows the
        /// same rule as the "Fit" case, and both after panes get the same factor so they stay in
        /// step.
        /// </summary>
        private void Zoom(double number)
        {
            if (imageViewMode == ImageViewMode.OneImage && ImageLater.img.Source != null)
            {
                if (!String.IsNullOrEmpty(PreviewImageName) && this.ImageModification.IsResized == true)
                {
                    this.ImageModification.UpdatePreviewImage();
                }

                ImageLater.MakeZoom(number);
                ImageLaterSource.MakeZoom(number);
            }
            else
                ImageBefore.MakeZoom(number);
        }

        /// <summary>
        /// Selecting "Fit" raises cboZoom_SelectionChanged, which performs the refit.
        /// </summary>
        private void btnFullScreen_Click(object sender, RoutedEventArgs e)
        {
            cboZoom.SelectedItem = "Fit";
        }

        /// <summary>
        /// Toggles the thumbnail strip, swaps the tack tooltip between the collapse and expand
        /// texts, and reports which way it went.
        /// </summary>
        private void btnTack_Click(object sender, RoutedEventArgs e)
        {
            if (scrollThumbnail.Visibility == System.Windows.Visibility.Collapsed)
            {
                scrollThumbnail.Visibility = System.Windows.Visibility.Visible;
                this.TrackTooltip = Strings.IDS_COLLAPSE;

                //Track expend tray
                GAnalyticsHelper.TrackLevelTwoEvent("Main screen", "General", "Expand tray");
            }
            else {
                scrollThumbnail.Visibility = System.Windows.Visibility.Collapsed;
                this.TrackTooltip = Strings.IDS_EXPAND;

                //Track collapse tray
                GAnalyticsHelper.TrackLevelTwoEvent("Main screen", "General", "Collapse");
            }
        }

        /// <summary>
        /// Runs the filter effect mode on the after image, or on the before image when there is no
        /// after image yet, and writes into a new file tagged with the mode. Both the source and
        /// original names are required. The work runs on a worker task, with pencent passed as the
        /// effect strength. On success hasChange is set and both after panes load the result
        /// through the dispatcher; on failure the status text reports it.
        /// </summary>
        private void Do(ImageProcessType mode)
        {
            if (String.IsNullOrEmpty(sourceImageName) || String.IsNullOrEmpty(originalImageName))
            {
                return;
            }

            imageProcessType = mode;

            var tempName = sourceImageName;
            if (!String.IsNullOrEmpty(TargetImageName))
            {
                tempName = TargetImageName;
            }
            // replaceRaw is true here, so a raw source produces a .png filter file.
            filterImageName = GetTargetFileName(sourceImageName, imageProcessType.ToString(), true);

            // borderMask stays visible as a busy overlay until HideWaiting runs on the worker.
            borderMask.Visibility = System.Windows.Visibility.Visible;
            this.ImageLater.Clear();
            // The pane widths are read here, on the UI thread, for the worker below.
            var leftWider = this.ImageGridLeft.ActualWidth > this.ImageGridRight.ActualWidth;
            // The task is not awaited, so this method returns while Image_Process is still
            // running.
            var t = Task.Factory.StartNew(() =>
            {
                _log.I("source:{0} target:{1} mode:{2}", sourceImageName, filterImageName, imageProcessType);
                var procResult = ImageProcessProxy.Image_Process(imageHandle, tempName, filterImageName, Convert.ToInt32(imageProcessType), pencent);
                // The overlay is hidden before the result is checked, so it clears on both success
                // and failure.
                HideWaiting();

                // Either a false result or a missing output file counts as failure; the log line
                // records the returned flag.
                if (false == procResult || false == File.Exists(filterImageName))
                {
                    _log.W("Effect faild,error code:" + procResult.ToString());
                    ShowFail();
                    return;
                }

                hasChange = true;

                // In single-image mode, when the before pane is the wider one, the layout switches
                // to show only the after pane so the result is visible.
                if (imageViewMode == ImageViewMode.OneImage && leftWider)
                {
                    Invoke(() =>
                    {
                        this.ImageGridLeft.Width = new GridLength(0, GridUnitType.Star);
                        this.ImageGridRight.Width = new GridLength(100, GridUnitType.Star);
                    });
                }

                // Loading is queued after the resize. The viewers are refit only when the zoom box
                // is on its first entry; otherwise their current zoom is kept.
                Invoke(() =>
                    {
                        this.ImageLater.LoadImage(filterImageName, useWICForTIFF);
                        this.ImageLaterSource.LoadImage(filterImageName, useWICForTIFF);

                        if (this.cboZoom.SelectedIndex == 0)
                        {
                            this.ImageLater.Refresh(ImageEditType.None);
                            this.ImageLaterSource.Refresh(ImageEditType.None);
                        }
                    });
            });
        }

        /// <summary>
        /// Seeds the after image with a plain copy of the source so an edit tool has a file to work
        /// on. It does nothing when the after pane already shows an image or there is no source, so
        /// repeated calls create one copy per cleared pane.
        /// </summary>
        public void SetAfterImage(ImageEditType imageEditType)
        {
            if (this.ImageLater.img.Source != null || string.IsNullOrEmpty(sourceImageName))
                return;

            TargetImageName = GetTargetFileName(sourceImageName, imageEditType.ToString(), false);

            File.Copy(sourceImageName, TargetImageName);

            this.ImageLater.LoadImage(TargetImageName, useWICForTIFF);
            this.ImageLaterSource.LoadImage(TargetImageName, useWICForTIFF);

            if (this.cboZoom.SelectedIndex == 0)
            {
                this.ImageLater.Refresh(ImageEditType.None);
                this.ImageLaterSource.Refresh(ImageEditType.None);
            }
        }

        /// <summary>
        /// Copies the current result into a separate preview file. With no after image, the LUT
        /// result is used if there is one; otherwise PreviewImageName is left unchanged. Because
        /// replaceRaw is false, the name keeps the source's extension.
        /// </summary>
        public void CreatePreviewImage()
        {
            if (String.IsNullOrEmpty(TargetImageName))
            {
                if (!String.IsNullOrEmpty(lutImageName))
                {
                    PreviewImageName = GetTargetFileName(sourceImageName, "Preview", false);
                    File.Copy(lutImageName, PreviewImageName);
                }
                return;
            }

            PreviewImageName = GetTargetFileName(sourceImageName, "Preview", false);
            File.Copy(TargetImageName, PreviewImageName);
        }

        /// <summary>
        /// Apply image edit operations.
        /// </summary>
        /// <param name="operation"></param>
        /// <param name="imageEditType"></param>
        /// <returns>returns the path of image which editied.</returns>
        public string Apply(ImageEditOperation operation, ImageEditType imageEditType)
        {
            // An empty string is returned whenever no edited file is produced: either the source
            // or original name is missing, or the export left no file behind.
            var targetImage = "";

            if (String.IsNullOrEmpty(sourceImageName) || String.IsNullOrEmpty(originalImageName))
            {
                return targetImage;
            }
            borderMask.Visibility = System.Windows.Visibility.Visible;
            ImageLater.Clear();
            ImageLaterSource.Clear();


            _log.I("source:{0} target:{1} mode:{2}", sourceImageName, TargetImageName, imageEditType);

            // The first operation creates the after file by copying the source, or the LUT result
            // when one exists, then edits and exports back into that same file. Later operations
            // read the existing after file and export to a new name, so earlier results stay on
            // disk.
            bool isFirstOperation = false;
            if (String.IsNullOrEmpty(TargetImageName))
            {
                TargetImageName = GetTargetFileName(sourceImageName, imageEditType.ToString(), false);
                if (string.IsNullOrEmpty(lutImageName))
                {
                    File.Copy(sourceImageName, TargetImageName);
                }
                else
                {
                    File.Copy(lutImageName, TargetImageName);
                }
                isFirstOperation = true;
            }

            ImageManager im = new ImageManager(TargetImageName);
            im.Apply(operation);

            if (!isFirstOperation)
            {
                // replaceRaw is true here, so a raw source gets a .png name.
                TargetImageName = GetTargetFileName(sourceImageName, imageEditType.ToString(), true);
            }

            // For raw sources the last three characters of the name are replaced with "png". For
            // example, the first-operation name "Crop_beach_<guid>.nef" becomes
            // "Crop_beach_<guid>.png", and a name already ending in png is unchanged.
            if (AlmeLin.EllemexWICProxy.WIC_IsRawFile(sourceImageName))
            {
                TargetImageName = TargetImageName.Remove(TargetImageName.Length - 3, 3);
                TargetImageName += "png";
            }

            using (Stream s = CalroRix.FileOperations.Open(TargetImageName, FileMode.Create, FileAccess.ReadWrite, FileShare.Delete))
            {
                if (AlmeLin.EllemexWICProxy.WIC_IsRawFile(sourceImageName))
                {
                    im.ExportTo(s, ImageProcessLib.ImageProcess_ImageFormat.FORMAT_PNG, Strings.IDS_APPLICATION_TITLE);
                }
                else
                {
                    im.ExportTo(s, Strings.IDS_APPLICATION_TITLE);
                }
            }

            // The overlay is hidden before the existence check, so it clears on both outcomes.
            HideWaiting();

            if (false == File.Exists(TargetImageName))
            {
                ShowFail();
                return targetImage;
            }

            hasChange = true;

            // Same single-image layout switch as in Do.
            if (imageViewMode == ImageViewMode.OneImage && this.ImageGridLeft.ActualWidth > this.ImageGridRight.ActualWidth)
            {
                Invoke(() =>
                {
                    this.ImageGridLeft.Width = new GridLength(0, GridUnitType.Star);
                    this.ImageGridRight.Width = new GridLength(100, GridUnitType.Star);
                });
            }

            this.ImageLater.LoadImage(TargetImageName, useWICForTIFF);

            // width and height are set only for a crop and stay 0 otherwise.
            double width = 0;
            double height = 0;
            // With the first zoom entry selected, the pane is refit. Otherwise a crop resizes the
            // view to the crop selection's width and height, and an adjustment copies the mode,
            // offsets and size from ImageLaterSource so both panes show the same region.
            if (this.cboZoom.SelectedIndex == 0)
            {
                this.ImageLater.Refresh(imageEditType);
            }
            else
            {
                if (imageEditType == ImageEditType.Crop)
                {
                    width = CalmeVan.UIControl.CropSelectionOptions.SelectionRectangle.Selection.Width;
                    height = CalmeVan.UIControl.CropSelectionOptions.SelectionRectangle.Selection.Height;
                    this.ImageLater.UpdateAfterCrop(width, height);
                }
                else if (imageEditType == ImageEditType.Adjust)
                {
                    this.ImageLater.SyncZoom(this.ImageLaterSource.FixedMode, this.ImageLaterSource.LeftImageOffset, this.ImageLaterSource.TopImageOffset, this.ImageLaterSource.CurrentWidth, this.ImageLaterSource.CurrentHeight, ImageEditType.None);
                }
            }
            // ImageLaterSource loads the same file; for a crop it reuses the selection size read
            // above.
            this.ImageLaterSource.LoadImage(TargetImageName, useWICForTIFF);
            if (this.cboZoom.SelectedIndex == 0)
            {
                this.ImageLaterSource.Refresh(imageEditType);
            }
            else
            {
                if (imageEditType == ImageEditType.Crop)
                {
                    this.ImageLaterSource.UpdateAfterCrop(width, height);
                }
            }
            targetImage = TargetImageName;
            // While a LUT result is in use, lutImageName follows the newest edited file, so code
            // that reads it gets the latest result.
            if (!string.IsNullOrEmpty(lutImageName))
                lutImageName = targetImage;
            return targetImage;
        }

        /// <summary>
        /// Clear all modification and restore to original image.
        /// </summary>
        public void ResetEditOperation()
        {
            // There is nothing to restore without a source image.
            if (String.IsNullOrEmpty(sourceImageName))
            {
                return;
            }
            // isFirstOperation records that no after image existed. In that case the reset
            // restores only the before pane and leaves the after pane empty.
            bool isFirstOperation = false;
            if (String.IsNullOrEmpty(TargetImageName))
            {
                isFirstOperation = true;
            }
            ImageLater.Clear();
            ImageLaterSource.Clear();

            TargetImageName = "";
            PreviewImageName = "";

            // With auto switching on, the layout returns to side-by-side; SwitchToComparedView
            // turns the flag off, so this happens at most once until the flag is set again.
            if (IsAutoSwithView)
            {
                SwitchToComparedView();
            }

            // SourceImageName goes back to unchangedImageName, undoing replacements such as the
            // temp copies RotateImage makes.
            SourceImageName = unchangedImageName;
            this.ImageBefore.LoadImage(sourceImageName, useWICForTIFF);
            this.ImageBefore.Refresh(ImageEditType.None);

            if (isFirstOperation)
            {
                return;
            }

            // When edits existed, the after pane shows a fresh "Reset" copy of the restored source
            // instead of going blank.
            TargetImageName = GetTargetFileName(sourceImageName, "Reset", false);
            File.Copy(sourceImageName, TargetImageName);

            this.ImageLater.LoadImage(TargetImageName, useWICForTIFF);
            this.ImageLaterSource.LoadImage(TargetImageName, useWICForTIFF);

            this.ImageLater.Refresh(ImageEditType.None);
            this.ImageLaterSource.Refresh(ImageEditType.None);
        }


        /// <summary>
        /// Builds a unique path under AppDataPath in the form tag_name_guid plus extension. For
        /// example, tag "Crop" and source "C:\pics\beach.jpg" give "Crop_beach_&lt;guid&gt;.jpg".
        /// The GUID keeps repeated edits of the same file from colliding, and the folder is created
        /// on first use.
        /// </summary>
        private string GetTargetFileName(string sourceImage, string tag, bool replaceRaw)
        {
            string ext = System.IO.Path.GetExtension(sourceImage);
            if (replaceRaw && AlmeLin.EllemexWICProxy.WIC_IsRawFile(sourceImage))// any raw file will be a png file once edited, 
                //otherwise image process will consider raw as file type and lead that process brush only works once.
                ext = ".png";
            string targetFileName = String.Format("{0}_{1}_{2}{3}", tag, System.IO.Path.GetFileNameWithoutExtension(sourceImage), Guid.NewGuid().ToString(), ext);

            if (!Directory.Exists(AppDataPath))
            {
                Directory.CreateDirectory(AppDataPath);
            }

            return System.IO.Path.Combine(AppDataPath, targetFileName);
        }


        /// <summary>
        /// Sets TargetImageName using the same naming pattern as GetTargetFileName but always keeps
        /// the source's extension. It then shows the busy overlay and clears both after panes.
        /// </summary>
        private void PrepareEffect(string tag)
        {
            string targetFileName = String.Format("{0}_{1}_{2}{3}", tag, System.IO.Path.GetFileNameWithoutExtension(sourceImageName), Guid.NewGuid().ToString(), System.IO.Path.GetExtension(sourceImageName));
            if (!Directory.Exists(AppDataPath))
            {
                Directory.CreateDirectory(AppDataPath);
            }

            TargetImageName = System.IO.Path.Combine(AppDataPath, targetFileName);

            borderMask.Visibility = System.Windows.Visibility.Visible;
            this.ImageLater.Clear();
            this.ImageLaterSource.Clear();
        }

        /// <summary>
        /// Both overlay helpers go through Invoke, so they can be called from the filter worker
        /// task as well as from the UI thread.
        /// </summary>
        private void ShowWaiting()
        {
            Invoke(() =>
            {
                borderMask.Visibility = System.Windows.Visibility.Visible;
            });
        }


        private void HideWaiting()
        {
            Invoke(() =>
            {
                borderMask.Visibility = System.Windows.Visibility.Collapsed;
            });
        }

        /// <summary>
        /// Reloads both after panes from TargetImageName on the dispatcher, refitting them only
        /// when the zoom box is on its first entry.
        /// </summary>
        public void ShowSuccess()
        {
            Invoke(() =>
            {
                this.ImageLater.LoadImage(TargetImageName, useWICForTIFF);
                this.ImageLaterSource.LoadImage(TargetImageName, useWICForTIFF);

                if (this.cboZoom.SelectedIndex == 0)
                {
                    this.ImageLater.Refresh(ImageEditType.None);
                    this.ImageLaterSource.Refresh(ImageEditType.None);
                }
            });
        }
        /// <summary>
        /// Shows an in-memory image in the after pane without writing a file. The inner Invoke
        /// queues the layout switch as a separate dispatcher item, so it runs after this block
        /// finishes. A cut image, or the first zoom entry, refits the frame; otherwise zoom,
        /// offsets and size are copied from ImageLaterSource.
        /// </summary>
        public void UpdatePreview(ImageSource imageSource, bool isCuted)
        {
            Invoke(() =>
            {
                if (imageViewMode == ImageViewMode.OneImage && this.ImageGridLeft.ActualWidth > this.ImageGridRight.ActualWidth)
                {
                    Invoke(() =>
                    {
                        this.ImageGridLeft.Width = new GridLength(0, GridUnitType.Star);
                        this.ImageGridRight.Width = new GridLength(100, GridUnitType.Star);
                    });
                }

                this.ImageLater.LoadImage(imageSource);
                if (this.cboZoom.SelectedIndex == 0 || isCuted)
                {
                    ImageLater.matchFrame(ImageEditType.Adjust);
                }
                else
                {
                    this.ImageLater.SyncZoom(this.ImageLaterSource.FixedMode, this.ImageLaterSource.LeftImageOffset, this.ImageLaterSource.TopImageOffset, this.ImageLaterSource.CurrentWidth, this.ImageLaterSource.CurrentHeight, ImageEditType.Adjust);
                }
            });
        }

        /// <summary>
        /// Reports failure in the status text; it is called from the worker in Do and from Apply.
        /// </summary>
        private void ShowFail()
        {
            Invoke(() =>
            {
                txtStatus.Text = "Failed!";
            });
        }

        /// <summary>
        /// BeginInvoke queues the action and returns at once, so callers never wait for the UI.
        /// Actions queued one after another run in that order.
        /// </summary>
        private void Invoke(Action a)
        {
            this.Dispatcher.BeginInvoke(a);
        }

        /// <summary>
        /// On release, effectValue is converted to an integer percent. The effect reruns only when
        /// that percent changed and an effect mode above the enum's default value is active.
        /// </summary>
        private void sliderEffectValue_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            int value = Convert.ToInt32(effectValue);
            if (value != pencent)
            {
                pencent = value;
                if (imageProcessType > default(ImageProcessType))
                    Do(imageProcessType);
                //Track enhance intensity
                GAnalyticsHelper.TrackLevelTwoEvent("Main screen", "General", "Set intensity");
            }
        }

        /// <summary>
        /// Handles a click on the slider's rectangle by jumping straight to that position. The
        /// percent is (X - 5) * 100 / (width - 10), leaving 5 pixels at each end outside the track.
        /// With a width of 210, a click at X 105 gives 100 * 100 / 200 = 50. The event is marked
        /// handled so the slider does not process the click again.
        /// </summary>
        private void sliderEffectValue_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var rect = e.OriginalSource as System.Windows.Shapes.Rectangle;
            var slider = e.Source as Slider;

            if (rect != null && slider != null)
            {
                int value = (int)((e.GetPosition(slider).X - 5) * 100 / (slider.ActualWidth - 10));
                if (value != pencent)
                {
                    slider.Value = value;
                    e.Handled = true;
                    pencent = value;
                    if (imageProcessType > default(ImageProcessType))
                        Do(imageProcessType);
                }

                //Track enhance intensity
                GAnalyticsHelper.TrackLevelTwoEvent("Main screen", "General", "Set intensity");
            }
        }

        /// <summary>
        /// Shows the about dialog modally, owned by this window.
        /// </summary>
        private void About_Click(object sender, RoutedEventArgs e)
        {
            var ac = new AboutDialog();
            ac.Owner = this;
            ac.ShowDialog();
        }

        private void Feedback_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://support.vendor.example/en/support/tickets/new");
        }

        private void Upgrade_Click(object sender, RoutedEventArgs e)
        {
            CheckAndShowNewVersionDetailInfoDialog(true);
        }

        private void Market_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://www.vendor.example/redir.php?id=13345&x-source=software...nps.market..");

            //Track click market from main window
            GAnalyticsHelper.TrackLevelTwoEvent("Main screen", "General", "Click Vendor market");
        }

        /// <summary>
        /// Refreshes the account status, returning early while a login check is in progress so
        /// checks do not overlap. When no account information comes back, the license wrapper
        /// decides what happens next. If the license check fails, a message box is shown and the
        /// application shuts down; otherwise the sign-in title reflects whether an account is
        /// signed in.
        /// </summary>
        private async void RefreshAccount_Click(object sender, RoutedEventArgs e)
        {
            if (CheckingAccountInfo)
            {
                return;
            }

            if (!await GetAccountInformationAsync())
            {
                bool hasLaunchEllemex = TorsaLia.EllemexLicenseWrap.License_Check(364, -1);

                bool signin = TorsaLia.EllemexLicenseWrap.License_IsSignInEllemexAccount(364);

                if (!hasLaunchEllemex)
                {
                    LaunchEllemexStartMessageBox launchEllemexStartMessageBox = new LaunchEllemexStartMessageBox() { Owner = this };
                    launchEllemexStartMessageBox.ShowDialog();
                    Application.Current.Shutdown();
                    return;
                }

                if (!signin)
                {
                    signInTitle = Strings.IDS_SIGN_IN;
                    this.OnPropertyChanged("SignInTitle");
                }
                else
                {
                    signInTitle = Strings.IDS_MY_ACCOUNT;
                    this.OnPropertyChanged("SignInTitle");
                }
            }
        }

        /// <summary>
        /// After sign-in completes, the account toggle closes and a click is raised on
        /// refreshAccount so RefreshAccount_Click reloads the status.
        /// </summary>
        private async void SignInButton_Click(object sender, RoutedEventArgs e)
        {
            await AccountManager.Instance.SignInAsync();
            account.IsChecked = false;

            refreshAccount.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        /// <summary>
        /// Sign-out also closes the account toggle once it finishes.
        /// </summary>
        private async void SignOutButton_Click(object sender, RoutedEventArgs e)
        {
            await AccountManager.Instance.SignOutAsync();
            account.IsChecked = false;
        }

        /// <summary>
        /// Returns true when the manager holds account information after the status check; null
        /// information means there is no usable account.
        /// </summary>
        private async Task<bool> GetAccountInformationAsync()
        {
            await AccountManager.Instance.CheckAccountStatusAsync();

            return AccountManager.Instance.AccountInformation != null;
        }

        /// <summary>
        /// Reacts to status changes from the account manager. LoggingIn sets CheckingAccountInfo
        /// and starts a timeout. LoggedIn and NotLoggedIn update the bound account properties, set
        /// or clear the avatar on the application dispatcher, bring the window forward, stop the
        /// timeout and clear the flag. Other statuses are ignored.
        /// </summary>
        private void Instance_OnAccountChanged(object sender, AccountEventArgs e)
        {
            switch (e.LoginStatus)
            {
                case LoginStatus.LoggingIn:
                    CheckingAccountInfo = true;
                    StartLoginTimeoutTimer();
                    break;
                case LoginStatus.LoggedIn:
                    // The account data is deep-cloned, so later changes to the event's object do
                    // not reach the bound copy; a null account gives a null copy.
                    sasInformation = e.AccountInformation?.DeepClone() as AccountInformation;
                    OnPropertyChanged("SasInformation");

                    isSASAvailable = true;
                    OnPropertyChanged("IsSASAvailable");

                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // The avatar file is read fully into memory, so the image does not keep
                        // the file open. With no avatar path, the packaged default image is used
                        // instead.
                        if (!string.IsNullOrEmpty(sasInformation.Avatar))
                        {
                            byte[] data = System.IO.File.ReadAllBytes(sasInformation.Avatar);
                            AccountImageSource = CreateImageSource(new MemoryStream(data));
                        }
                        else
                        {
                            AccountImageSource = CreateImageSource(Application.GetResourceStream(new Uri(@"pack://application:,,,/CalmeVan;component/Resources/Image/avatar.png")).Stream);
                        }

                        BringMainWindowToTheTop();
                    }));

                    StopLoginTimeoutTimer();
                    CheckingAccountInfo = false;
                    break;
                case LoginStatus.NotLoggedIn:
                    sasInformation = e.AccountInformation;
                    OnPropertyChanged("SasInformation");

                    isSASAvailable = false;
                    OnPropertyChanged("IsSASAvailable");
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        AccountImageSource = null;

                        BringMainWindowToTheTop();
                    }));
                    StopLoginTimeoutTimer();
                    CheckingAccountInfo = false;
                    break;
            }
        }

        /// <summary>
        /// Topmost is set and immediately cleared, which raises the window above others without
        /// leaving it pinned on top. Nothing happens when there is no application or main window.
        /// </summary>
        private void BringMainWindowToTheTop()
        {
            if (Application.Current != null && Application.Current.MainWindow != null)
            {
                Application.Current.MainWindow.Activate();
                Application.Current.MainWindow.Topmost = true;
                Application.Current.MainWindow.Topmost = false;
                Application.Current.MainWindow.Focus();
            }
        }

        /// <summary>
        /// Builds a BitmapImage from the stream. A null stream or a decode error yields null, and
        /// the error is passed to the stack-trace logger.
        /// </summary>
        public BitmapImage CreateImageSource(Stream stream)
        {
            if (stream == null)
            {
                return null;
            }

            try
            {
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = stream;
                bitmapImage.EndInit();
                return bitmapImage;
            }
            catch (Exception exception)
            {
                MHStackTrace.Instance.Trace(exception);
                return null;
            }
        }
    }
}
