/*
 * Saves the edited image under a name the user picks and prompts to save pending edits when
 * another thumbnail is chosen. The save buttons pick a working file, and SavePicture shows a save
 * dialog and passes that file to a per-format writer. The writers combine EllemexWICProxy
 * conversion and metadata copying, ImageManager export, GDI+ EXIF copying in CopyExif, and
 * SaveClipArt, which renders each attachment and blends it in with
 * ImageProcessProxy.Image_AddWatermark. The writers take the metadata source from
 * currentSelectedImage and the working file from TargetImageName or lutImageName. SaveClipArt
 * fills the imageDatas and bitmaps fields and empties them again after each call. The thumbnail
 * handler can save first, then resets the edits and starts Import on a background task.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using ImageProcessLib;
using CalroRix;
using ZenroRen;
using CalmeVan.Resources;
using CalmeVan.UIControl;
using CalmeVan.ViewModels;
using EllemexWebEngine.NET;
using AlmeLin;
using NMF.NET;
using UserFeedback;
using System.Windows.Controls.Primitives;
using CalmeVan.Adjustments;
using CalmeVan.Enhancement;
using CalmeVan.FeedbackAndLog;
using CalmeVan.PresetManagment;
using System.Threading.Tasks;
using Microsoft.Win32;

namespace CalmeVan
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Handles the save button: picks the working file, runs the save dialog through
        /// SavePicture(targetName), and marks the image as saved only when that call returns true.
        /// </summary>
        private void btnSaveAs(object sender, RoutedEventArgs e)
        {
            // Pending straighten, preview and filter steps are applied first, and the filter
            // selection is cleared. The target choice below reads TargetImageName and lutImageName
            // only after these steps, so it sees whatever they leave.
            ImageModification.ApplyStraighten();

            ImageModification.ApplyPreview();

            ApplyFilter();
            FilterListBox.UnselectAll();

            // Working file rule: a LUT result in lutImageName wins over TargetImageName. When both
            // are empty, a copy of the source is made under a new name and saved instead.
            string targetName = "";
            if (string.IsNullOrEmpty(TargetImageName))
            {
                if (string.IsNullOrEmpty(lutImageName))
                {
                    // The last argument of GetTargetFileName is false for a raw source and true
                    // otherwise, so a raw file such as a camera original gets a different kind of
                    // target name than a JPEG.
                    if(EllemexWICProxy.WIC_IsRawFile(sourceImageName))
                    {
                        targetName = GetTargetFileName(sourceImageName, "save", false);
                    }
                    else
                    { 
                        targetName = GetTargetFileName(sourceImageName, "save", true);
                    }

                    // The copy overwrites any file already at targetName, so the working file
                    // always starts as an exact copy of the source.
                    File.Copy(sourceImageName, targetName, true);
                }
                else
                {
                    targetName = lutImageName;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(lutImageName))
                {
                    targetName = TargetImageName;
                }
                else
                {
                    targetName = lutImageName;
                }
            }

            // IsSaved and attachmentViewModel.IsEdited change only on success; a cancelled dialog
            // or a failed write leaves both as they were, so the thumbnail handler will still
            // prompt.
            if (SavePicture(targetName))
            {
                IsSaved = true;
                attachmentViewModel.IsEdited = false;
            }
            // The analytics event is sent whether or not the save succeeded or was cancelled.
            GAnalyticsHelper.TrackLevelOneEvent("Main screen", "General", "Save Image");
        }

        /// <summary>
        /// Turns an extension into the canonical form used when choosing a writer, ignoring case.
        /// For example, ".TIFF" gives ".tif", ".jpe" and ".jpeg" give ".jpg", ".heic" gives
        /// ".HEIC", and ".webp" also gives ".jpg".
        /// </summary>
        private string GetExtension(string ext)
        {
            if (string.Compare(ext, ".tif", true) == 0)
                return ".tif";
            if (string.Compare(ext, ".tiff", true) == 0)
                return ".tif";
            if (string.Compare(ext, ".bmp", true) == 0)
                return ".bmp";
            if (string.Compare(ext, ".png", true) == 0)
                return ".png";
            if (string.Compare(ext, ".jpg", true) == 0)
                return ".jpg";
            if (string.Compare(ext, ".jpe", true) == 0)
                return ".jpg";
            if (string.Compare(ext, ".jpeg", true) == 0)
                return ".jpg";
            if (string.Compare(ext, ".heic", true) == 0)
                return ".HEIC";
            // Any extension not listed, ".gif" included, gives an empty string, so a later
            // case-insensitive compare with a real extension never matches it.
            if (string.Compare(ext, ".webp", true) == 0)
                return ".jpg";
            return "";
        }

        /// <summary>
        /// Maps an extension to the 1-based FilterIndex of the save dialog, in the order of the
        /// filter list that includes .heic: jpg 1, png 2, tif 3, gif 4, bmp 5, heic 6, webp 7.
        /// Anything else, the empty string included, stays at 1.
        /// </summary>
        private int GetFilterIndex(string ext)
        {
            int filterIndex = 1;
            if (string.Compare(ext, ".jpg", true) == 0)
                filterIndex = 1;
            if (string.Compare(ext, ".png", true) == 0)
                filterIndex = 2;
            if (string.Compare(ext, ".tif", true) == 0)
                filterIndex = 3;
            if (string.Compare(ext, ".gif", true) == 0)
                filterIndex = 4;
            if (string.Compare(ext, ".bmp", true) == 0)
                filterIndex = 5;
            if (string.Compare(ext, ".heic", true) == 0)
                filterIndex = 6;
            if (string.Compare(ext, ".webp", true) == 0)
                filterIndex = 7;

            return filterIndex;
        }

        /// <summary>
        /// Writes sourceImagePath to targetImagePath without a dialog, using the same writer
        /// dispatch as the dialog path. By default an existing target is deleted first. It returns
        /// false on empty names or on any exception, which is traced.
        /// </summary>
        private bool SavePicture(string sourceImagePath, string targetImagePath, bool deleteExistTargetImage = true)
        {
            if (string.IsNullOrEmpty(sourceImageName) || string.IsNullOrEmpty(targetImagePath))
                return false;

            if (deleteExistTargetImage)
            {
                if (File.Exists(targetImagePath))
                    File.Delete(targetImagePath);
            }

            string sourceExt = Path.GetExtension(sourceImagePath);
            string targetExt = Path.GetExtension(targetImagePath);

            // ExtensionStr is the canonical source extension, so the JPEG writer is chosen only
            // when the target keeps the source's format. For example, a .jpeg source saved as .jpg
            // matches, while a .png source saved as .png is excluded by the extra png test and
            // goes to SaveOtherImage.
            string ExtensionStr = GetExtension(sourceExt);
            bool isSaveClips = false;
            string clipName = "";

            try
            {
                // Any attachment switches every writer into its clip mode. The composite file
                // takes .png when the target is PNG and .jpg otherwise.
                if (attachmentViewModel.AttachmentPreviewItems.Count > 0)
                {
                    isSaveClips = true;
                    if (string.Compare(targetExt, ".png", true) == 0)
                    {
                        clipName = GetRandomImgName("clip", ".png");
                    }
                    else
                    {
                        clipName = GetRandomImgName("clip", ".jpg");
                    }
                }

                // A HEIC on either side goes to SaveHEICImage unless the selected image is raw.
                // Raw images, or any image while useWICForTIFF is set, fall through to the
                // EllemexWICProxy-based SaveRawImage.
                if (string.Compare(targetExt, ".HEIC", true) == 0 || string.Compare(sourceExt, ".HEIC", true) == 0)
                {
                    if (!EllemexWICProxy.WIC_IsRawFile(currentSelectedImage))
                    {
                        SaveHEICImage(isSaveClips, sourceImagePath, targetImagePath, targetExt);
                    }
                    else
                    {
                        if (EllemexWICProxy.WIC_IsRawFile(currentSelectedImage) || useWICForTIFF)
                            SaveRawImage(isSaveClips, sourceImagePath, targetImagePath, targetExt);
                        else if (string.Compare(targetExt, ".tif", true) == 0)
                            SaveTIFFImage(isSaveClips, sourceImagePath, targetImagePath, targetExt, clipName);
                        else if (string.Compare(targetExt, ExtensionStr, true) == 0 && string.Compare(targetExt, ".png", true) != 0)
                            SaveJPEGImage(isSaveClips, sourceImagePath, targetImagePath, ExtensionStr, clipName);
                        else
                            SaveOtherImage(isSaveClips, sourceImagePath, targetImagePath, ExtensionStr, clipName);
                    }
                }
                else
                {
                    // Dispatch order: raw or useWICForTIFF first, then a .tif target, then a
                    // same-format non-PNG target through SaveJPEGImage, and everything else
                    // through SaveOtherImage.
                    if (EllemexWICProxy.WIC_IsRawFile(currentSelectedImage) || useWICForTIFF)
                        SaveRawImage(isSaveClips, sourceImagePath, targetImagePath, targetExt);
                    else if(string.Compare(targetExt, ".tif", true) == 0)
                        SaveTIFFImage(isSaveClips, sourceImagePath, targetImagePath, targetExt, clipName);
                    else if (string.Compare(targetExt, ExtensionStr, true) == 0 && string.Compare(targetExt, ".png", true) != 0)
                        SaveJPEGImage(isSaveClips, sourceImagePath, targetImagePath, ExtensionStr, clipName);
                    else
                        SaveOtherImage(isSaveClips, sourceImagePath, targetImagePath, ExtensionStr, clipName);
                }
            }
            catch (Exception ex)
            {
                // Writer failures are traced and become a false result. A target deleted above
                // stays deleted.
                MHStackTrace.Instance.Trace(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shows the save dialog for the working file targetName and writes the result to the
        /// chosen path. It returns false when no image is selected, when the dialog is cancelled,
        /// or when a writer throws.
        /// </summary>
        private bool SavePicture(string targetName)
        {
            if (string.IsNullOrEmpty(currentSelectedImage))
                return false;

            string dirName = "";
            // The dialog opens in the folder of the last successful dialog choice, or the folder
            // of the current image before any save.
            if (string.IsNullOrEmpty(lastSaveFilePath))
                dirName = Path.GetDirectoryName(currentSelectedImage);
            else
                dirName = lastSaveFilePath;

            SaveFileDialog saveDlg = new SaveFileDialog();
            string targetExt = Path.GetExtension(targetName);
            string ExtensionStr = GetExtension(targetExt);


            // For raw images or with useWICForTIFF, the canonical extension is cleared. The dialog
            // then preselects .jpg (index 1), and the JPEG writer branch below cannot match.
            if (EllemexWICProxy.WIC_IsRawFile(currentSelectedImage) || useWICForTIFF)
                ExtensionStr = "";

            // The .heic entry is offered only when CalmeVanHelper.IsSupportHEIC reports support;
            // without it .webp is the sixth entry.
            if (CalmeVanHelper.IsSupportHEIC())
            {
                saveDlg.Filter = @".jpg (*.jpg)|*.jpg|.png (*.png)|*.png|.tif (*.tif)|*.tif|.gif (*.gif)|*.gif|.bmp (*.bmp)|*.bmp|.heic (*.heic)|*.heic|.webp (*.webp)|*.webp";
            }
            else
            {
                saveDlg.Filter = @".jpg (*.jpg)|*.jpg|.png (*.png)|*.png|.tif (*.tif)|*.tif|.gif (*.gif)|*.gif|.bmp (*.bmp)|*.bmp|.webp (*.webp)|*.webp";
            }
            // Example: a working file "x.jpeg" gives ExtensionStr ".jpg" and FilterIndex 1; a
            // working file "x.heic" gives ".HEIC", which compares equal to ".heic" and selects
            // index 6.
            saveDlg.FilterIndex = GetFilterIndex(ExtensionStr);
            saveDlg.InitialDirectory = dirName;

            // GetSaveFileName proposes a file name in dirName for the canonical extension; when it
            // returns nothing, the dialog starts with an empty name.
            string lastFileName = GetSaveFileName(dirName, ExtensionStr);
            if (!string.IsNullOrEmpty(lastFileName))
            {
                saveDlg.FileName = lastFileName;
            }

            if (saveDlg.ShowDialog() == true)
            {
                try
                {

                    // The folder is remembered as soon as the dialog closes with OK, before any
                    // writing, so the next dialog opens there even if this save fails.
                    lastSaveFilePath = Path.GetDirectoryName(saveDlg.FileName);

                    string filePath = saveDlg.FileName;
                    // The working file must exist for anything to be written. When it is missing,
                    // the method still returns true but writes nothing and does not update the
                    // status text.
                    if (File.Exists(targetName))
                    {
                        bool isSaveClips = false;
                        string clipName = "";
                        string saveExt = System.IO.Path.GetExtension(filePath);
                        // Clip mode uses the chosen extension here, not the working file's: a .png
                        // choice composes to a PNG and any other choice to a JPEG.
                        if (attachmentViewModel.AttachmentPreviewItems.Count > 0)
                        {
                            isSaveClips = true;
                            if (string.Compare(saveExt, ".png", true) == 0)
                            {
                                clipName = GetRandomImgName("clip", ".png");
                            }
                            else
                            {
                                clipName = GetRandomImgName("clip", ".jpg");
                            }
                        }

                        // targetExt is the working file's extension and saveExt the user's choice.
                        // A HEIC on either side uses SaveHEICImage for non-raw images.
                        if (string.Compare(saveExt, ".HEIC", true) == 0 || string.Compare(targetExt, ".HEIC", true) == 0)
                        {
                            if (!EllemexWICProxy.WIC_IsRawFile(currentSelectedImage))
                            {
                                SaveHEICImage(isSaveClips, targetName, filePath, saveExt);
                            }
                            else
                            {
                                // WebP is handled before the raw check. Choosing .webp goes to
                                // SaveWebpImage, and a .webp working file saved as anything else
                                // goes to ProcessWebpImage.
                                if (string.Compare(saveExt, ".webp", true) == 0)
                                {
                                    SaveWebpImage(isSaveClips, targetName, filePath, saveExt);
                                }
                                else if (string.Compare(targetExt, ".webp", true) == 0)
                                {
                                    // ExtensionStr for a .webp working file is ".jpg", because
                                    // GetExtension maps .webp to .jpg, so ProcessWebpImage builds
                                    // its temporary files as JPEG.
                                    ProcessWebpImage(isSaveClips, targetName, filePath, ExtensionStr, clipName);
                                }
                                else if (EllemexWICProxy.WIC_IsRawFile(currentSelectedImage) || useWICForTIFF)
                                    SaveRawImage(isSaveClips, targetName, filePath, saveExt);
                                else if (string.Compare(saveExt, ".tif", true) == 0)
                                    SaveTIFFImage(isSaveClips, targetName, filePath, saveExt, clipName);
                                else if (string.Compare(saveExt, ExtensionStr, true) == 0 && string.Compare(saveExt, ".png", true) != 0)
                                    SaveJPEGImage(isSaveClips, targetName, filePath, ExtensionStr, clipName);
                                else
                                    SaveOtherImage(isSaveClips, targetName, filePath, ExtensionStr, clipName);
                            }
                        }
                        else
                        {
                            // Same dispatch as the HEIC raw branch above. Example: a .jpg working
                            // file saved as .jpeg compares ".jpeg" with ".jpg", fails the JPEG
                            // test and goes to SaveOtherImage.
                            if (string.Compare(saveExt, ".webp", true) == 0)
                            {
                                SaveWebpImage(isSaveClips, targetName, filePath, saveExt);
                            }
                            else if (string.Compare(targetExt, ".webp", true) == 0)
                            {
                                ProcessWebpImage(isSaveClips, targetName, filePath, ExtensionStr, clipName);
                            }
                            else if (EllemexWICProxy.WIC_IsRawFile(currentSelectedImage) || useWICForTIFF)
                                SaveRawImage(isSaveClips, targetName, filePath, saveExt);
                            else if (string.Compare(saveExt, ".tif", true) == 0)
                                SaveTIFFImage(isSaveClips, targetName, filePath, saveExt, clipName);
                            else if (string.Compare(saveExt, ExtensionStr, true) == 0 && string.Compare(saveExt, ".png", true) != 0)
                                SaveJPEGImage(isSaveClips, targetName, filePath, ExtensionStr, clipName);
                            else
                                SaveOtherImage(isSaveClips, targetName, filePath, ExtensionStr, clipName);
                        }

                        //Notification
                        this.txtStatus.Text = CalmeVan.Resources.Strings.IDS_SAVE_AS + @":" + filePath;

                        // After a save the edit state is reset through ImageEditHelper and
                        // hasChange is cleared, so the thumbnail handler does not reset the edits
                        // a second time.
                        ResetAfterSaveAs();

                        hasChange = false;
                    }
                }
                catch (Exception ex)
                {
                    // Writer exceptions are logged and reported as false. lastSaveFilePath keeps
                    // the folder set above.
                    _log.E(ex);
                    return false;
                }
            }
            else
            {
                // A cancelled dialog returns false, so callers keep the image marked as unsaved.
                return false;
            }
            
            return true;
        }
    
        private void ResetAfterSaveAs()
        {
            ImageEditHelper.Reset();
        }

        /// <summary>
        /// Converts a file to another format with the same dispatch as the dialog-free SavePicture,
        /// but always outside clip mode, so attachments are never drawn in. An existing target is
        /// not deleted first; the writers overwrite or create it.
        /// </summary>
        public bool ConvertImageFormat(string sourceImagePath, string targetImagePath)
        {
            if (string.IsNullOrEmpty(sourceImageName) || string.IsNullOrEmpty(targetImagePath))
                return false;

            string sourceExt = System.IO.Path.GetExtension(sourceImagePath);
            string targetExt = System.IO.Path.GetExtension(targetImagePath);

            // ExtensionStr comes from the source, so a target with the same canonical format,
            // other than PNG, takes the copy-based SaveJPEGImage path.
            string ExtensionStr = GetExtension(sourceExt);



            try
            {
                if (string.Compare(targetExt, ".HEIC", true) == 0 || string.Compare(sourceExt, ".HEIC", true) == 0)
                {
                    if (!EllemexWICProxy.WIC_IsRawFile(currentSelectedImage))
                    {
                        SaveHEICImage(false, sourceImagePath, targetImagePath, targetExt);
                    }
                    else
                    {
                        if (EllemexWICProxy.WIC_IsRawFile(currentSelectedImage) || useWICForTIFF)
                        {
                            SaveRawImage(false, sourceImagePath, targetImagePath, targetExt);
                        }
                        else
                        {
                            if (string.Compare(targetExt, ".tif", true) == 0)
                            {
                                SaveTIFFImage(false, sourceImagePath, targetImagePath, targetExt, string.Empty);
                            }
                            else if (string.Compare(targetExt, ExtensionStr, true) == 0 && string.Compare(targetExt, ".png", true) != 0)
                            {
                                SaveJPEGImage(false, sourceImagePath, targetImagePath, ExtensionStr, string.Empty);
                            }
                            else
                            {
                                SaveOtherImage(false, sourceImagePath, targetImagePath, ExtensionStr, string.Empty);
                            }
                        }
                    }
                }
                else
                {
                    // Raw images or useWICForTIFF go through the EllemexWICProxy PNG round trip in
                    // SaveRawImage. Otherwise .tif, same-format and other targets split as in
                    // SavePicture.
                    if (EllemexWICProxy.WIC_IsRawFile(currentSelectedImage) || useWICForTIFF)
                    {
                        SaveRawImage(false, sourceImagePath, targetImagePath, targetExt);
                    }
                    else
                    {
                        if (string.Compare(targetExt, ".tif", true) == 0)
                        {
                            SaveTIFFImage(false, sourceImagePath, targetImagePath, targetExt, string.Empty);
                        }
                        else if (string.Compare(targetExt, ExtensionStr, true) == 0 && string.Compare(targetExt, ".png", true) != 0)
                        {
                            SaveJPEGImage(false, sourceImagePath, targetImagePath, ExtensionStr, string.Empty);
                        }
                        else
                        {
                            SaveOtherImage(false, sourceImagePath, targetImagePath, ExtensionStr, string.Empty);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// These codes are the image type numbers passed to EllemexWICProxy. Any unrecognised
        /// extension falls back to 4, the same code as TIFF.
        /// </summary>
        private int GetImageFileType(string desExt)
        {
            int imageType = 4;
            if (string.Compare(desExt, ".heic", true) == 0)
                imageType = 6;

            if (string.Compare(desExt, ".gif", true) == 0)
                imageType = (int)Ellemex.UCE.EncodedVideo.EllemexWIC_Bitmap_Format.EllemexWICFileGIF;

            if (string.Compare(desExt, ".webp", true) == 0)
                imageType = 8;

            if (string.Compare(desExt, ".bmp", true) == 0)
                imageType = 5;

            if (string.Compare(desExt, ".png", true) == 0)
                imageType = 2;

            if (string.Compare(desExt, ".jpg", true) == 0 || string.Compare(desExt, ".jpeg", true) == 0)
                imageType = 1;

            if (string.Compare(desExt, ".tif", true) == 0 || string.Compare(desExt, ".tiff", true) == 0)
                imageType = 4;

            return imageType;
        }

        /// <summary>
        /// Converts targetName into fileName using the EllemexWICProxy type code for desExt.
        /// Failures are shown to the user here and also returned.
        /// </summary>
        private bool WICConvertFile(string targetName, string fileName, string desExt)
        {
            int imageType = 4; 
            imageType = GetImageFileType(desExt);

            bool ret = EllemexWICProxy.WIC_ConvertImage(targetName, imageType, fileName);
            if (!ret)
            {
                // A failed .heic write opens the HEIC extension dialog when EllemexWICProxy
                // reports no HEIC support. Any other failure shows the generic save error.
                if (string.Compare(desExt, ".heic", true) == 0)
                {
                    if (!EllemexWICProxy.WIC_IsSupportHEIC())
                    {
                        HEICExtensionDialog heicDialog = new HEICExtensionDialog(true);
                        heicDialog.Owner = this;
                        heicDialog.ShowDialog();
                    }
                    else
                    {
                    MessageBox.Show(CalmeVan.Resources.Strings.IDS_SAVE_FILE_ERROR, 1); 
                    }
                }
                else
                {
                MessageBox.Show(CalmeVan.Resources.Strings.IDS_SAVE_FILE_ERROR, 1); 
            }
            }
            return ret;
        }

        /// <summary>
        /// Writes the pixels of targetName to fileName in the format for desExt and takes metadata
        /// from sourceMetadata, which callers pass as the currently selected original. Failures get
        /// the same dialogs as WICConvertFile.
        /// </summary>
        private bool WICCopyMetadata(string sourceMetadata, string targetName, string fileName, string desExt)
        {
            int imageType = GetImageFileType(desExt);

            bool ret = EllemexWICProxy.WIC_CopyMetadata(sourceMetadata, targetName, imageType, fileName);
            if (!ret)
            {
                if (string.Compare(desExt, ".heic", true) == 0)
                {
                    if (!EllemexWICProxy.WIC_IsSupportHEIC())
                    {
                        HEICExtensionDialog heicDialog = new HEICExtensionDialog(true);
                        heicDialog.Owner = this;
                        heicDialog.ShowDialog();
                    }
                    else
                    {
                    MessageBox.Show(CalmeVan.Resources.Strings.IDS_SAVE_FILE_ERROR, 1); 
                    }
                }
                else
                {
                MessageBox.Show(CalmeVan.Resources.Strings.IDS_SAVE_FILE_ERROR, 1); 
            }
            }
            return ret;
        }

        /// <summary>
        /// Writer for the HEIC cases: targetName is the working file, fileName the destination and
        /// desExt the destination extension. The clipName chosen by the caller is not used; clip
        /// mode makes its own .jpg composite.
        /// </summary>
        private void SaveHEICImage(bool isSaveClips, string targetName, string fileName, string desExt)
        {
            string sourceExt = System.IO.Path.GetExtension(targetName);
            {
                if (!isSaveClips)
                {
                    // With no attachments and an unchanged format, a byte copy is enough, and no
                    // metadata is touched.
                    if (string.Compare(sourceExt, desExt, true) == 0)
                    {
                        File.Copy(targetName, fileName, true);
                        return;
                    }

                    // TIFF, HEIC and WebP destinations are written by EllemexWICProxy, which also
                    // carries the original's metadata over.
                    if (string.Compare(desExt, ".tif", true) == 0 ||
                        string.Compare(desExt, ".heic", true) == 0 ||
                        string.Compare(desExt, ".webp", true) == 0)
                    {
                        WICCopyMetadata(currentSelectedImage, targetName, fileName, desExt);
                        return;
                    }

                    // Any other destination is exported by ImageManager in the format
                    // GetSaveImageFormat derives from fileName, with the application title passed
                    // as the third argument.
                    ImageManager imageManager = new ImageManager(targetName);
                    ImageProcess_ImageFormat format = GetSaveImageFormat(fileName);
                    using (Stream stream = FileOperations.Open(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Delete))
                    {
                        imageManager.ExportTo(stream, format, CalmeVan.Resources.Strings.IDS_APPLICATION_TITLE);
                    }
                }
                else
                {
                    // With attachments and an unchanged format, the composite is written straight
                    // to the destination.
                    if (string.Compare(sourceExt, desExt, true) == 0)
                    {
                        SaveClipArt(targetName, fileName);
                        return;
                    }

                    // Otherwise the attachments are composed into a temporary JPEG first, which
                    // the EllemexWICProxy branch or CopyExif then turns into the destination.
                    string clipName = GetRandomImgName("clip", ".jpg");
                    SaveClipArt(targetName, clipName);

                    if (string.Compare(desExt, ".tif", true) == 0 ||
                        string.Compare(desExt, ".heic", true) == 0 ||
                        string.Compare(desExt, ".webp", true) == 0)
                    {
                        WICCopyMetadata(currentSelectedImage, clipName, fileName, desExt);
                        return;
                    }

                    // For other formats the unclipped working file is exported to a temporary file
                    // in the destination format. CopyExif then copies that file's tags onto the
                    // composite and writes the result to fileName.
                    string imagemanagerTempName = GetRandomImgName("exif", desExt);
                    {
                        ImageManager imageManager = new ImageManager(targetName);

                        ImageProcess_ImageFormat format = GetSaveImageFormat(fileName);

                        using (Stream stream = FileOperations.Open(imagemanagerTempName, FileMode.Create, FileAccess.ReadWrite, FileShare.Delete))
                        {
                            imageManager.ExportTo(stream, format, CalmeVan.Resources.Strings.IDS_APPLICATION_TITLE);
                        }
                    }

                    CopyExif(imagemanagerTempName, clipName, fileName);

                }
            }
        }

        /// <summary>
        /// Picks the ImageManager format from fileName's extension, ignoring case. Unmatched
        /// extensions, .webp included, keep the JPEG default, so "a.WEBP" exports as JPEG.
        /// </summary>
        private ImageProcess_ImageFormat GetSaveImageFormat(string fileName)
        {
            ImageProcess_ImageFormat format = ImageProcess_ImageFormat.IMG_FORMAT_JPEG;
            string ext = System.IO.Path.GetExtension(fileName);
            if (string.Compare(ext, ".jpg", true) == 0 || string.Compare(ext, ".jpeg", true) == 0)
                format = ImageProcess_ImageFormat.IMG_FORMAT_JPEG;
            if (string.Compare(ext, ".tif", true) == 0 || string.Compare(ext, ".tiff", true) == 0)
                format = ImageProcess_ImageFormat.IMG_FORMAT_TIFF;
            if (string.Compare(ext, ".bmp", true) == 0)
                format = ImageProcess_ImageFormat.IMG_FORMAT_BMP;
            if (string.Compare(ext, ".gif", true) == 0)
                format = ImageProcess_ImageFormat.IMG_FORMAT_GIF;
            if (string.Compare(ext, ".png", true) == 0)
                format = ImageProcess_ImageFormat.IMG_FORMAT_PNG;
            if (string.Compare(ext, ".heic", true) == 0)
                format = ImageProcess_ImageFormat.IMG_FORMAT_HEIC;
            return format;
        }

        /// <summary>
        /// Writer for format changes outside the JPEG, TIFF and raw paths. Without attachments it
        /// hands the working file to CalmeVanHelper.ConvertFile with the useWICForTIFF flag.
        /// </summary>
        private void SaveOtherImage(bool isSaveClips, string targetName, string fileName, string ext, string clipName)
        {
            if (!isSaveClips)
            {                  
                    CalmeVanHelper.ConvertFile(targetName, fileName, useWICForTIFF);            
            }
            else
            {
                // With attachments, the composite in clipName gets the original's tags from
                // CopyExif. It is saved to a temporary file with the destination's extension and
                // then copied over the destination.
                SaveClipArt(targetName, clipName);

                string exifName = GetRandomImgName("exif", Path.GetExtension(fileName));

                CopyExif(currentSelectedImage, clipName, exifName);                       
                File.Copy(exifName, fileName, true);
            }
        }

        /// <summary>
        /// Writer used when the user picks .webp. Without attachments, EllemexWICProxy writes the
        /// WebP with the original's metadata.
        /// </summary>
        private void SaveWebpImage(bool isSaveClips, string targetName, string fileName, string desExt)
        {   
            string sourceExt = System.IO.Path.GetExtension(targetName);
            {
                if (!isSaveClips)
                {
                    if (string.Compare(desExt, ".webp", true) == 0)
                    {
                        WICCopyMetadata(currentSelectedImage, targetName, fileName, desExt);
                        return;
                    }

                    ImageManager imageManager = new ImageManager(targetName);
                    ImageProcess_ImageFormat format = GetSaveImageFormat(fileName);
                    using (Stream stream = FileOperations.Open(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Delete))
                    {
                        imageManager.ExportTo(stream, format, CalmeVan.Resources.Strings.IDS_APPLICATION_TITLE);
                    }
                }
                else
                {
                    // With attachments, a .webp working file receives the composite directly.
                    // Otherwise a temporary JPEG composite is turned into WebP by EllemexWICProxy.
                    if (string.Compare(sourceExt, desExt, true) == 0)
                    {
                        SaveClipArt(targetName, fileName);
                        return;
                    }

                    string clipName = GetRandomImgName("clip", ".jpg");
                    SaveClipArt(targetName, clipName);

                    if (string.Compare(desExt, ".webp", true) == 0)
                    {
                        WICCopyMetadata(currentSelectedImage, clipName, fileName, desExt);
                        return;
                    }

                    string imagemanagerTempName = GetRandomImgName("exif", desExt);
                    {
                        ImageManager imageManager = new ImageManager(targetName);                       
                        ImageProcess_ImageFormat format = GetSaveImageFormat(fileName);

                        using (Stream stream = FileOperations.Open(imagemanagerTempName, FileMode.Create, FileAccess.ReadWrite, FileShare.Delete))
                        {
                            imageManager.ExportTo(stream, format, CalmeVan.Resources.Strings.IDS_APPLICATION_TITLE);
                        }
                    }

                    CopyExif(imagemanagerTempName, clipName, fileName);

                }
            }
        }

        /// <summary>
        /// Writer for a WebP working file saved to another format. Without attachments it is a
        /// plain CalmeVanHelper.ConvertFile call.
        /// </summary>
        private void ProcessWebpImage(bool isSaveClips, string targetName, string fileName, string ext, string clipName)
        {
            if (!isSaveClips)
            {
                CalmeVanHelper.ConvertFile(targetName, fileName, useWICForTIFF);
            }
            else
            {
                // With attachments, the working file is first converted to a temporary file with
                // extension ext so the watermark step gets a readable input. It is then composed
                // into clipName, tagged from the original and copied to the destination.
                string webpName = GetRandomImgName("webp", ext);
                CalmeVanHelper.ConvertFile(targetName, webpName, useWICForTIFF);
                
                SaveClipArt(webpName, clipName);

                string exifName = GetRandomImgName("exif", ext);

                CopyExif(currentSelectedImage, clipName, exifName);
                File.Copy(exifName, fileName, true);
            }
        }

        /// <summary>
        /// TIFF output always goes through EllemexWICProxy with the original's metadata. Clip mode
        /// writes the composite first, as .jpg because a .tif target never takes the .png clip
        /// name.
        /// </summary>
        private void SaveTIFFImage(bool isSaveClips, string targetName, string fileName, string ext, string clipName)
        {
            if (!isSaveClips)
            {

                WICCopyMetadata(currentSelectedImage, targetName, fileName, ext);

            }
            else
            {
                SaveClipArt(targetName, clipName);
                WICCopyMetadata(currentSelectedImage, clipName, fileName, ext);
            }
        }

        /// <summary>
        /// Writer for same-format saves. The working file is re-tagged from the original unless it
        /// is known to be a plain copy of the source.
        /// </summary>
        private void SaveJPEGImage(bool isSaveClips, string targetName, string fileName, string ext, string clipName)
        {
            if (!isSaveClips)
            {
                // When there is no TargetImageName and no LUT result, the working file is the
                // unedited copy made by btnSaveAs, so a byte copy already keeps every tag.
                if (string.IsNullOrEmpty(TargetImageName))
                {
                    if (!string.IsNullOrEmpty(lutImageName))
                    {
                        string exifName = GetRandomImgName("exif", ext);
                        CopyExif(currentSelectedImage, targetName, exifName);
                        File.Copy(exifName, fileName, true);
                    }
                    else
                    {
                        File.Copy(targetName, fileName, true);
                    }
                }
                else
                {
                    // Edited output gets the original's EXIF through CopyExif into a temporary
                    // file, which then overwrites the destination. The working file cannot be the
                    // output, because CopyExif holds it open while saving.
                    string exifName = GetRandomImgName("exif", ext);
                    CopyExif(currentSelectedImage, targetName, exifName);
                    File.Copy(exifName, fileName, true);
                }
            }
            else
            {
                // Attachments are composed into clipName, and the composite takes the tags of the
                // original before it is copied to the destination.
                SaveClipArt(targetName, clipName);
                string exifName = GetRandomImgName("exif", ext);
                CopyExif(currentSelectedImage, clipName, exifName);
                File.Copy(exifName, fileName, true);
            }
        }

        /// <summary>
        /// Writer for raw images and the useWICForTIFF mode. It always goes through a temporary
        /// PNG, type code 2 in GetImageFileType, and then writes the destination from it with the
        /// original's metadata.
        /// </summary>
        private void SaveRawImage(bool isSaveClips, string targetName,  string fileName, string desExt)
        {
            // The PNG comes from SaveClipArt when there are attachments, or from EllemexWICProxy
            // conversion otherwise.
            string pngName = GetRandomImgName("save", ".png");

            if (isSaveClips)
            {
                SaveClipArt(targetName, pngName);
            }
            else
            {
                WICConvertFile(targetName, pngName, ".png");
            }

            WICCopyMetadata(currentSelectedImage, pngName, fileName, desExt);
        }

        /// <summary>
        /// Renders every attachment as a positioned bitmap and has
        /// ImageProcessProxy.Image_AddWatermark draw them all onto sourceFile, writing targetFile.
        /// With no attachments, or when every item fails, targetFile is not written.
        /// </summary>
        private void SaveClipArt(string sourceFile, string targetFile)
        {
            ObservableCollection<AttachmentPreviewItem> list = attachmentViewModel.AttachmentPreviewItems;
            if (list.Count > 0)
            {
                System.Collections.Generic.List<Action> unlockActions = new System.Collections.Generic.List<Action>();
                foreach (AttachmentPreviewItem apItem in list)
                {
                    try
                    {
                        // Items that are not SVG clip art use their ImageSource as is.
                        ImageSource imgSource = apItem.ImageSource;

                        if (apItem is ClipArtPreviewItem)
                        {
                            ClipArtPreviewItem clipItem = apItem as ClipArtPreviewItem;
                            if(clipItem.IsSVG)
                            {
                               
                                    AlmeLin.PHOTOINFO photoInfo = new AlmeLin.PHOTOINFO();
                                    // SVG clip art is rasterised at its final pixel size: the
                                    // item's width and height ratios times the pixel size of
                                    // ImageLater. For example, 0.25 × 4000 gives 1000 pixels.
                                    IntPtr svgHandle = EllemexWICProxy.WIC_ResizeSVG(WICHandle, clipItem.Path, (int)(apItem.WidthRatio * ImageLater.PixWidth), (int)(apItem.HeightRatio * ImageLater.PixHeight));
                                    EllemexWICProxy.WIC_GetPhotoInfo(WICHandle, svgHandle, ref photoInfo);
                                    // The raster is wrapped as Bgra32 with a stride of cols ×
                                    // channel bytes and a buffer of stride × rows bytes. Example:
                                    // 1000 columns × 4 channels gives a stride of 4000.
                                    imgSource = BitmapSource.Create(photoInfo.cols, photoInfo.rows, 0.0, 0.0, PixelFormats.Bgra32, null, photoInfo.data, photoInfo.cols * photoInfo.channel * photoInfo.rows, photoInfo.cols * photoInfo.channel);

                                    // The SVG handle is closed once BitmapSource.Create has built
                                    // the bitmap, which is done before the handle is released.
                                    EllemexWICProxy.WIC_CloseFile(WICHandle, svgHandle);
                                
                            }
                        }

                        // size is the attachment's unrotated pixel size and vector half of it.
                        // size2 is the bounding box after rotation, and point is the centre of
                        // that box.
                        RotateTransform rotate = new RotateTransform(apItem.RotationValue);

                        System.Windows.Size size = new System.Windows.Size((int)(apItem.WidthRatio * ImageLater.PixWidth), (int)(apItem.HeightRatio * ImageLater.PixHeight));
                        Vector vector = new Vector(size.Width / 2, size.Height / 2);

                        // Example: a 100×50 item at 90° gives size2 50×100 and point (25,50).
                        // Drawing the 100×50 image at (-25,25) and rotating it about point lands
                        // it exactly in 0..50 × 0..100.
                        System.Windows.Size size2 = rotate.TransformBounds(new Rect(size)).Size;
                        System.Windows.Point point = new System.Windows.Point(size2.Width / 2, size2.Height / 2);

                        rotate.CenterX = point.X;
                        rotate.CenterY = point.Y;

                        DrawingVisual drawingVisual = new DrawingVisual();

                        using (DrawingContext drawingContext = drawingVisual.RenderOpen())
                        {
                            drawingContext.PushTransform(rotate);
                            drawingContext.DrawImage(imgSource, new Rect(point - vector, size));
                        }

                        // The render target is the rotated bounding box at 96 DPI, with sizes
                        // truncated to whole pixels.
                        RenderTargetBitmap target = new RenderTargetBitmap((int)size2.Width, (int)size2.Height, 96, 96, System.Windows.Media.PixelFormats.Default);
                        target.Render(drawingVisual);

                        using (MemoryStream stream = new MemoryStream())
                        {
                            // The render is encoded as PNG and read back as a
                            // System.Drawing.Bitmap, so its pixels can be locked for the native
                            // call.
                            BitmapEncoder encoder = new PngBitmapEncoder();
                            encoder.Frames.Add(BitmapFrame.Create(target));
                            encoder.Save(stream);
                            Bitmap bmp = new Bitmap(stream);

                            // The bitmap is kept in the bitmaps list and stays locked until after
                            // Image_AddWatermark, because Scan0 in imageDatas points into its
                            // pixels.
                            bitmaps.Add(bmp);

                            int nBitmapLeft = 0, nBitmapTop = 0;
                            int displayleft = 0, displaytop = 0;
                            // The item's offset in display units is scaled to image pixels and
                            // moved by the margin rotation adds. Example: offset 10, display width
                            // 50 and size.Width 100 give 20; at 90° point.X − vector.X is −25, so
                            // the result is 45.
                            int nOffsetLeft = (int)(apItem.LeftImageOffset * size.Width / apItem.DisplayWidth - (point.X - vector.X));
                            int nOffsetTop = (int)(apItem.TopImageOffset * size.Height / apItem.DisplayHeight - (point.Y - vector.Y));

                            // A negative offset means the bitmap starts off the image. Its leading
                            // pixels are skipped by locking from nBitmapLeft, and it is placed at
                            // 0. For example, −30 locks from column 30.
                            if (nOffsetLeft < 0)
                            {
                                nBitmapLeft = -nOffsetLeft;
                                displayleft = 0;
                            }
                            else
                            {
                                displayleft = nOffsetLeft;
                            }
                            if (nOffsetTop < 0)
                            {
                                nBitmapTop = -nOffsetTop;
                                displaytop = 0;
                            }
                            else
                            {
                                displaytop = nOffsetTop;
                            }
                            //store bitmapdata for native method
                            BitmapData bmpData = bmp.LockBits(new Rectangle(nBitmapLeft, nBitmapTop, bmp.Width - nBitmapLeft, bmp.Height - nBitmapTop), ImageLockMode.ReadOnly, bmp.PixelFormat);
                            unlockActions.Add(() => bmp.UnlockBits(bmpData));

                            ImageData imgData = new ImageData();
                            imgData.data = bmpData.Scan0;
                            imgData.width = bmpData.Width;
                            imgData.height = bmpData.Height;
                            imgData.stride = bmpData.Stride;

                            imgData.left = displayleft;
                            imgData.top = displaytop;

                            imageDatas.Add(imgData);
                            
                        }
                    }
                    catch(Exception ex)
                    {
                        MHStackTrace.Instance.TraceMessage(ex.Message);
                    }                    
                }

                // All items are blended in one native call. Items that threw were skipped, so only
                // those that reached imageDatas appear.
                if (imageDatas.Count > 0)
                {
                    ImageProcessProxy.Image_AddWatermark(imageHandle, sourceFile, imageDatas.ToArray(), imageDatas.Count, targetFile);
                }

                // The bitmaps are unlocked only after the native call, because each ImageData
                // points into locked pixel memory.
                foreach (Action unlock in unlockActions)
                {
                    unlock();
                }

                // imageDatas and bitmaps are fields, so they are emptied here, leaving them empty
                // for the next save.
                imageDatas.Clear();
                bitmaps.Clear();
            }
        }

        /// <summary>
        /// Copies the file when both extensions match, ignoring case. Any other pair is re-encoded
        /// as JPEG by System.Drawing, whatever desImage's extension. Exceptions propagate, and the
        /// result is always true.
        /// </summary>
        private bool ConvertFile(string sourceImage, string desImage)
        {
            string ext1 = System.IO.Path.GetExtension(sourceImage);
            string ext2 = System.IO.Path.GetExtension(desImage);

            if (string.Compare(ext1, ext2, true) == 0)
            {
                File.Copy(sourceImage, desImage, true);
            }
            else
            {
                System.Drawing.Image objImg = System.Drawing.Image.FromFile(sourceImage);
                objImg.Save(desImage, System.Drawing.Imaging.ImageFormat.Jpeg);
            }
            return true;
        }

        /// <summary>
        /// Writes desImage's pixels to exifImage, carrying over sourceImage's EXIF tags. A true
        /// result means the outer block finished; it does not guarantee exifImage was written,
        /// since load failures are swallowed.
        /// </summary>
        private bool CopyExif(string sourceImage, string desImage, string exifImage)
        {
            if (string.IsNullOrEmpty(sourceImage))
                return false;
            if (string.IsNullOrEmpty(desImage))
                return false;

            try
            {
                System.Drawing.Image objImg1 = null;
                System.Drawing.Image objImg2 = null;
                try
                {
                    // The image to be tagged is loaded first. If it fails, both stay or become
                    // null and nothing is saved.
                    objImg2 = System.Drawing.Image.FromFile(desImage);
                    objImg1 = System.Drawing.Image.FromFile(sourceImage);
                    PropertyItem[] propertys = objImg1.PropertyItems;

                    foreach (PropertyItem property in propertys)
                    {

                        // The EXIF pixel dimension tags 0xa002 and 0xa003 are rewritten to the new
                        // image's width and height as 4-byte integers, so a cropped or resized
                        // result stays consistent.
                        if (property.Id == 0xa002)
                        {
                            property.Value = BitConverter.GetBytes(objImg2.Width);
                        }
                        if (property.Id == 0xa003)
                        {
                            property.Value = BitConverter.GetBytes(objImg2.Height);
                        }
                        // Every tag is copied except orientation (0x112), ICC profile (0x8773) and
                        // 0x5013. Orientation is left out so viewers do not rotate pixels that are
                        // already upright.
                        if (property.Id != 0x112 && property.Id != 0x5013 && property.Id != 0x8773)
                        {
                            objImg2.SetPropertyItem(property);
                        }
                    }
                    try
                    {
                        string value = CalmeVan.Resources.Strings.IDS_APPLICATION_TITLE + "\0";
                        byte[] bytes = Encoding.UTF8.GetBytes(value);
                        // The first source tag object is reused to add the Software tag (0x131,
                        // type 2, ASCII) with the null-terminated application title. If the source
                        // has no tags it is null, the inner catch skips the step, and no Software
                        // tag is added.
                        PropertyItem propertyItem = propertys.FirstOrDefault();
                        propertyItem.Id = 0x131;
                        propertyItem.Type = 2;
                        propertyItem.Len = bytes.Length;
                        propertyItem.Value = bytes;
                        objImg2.SetPropertyItem(propertyItem);
                    }
                    catch (Exception)
                    {

                    }
                }
                catch (Exception)
                {
                }
                // The result is saved to a separate exifImage before disposal. Image.FromFile
                // keeps the loaded files open until disposed, which is why callers never overwrite
                // desImage itself.
                if (objImg2 != null)
                {
                    CalmeVanHelper.AutoSaveFile(objImg2, exifImage);                   
                }
                if (objImg1 != null)
                {
                    objImg1.Dispose();
                }
                if (objImg2 != null)
                {
                    objImg2.Dispose();
                }
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Resets the view before an import: clears the processing type, empties the before, after
        /// and after-source image views, and sets the zoom box back to its first entry, all inside
        /// Invoke.
        /// </summary>
        private void ImprotFileUIPrepare()
        {
            Invoke(() =>
            {   
                imageProcessType = ImageProcessType.NONE;
                ImageBefore.Clear();
                ImageLater.Clear();
                ImageLaterSource.Clear();
                cboZoom.SelectedIndex = 0;
            });
        }

        /// <summary>
        /// When the user picks another thumbnail, offers to save unsaved edits, resets them unless
        /// a save completed, and starts Import for the new path on a background task. The lock
        /// keeps overlapping selection events from running this section at once.
        /// </summary>
        private void ListThumbnail_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            bool doSaveAs = false;

            lock(selectedItemLock)
            {
                // Nothing happens when the selection is cleared or the same image is picked again.
                if (ListThumbnail.SelectedValue == null || ListThumbnail.SelectedValue.ToString() == currentSelectedImage)
                {
                    return;
                }

                // Edits are pending when undo is possible, the adjust command can run or the
                // attachments changed. The prompt appears only if the image is not already marked
                // as saved.
                if (CanUndo || ImageModification.ApplyAdjustCommand.CanExecute(null) || attachmentViewModel.IsEdited)
                {
                    if (!IsSaved)
                    {
                        SaveConfirmDialog dlg = new SaveConfirmDialog(MessageBoxButtons.YesNo);
                        dlg.Owner = this;
                        dlg.ShowDialog();
                        if (dlg.MessageBoxResult == MessageBoxResult.Yes)
                        {
                            ImageModification.ApplyStraighten();

                            ImageModification.ApplyPreview();

                            ApplyFilter();
                            FilterListBox.UnselectAll();

                            string targetName = "";
                            // The LUT result is used first, as with the save button. Unlike the
                            // save button, this path always uses GetTargetFileName with true.
                            if (!string.IsNullOrEmpty(lutImageName))
                            {
                                targetName = lutImageName;
                            }
                            else if (string.IsNullOrEmpty(TargetImageName))
                            {
                                targetName = GetTargetFileName(sourceImageName, "save", true);
                                File.Copy(sourceImageName, targetName, true);
                            }
                            else
                            {
                                targetName = TargetImageName;
                            }
                            // doSaveAs is true only if the dialog save completed. A cancelled
                            // dialog or an error falls through to the reset below, so the edits
                            // are lost.
                            doSaveAs = SavePicture(targetName);
                        }
                    }
                }

                // When the user declined, the save did not complete, or nothing needed saving, the
                // edits are discarded before the new image loads. After a save, the reset is left
                // to ResetAfterSaveAs.
                if(!doSaveAs)
                {
                    ImageModification.ResetStraighten(true);
                    ImageModification.ResetAdjustments();
                    FilterListBox.UnselectAll();
                    CancelFilter();
                }

                // The path is read once inside the lock and captured, so Import gets this
                // selection even if the selection changes while the task runs.
                string path = ListThumbnail.SelectedValue.ToString();

                // Import runs off the UI thread and is not awaited; the layout and LUT resets
                // below go ahead while it loads.
                Task.Factory.StartNew(() =>
                {
                    Import(path);
                });



                ImageModification.CloseAllEnhanceControls(true);

                // In single view with the after pane showing, the view switches back to the
                // full-width before pane for the new image.
                if (imageViewMode == ImageViewMode.OneImage && ImageGridLeft.ActualWidth < ImageGridRight.ActualWidth)
                {
                    ImageBefore.ToogleMode = true;
                    ImageLater.ToogleMode = true;
                    ImageLaterSource.ToogleMode = true;
                    ImageGridLeft.Width = new GridLength(100, GridUnitType.Star);
                    ImageGridRight.Width = new GridLength(0, GridUnitType.Star);
                }

                // The LUT selection and its file names are cleared last, after any save above has
                // used lutImageName.
                LUTFilesView.MoveCurrentToFirst();
                lutImageName = "";
                selectedCubeFile = "";
            }
        }

        /// <summary>
        /// A manual choice of single view turns off automatic view switching before applying the
        /// view, and is tracked in analytics.
        /// </summary>
        private void btnOneImage_Click(object sender, RoutedEventArgs e)
        {
            this.IsAutoSwithView = false;
            SwitchToSingleView();
            GAnalyticsHelper.TrackLevelTwoEvent("Main screen", "General", "Switch to single view");
        }

        /// <summary>
        /// Puts the window in single-image mode: hides the before and after labels, sets toggle
        /// mode on all three image views, and gives the whole width to one pane.
        /// </summary>
        public void SwitchToSingleView()
        {
            txtBlockBefore.Visibility = Visibility.Hidden;
            txtBlockAfter.Visibility = Visibility.Hidden;
            imageViewMode = ImageViewMode.OneImage;

            ImageBefore.ToogleMode = true;
            ImageLater.ToogleMode = true;
            ImageLaterSource.ToogleMode = true;

            // The button is checked only when it is not already, so a call from code matches the
            // toolbar state.
            if (!btnOneImage.IsChecked.Value)
            {
                btnOneImage.IsChecked = true;
            }

            // Star widths 0 and 100 give one pane all the width. The after pane is shown when the
            // after image has a source, and the before pane otherwise.
            if (ImageLater.img.Source != null)
            {
                ImageGridLeft.Width = new GridLength(0, GridUnitType.Star);
                ImageGridRight.Width = new GridLength(100, GridUnitType.Star);
            }
            else
            { ImageGridLeft.Width = new GridLength(100, GridUnitType.Star);
                ImageGridRight.Width = new GridLength(0, GridUnitType.Star);
            }
        }
    }
}
