/*
 * Applies .cube LUT files to the working image, imports photos as working copies, shows their
 * metadata, exports the edited picture to another desktop program, saves and restores window
 * placement, and builds the thumbnail strip. Imported files are copied into AppDataPath under GUID
 * names. A committed edit, such as a LUT, becomes an EditOperation whose output file becomes
 * TargetImageName, so later edits start from it. Choosing a LUT stores the cube path and a preview
 * file in OperationCache, and OnApplyLUT later either commits that preview or recomputes it. A
 * thumbnail click calls Import, which rebuilds the working copies and reads metadata on a
 * background thread.
 */
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using CalroRix;
using ZenroRen;
using CalmeVan.Config;
using CalmeVan.Extensions;
using CalmeVan.Factory;
using CalmeVan.Generation;
using CalmeVan.helper;
using CalmeVan.ImageCropping.Controls;
using CalmeVan.ImageHandle;
using CalmeVan.Models;
using CalmeVan.Properties;
using CalmeVan.Resources;
using CalmeVan.ToolControl;
using CalmeVan.UIControl;
using CalmeVan.ViewModel;
using CalmeVan.MKL;
using AlmeLin;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Application = System.Windows.Application;
using Color = System.Windows.Media.Color;
using Colors = System.Windows.Media.Colors;
using ContextMenu = System.Windows.Controls.ContextMenu;
using Cursors = System.Windows.Input.Cursors;
using DataFormats = System.Windows.DataFormats;
using DataObject = System.Windows.DataObject;
using DragDropEffects = System.Windows.DragDropEffects;
using DragEventArgs = System.Windows.DragEventArgs;
using ListView = System.Windows.Controls.ListView;
using MenuItem = System.Windows.Controls.MenuItem;
using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using MessageBoxResult = System.Windows.MessageBoxResult;
using Window = System.Windows.Window;

namespace CalmeVan
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Apply LUT to the picture
        /// </summary>
        private void ApplyLUT(string strCubeFile, bool addToOperationSerier)
        {
            // Applies the LUT through the native image proxy. It registers the cube file, opens
            // the current state (the edited target if there is one, else the source), applies the
            // table, saves the result under a new LUT_ temp name and reloads both viewers from it.
            // With addToOperationSerier true the output becomes the target and is recorded as an
            // edit; otherwise it is only kept as the preview path. Nothing happens when no image
            // is imported or no cube path is given.
            if (string.IsNullOrEmpty(sourceImageName))
            {
                return;
            }

            if (string.IsNullOrEmpty(strCubeFile))
            {
                return;
            }

            // A zero handle means there is no native processor, so nothing is touched, including
            // selectedCubeFile.
            if (imageHandle != IntPtr.Zero)
            {
                var extension = Path.GetExtension(strCubeFile);
                // The extension is compared case-insensitively, so .CUBE also matches. Any other
                // path takes the else branch, which only reloads the current image into the
                // viewers and so shows the state without a LUT.
                if (string.Compare(extension, ".cube", true) == 0)
                {
                    // The table is set on the processor before the picture is opened, so the
                    // Image_ApplyLUT call below uses it.
                    ImageProcessProxy.Image_SetLUTFile(imageHandle, strCubeFile);

                    // Starting from the target lets a LUT stack on earlier edits. For example,
                    // after a crop the crop result is filtered, not the imported copy.
                    string sourcePath = targetImageName;
                    if (string.IsNullOrEmpty(sourcePath))
                    {
                        sourcePath = sourceImageName;
                    }

                    // lfNewhandle is the opened picture and is closed further down whether or not
                    // applying succeeded.
                    var lfNewhandle = ImageProcessProxy.Image_OpenFile( imageHandle, sourcePath);
              
                    // applyHandle is a separate result image. It is saved and closed straight away
                    // inside the success branch.
                    var applyHandle = ImageProcessProxy.Image_ApplyLUT(imageHandle,lfNewhandle);                   



                    if (applyHandle != IntPtr.Zero)
                    {
                        // The output keeps the source extension, except that RAW sources are
                        // written as .png. For example, photo.cr2 gives LUT_<guid>.png.
                        var ext = Path.GetExtension(sourceImageName);
                        if (EllemexWICProxy.WIC_IsRawFile(sourceImageName))
                        {
                            ext = ".png";
                        }
                        var outImgName =  GetRandomImgName("LUT", ext);
                        ImageProcessProxy.Image_SaveFile(imageHandle, applyHandle, outImgName);
                        ImageProcessProxy.Image_CloseFile(imageHandle, applyHandle);

                        // In compare mode, when the left pane is the wider one, the split becomes
                        // 0 : 100 stars so the right pane takes all the width and the new result
                        // is visible.
                        if (imageViewMode == ImageViewMode.Compare &&
                            ImageGridLeft.ActualWidth > ImageGridRight.ActualWidth)
                        {
                            ImageGridLeft.Width = new GridLength(0, GridUnitType.Star);
                            ImageGridRight.Width = new GridLength(100, GridUnitType.Star);
                        }

                        // Both viewers are reloaded from the same file so they stay in step.
                        // Refresh with ImageEditType.None redraws without starting an edit.
                        ImageLater.LoadImage(outImgName, useWICForTIFF);
                        ImageLater.Refresh(ImageEditType.None);
                        ImageLaterSource.LoadImage(outImgName, useWICForTIFF);
                        ImageLaterSource.Refresh(ImageEditType.None);

                        // Committing replaces TargetImageName, so the next edit or LUT builds on
                        // this result. The action name comes from the cube's file name, e.g.
                        // Warm.cube gives LUT_Warm.
                        if (addToOperationSerier)
                        {
                            TargetImageName = outImgName;
                            var operation = new EditOperation
                            {
                                ActionName = "LUT_" + Path.GetFileNameWithoutExtension(strCubeFile),
                                filePath = TargetImageName,
                                sourcePath = sourceImageName
                                ,
                                editType = ImageEditType.None
                            };
                            ImageEditHelper.AddEditOperation(operation);
                        }
                        else
                        {
                            // A preview leaves TargetImageName alone. The saved file is cached so
                            // OnApplyLUT can commit it later without running the LUT again.
                            OperationCache.LUTPreviewFilePath = outImgName;
                        }
                    }

                    if (lfNewhandle != IntPtr.Zero)
                    {
                        ImageProcessProxy.Image_CloseFile(imageHandle, lfNewhandle);
                    }

                    // Set after every .cube attempt, even when applying produced no result.
                    selectedCubeFile = strCubeFile;
                }
                else
                {
                    // For a non-cube selection, the viewers are restored from the committed target
                    // when one exists.
                    var inputFile = targetImageName;
                    if (!string.IsNullOrEmpty(targetImageName))
                    {
                        ImageLater.LoadImage(inputFile, useWICForTIFF);
                        ImageLater.Refresh(ImageEditType.None);
                        ImageLaterSource.LoadImage(inputFile, useWICForTIFF);
                        ImageLaterSource.Refresh(ImageEditType.None);
                    }
                    else if (!string.IsNullOrEmpty(lutImageName))
                    {
                        // With no target but lutImageName set, this falls back to the untouched
                        // source and frees the right pane as above. When neither name is set,
                        // nothing is reloaded.
                        if (imageViewMode == ImageViewMode.Compare && ImageGridLeft.ActualWidth > ImageGridRight.ActualWidth)
                        {
                            ImageGridLeft.Width = new GridLength(0, GridUnitType.Star);
                            ImageGridRight.Width = new GridLength(100, GridUnitType.Star);
                        }

                        ImageLater.LoadImage(sourceImageName, useWICForTIFF);
                        ImageLater.Refresh(ImageEditType.None);
                        ImageLaterSource.LoadImage(sourceImageName, useWICForTIFF);
                        ImageLaterSource.Refresh(ImageEditType.None);
                    }
                }
            }
        }

        /// <summary>
        /// Select LUT
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LUTomboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The event can arrive with no added item, e.g. when the selection is cleared, and
            // there is nothing to handle then.
            if (e.AddedItems.Count <= 0)
            {
                return;
            }

            var combobox = sender as ComboBox;
            var selectedItem = e.AddedItems[0] as string;

            // The import entry is recognised by its localized text, not by its position. The
            // checks below treat index 0 and the last index as non-LUT entries.
            if (string.Compare(selectedItem,
                                 string.Format(Strings.IDS_OPEN_LUT_FILE, "LUT"),
                                 StringComparison.OrdinalIgnoreCase) == 0)//NOTE use this tag to user click 'import LUT file' 
            {
                try
                {
                    var dlg = new OpenFileDialog();

                    // The dialog opens in the last LUT folder, or in the last save folder before
                    // any LUT has been picked.
                    if (string.IsNullOrEmpty(lastLUTFilePath))
                    {
                        dlg.InitialDirectory = lastSaveFilePath;
                    }
                    else
                    {
                        dlg.InitialDirectory = lastLUTFilePath;
                    }
                    
                    dlg.Filter = string.Format(Strings.IDS_LUT_FILE, "LUT") + "(*.cube)|*.cube";

                    //Support multicheck
                    dlg.Multiselect = true;

                    // 获取或设置一个值，指示对话框恢复时是否还原对话框最初选择的目录。
                    dlg.RestoreDirectory = true;
                    // On OK, each chosen path not already in LUTFiles is inserted just before the
                    // last entry, which keeps the import entry at the end. For example, [first,
                    // a.cube, import] plus b.cube gives [first, a.cube, b.cube, import].
                    if (dlg.ShowDialog() == true)
                    {
                        lastLUTFilePath = Path.GetDirectoryName(dlg.FileName);

                        foreach (var fileName in dlg.FileNames)
                        {
                            if (!LUTFiles.Contains(fileName))
                            {
                                LUTFiles.Insert(LUTFiles.Count() - 1, fileName);
                            }
                        }

                        // Makes the first chosen file the current item of LUTFilesView. The
                        // handler returns here without updating the Apply state or the preview
                        // itself.
                        this.LUTFilesView.MoveCurrentTo(dlg.FileName);
                        return;
                    }
                }
                catch (Exception err)
                {
                    // If the dialog throws, the error is traced and lastOpenFilePath cleared.
                    // After a throw or a cancel, control falls through with the import entry still
                    // selected, and that disables Apply below.
                    lastOpenFilePath = @"";
                    MHStackTrace.Instance.Trace(err);
                }
            }

            // Apply is enabled only strictly between the first entry and the last one. For
            // example, with five items only indices 1 to 3 qualify.
            this.IsApplyLUTEnabled = combobox.SelectedIndex > 0 && combobox.SelectedIndex < this.LUTFiles.Count - 1;

            // The cached path feeds both the preview and OnApplyLUT. An empty value makes the
            // preview step reload the target image instead of filtering.
            OperationCache.SelectedLUTResourceFilePath = IsApplyLUTEnabled ? selectedItem : string.Empty;
            
            // A chosen LUT and a filter preview are not kept together: selecting a real LUT
            // cancels the filter and clears the filter list selection.
            if (IsApplyLUTEnabled)
            {
                this.CancelFilter();
                this.FilterListBox.UnselectAll();
            }
            
            // Runs for every selection, so going back to a non-LUT entry drops the preview.
            this.SetLUTPreviewAsync();
        }
                

        /// <summary>
        /// Applies the LUT.
        /// </summary>
        /// <param name="obj">The object.</param>
        private async void OnApplyLUT(object obj)
        {
            // Commits the LUT chosen in the combo box. An existing preview file is reused as the
            // new target and recorded as an edit. Otherwise the LUT is applied now with
            // addToOperationSerier true, and that call records the edit itself.
            if (!string.IsNullOrEmpty(OperationCache.LUTPreviewFilePath)
                && File.Exists(OperationCache.LUTPreviewFilePath))
            {
                this.TargetImageName = OperationCache.LUTPreviewFilePath;
                var operation = new EditOperation
                {
                    ActionName = "LUT_" + Path.GetFileNameWithoutExtension(OperationCache.SelectedLUTResourceFilePath),
                    filePath = TargetImageName,
                    sourcePath = sourceImageName
                    ,
                    editType = ImageEditType.None
                };
                ImageEditHelper.AddEditOperation(operation);
            }
            else
            {
                // The waiting indicator covers only the slow path, and await keeps the UI
                // responsive while ApplyLUTAsync runs.
                this.ShowWaiting();

                await this.ApplyLUTAsync(OperationCache.SelectedLUTResourceFilePath, true);

                this.HideWaiting();
            }

            // The cache is emptied and the combo reset to index 0. When the index actually
            // changes, this raises the selection handler, which disables Apply and clears the
            // cached LUT path.
            OperationCache.ClearLUTCache();
            this.LUTomboBox.SelectedIndex = 0;
        }

        private void SetLUTPreview()
        {
            // Synchronous form of the preview step. With no LUT selected it clears the preview
            // path and reloads the target image; otherwise it blocks while ApplyLUT builds a
            // preview without recording an edit.
            if (string.IsNullOrEmpty(OperationCache.SelectedLUTResourceFilePath))
            {
                OperationCache.LUTPreviewFilePath = string.Empty;
                UILoadTargetImage();
                return;
            }

            this.ShowWaiting();
            this.ApplyLUT(OperationCache.SelectedLUTResourceFilePath, false);
            this.HideWaiting();
        }

        /// <summary>
        /// Apply LUT to the photo
        /// </summary>
        private async void SetLUTPreviewAsync()
        {
            // Same contract as SetLUTPreview, but it awaits ApplyLUTAsync. Being async void, its
            // callers such as the selection handler continue without waiting for it.
            if (string.IsNullOrEmpty(OperationCache.SelectedLUTResourceFilePath))
            {
                OperationCache.LUTPreviewFilePath = string.Empty;
                UILoadTargetImage();
                return;
            }

            this.ShowWaiting();
            
            await this.ApplyLUTAsync(OperationCache.SelectedLUTResourceFilePath, false);
            
            this.HideWaiting();
        }

        /// <summary>
        /// Saves all the effects to image
        /// Effects include following:
        ///     Straighten
        ///     Crop
        ///     Filter
        /// </summary>
        private void SaveAllEffects()
        {
            // The order is fixed: straightening is applied first, then the modification preview,
            // then the filter on that result. The filter list selection is cleared only after the
            // filter has been applied.
            this.ImageModification.ApplyStraighten();
            this.ImageModification.ApplyPreview();
            this.ApplyFilter();
            this.FilterListBox.UnselectAll();
        }

        #region Export to WriteText or Other Application

        private void exportToAppsListBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // On mouse down over the export list, this finds the clicked item's CallingProgramInfo
            // and saves pending effects. It then writes an XML file in the target program's
            // content folder that describes a saved copy of the picture, and starts the program
            // with -icf and that XML path. Only Desktop programs are handled.
            var listView = sender as ListBox;
            if (listView == null)
            {
                return;
            }

            // ContainerFromElement climbs from the clicked element to its ListBoxItem; a click on
            // empty space gives null and is ignored.
            var listViewItem =
                ItemsControl.ContainerFromElement(listView, e.OriginalSource as DependencyObject) as ListBoxItem;
            if (listViewItem == null)
            {
                return;
            }

            var callingProgram = listViewItem.DataContext as CallingProgramInfo;
            if (callingProgram == null)
            {
                return;
            }

            // Effects are saved before the file check so the exported picture includes them.
            // AIOperationSourceFilePath must exist afterwards, or nothing is exported.
            SaveAllEffects();

            var currentFileInfo = new FileInfo(this.AIOperationSourceFilePath);
            if (currentFileInfo.Exists == false)
            {
                return;
            }

            if (callingProgram.Platform == CallingProgramPlatform.Desktop)
            {
                try
                {
                    //Use Applicaiton Version
                    string programVersion = FileVersionInfo.GetVersionInfo(
                                        Process.GetCurrentProcess().MainModule.FileName)?.FileVersion ?? "1.0.0.1";

                    ImportedCollectionFileInfo importedCollectionKeyworInfo = new ImportedCollectionFileInfo
                    {
                        CallingProgramInfo = new CallingProgramInfo
                        {
                            LaunchPathOrUri = Assembly.GetExecutingAssembly().Location,
                            Platform = CallingProgramPlatform.Desktop,
                            Version = programVersion,
                            ProgramName = Strings.IDS_APPLICATION_TITLE,
                            AllowToDelete = true
                        }
                    };

                    //Get Content Folder
                    string contentFolder = callingProgram.ContentFolder ?? 
                                   (
                                   Path.Combine(
                                   Path.GetTempPath(),
                                   "Ellemex", 
                                   GenerationManager.Instance.GenerationStrategy.AppName)
                                   );

                    // The content folder comes from the target program, or else a folder under the
                    // temp path named after the app. It is created when missing.
                    if (!Directory.Exists(contentFolder))
                    {
                        Directory.CreateDirectory(contentFolder);
                    }

                    // A GUID name keeps each export's XML separate.
                    var fileName = Path.Combine(contentFolder,
                        Guid.NewGuid().ToString() + ".xml");

                    string sourceFilePath = string.Empty;
                    //NOTE: bug #15155, should not overwrite original file
                    if (CurrentSelectedImage.IsNullOrEmpty())
                    {
                        // With no current image name, the working file's own name is reused inside
                        // the content folder.
                        sourceFilePath = Path.Combine(contentFolder, currentFileInfo.Name);
                    }
                    else
                    {
                        // Otherwise the chosen image's name gets a timestamp down to the second,
                        // e.g. beach.jpg becomes beach_<yyyyMMddHHmmss>.jpg.
                        var select = Path.GetFileNameWithoutExtension(CurrentSelectedImage);
                        sourceFilePath = Path.Combine(contentFolder, select + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + Path.GetExtension(CurrentSelectedImage));
                    }

                    // A file already at that path is deleted first, so the save writes a fresh
                    // copy.
                    if (File.Exists(sourceFilePath))
                    {
                        File.Delete(sourceFilePath);
                    }

                    // When SavePicture reports failure, no XML is written and no program is
                    // started.
                    if (!SavePicture(currentFileInfo.FullName, sourceFilePath, true))
                    {
                        return;
                    }
                    
                    // The list holds exactly this one exported picture, flagged AllowToDelete.
                    importedCollectionKeyworInfo.ImportedFileList = new List<ImportedFile>{ new ImportedFile()
                    {
                        FilePath = sourceFilePath,
                        AllowToDelete = true
                    }};

                    ImportedCollectionFileInfo.Save(importedCollectionKeyworInfo, fileName);

                    // The program is started only when the XML exists after saving.
                    if (!File.Exists(fileName))
                    {
                        return;
                    }

                    // The XML path is wrapped in quotes so spaces in the temp path stay within one
                    // argument.
                    Utility.StartAnotherProcessWithArguments(callingProgram.LaunchPathOrUri, "-icf \"" + fileName + "\"");
                }
                catch (Exception ex)
                {
                    // Any failure is logged with the program name and not shown to the user.
                    MHStackTrace.Instance.TraceMessage(
                        $@"Export to {callingProgram.ProgramName} exception: {ex}"
                        );
                }
            }
        }

        #endregion

        #region Event Handler
        private void ActionTabs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Switching to the AI processing tab, whose header is matched case-insensitively,
            // clears the filter selection and preview and cancels the pending LUT. The AI step
            // therefore starts without unapplied previews.
            var tabItem = ActionTabs.SelectedItem as TabItem;
            if (tabItem == null)
            {
                return;
            }

            string headerVersion = tabItem.Header.ToString();
            if (string.Compare(headerVersion, Strings.IDS_AI_PROCESSING, true) == 0)
            {
                this.FilterListBox.UnselectAll();
                CancelFilter();

                CancelLUTApply();
            }
        }

        //Click to export image to other application
        private void btnExportToOtherApp_Click(object sender, RoutedEventArgs e)
        {          
            // Each click flips the flag that opens or closes the export menu.
            IsOpenExportToOtherAppMenu = !IsOpenExportToOtherAppMenu;     
        }
        #endregion

        #region Drag Drop System

        public void DeleteTempFile()
        {
            // Deletes every file directly inside AppDataPath, where imports and edits keep their
            // GUID-named copies; subfolders are left alone. The first failure ends the loop and is
            // ignored, so later files stay.
            try
            {
                var dirInfo = new DirectoryInfo(AppDataPath);
                foreach (FileInfo file in dirInfo.GetFiles())
                {
                    file.Delete();
                }
            }
            catch (Exception ex)
            {
            }
        }

        

        #endregion

        private bool Import(string fileName)
        {
            // Makes fileName the current picture. It rejects empty names, GIFs and non-image
            // files, resets rotation, copies the original into AppDataPath, and auto-rotates it
            // into a fresh source copy. It then tells the native processor whether WIC decodes
            // TIFFs and keeps an unchanged copy. On success it shows the source in ImageBefore and
            // loads metadata in the background. It returns false on any rejection or exception.
            var success = false;
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            try
            {
                string ext = Path.GetExtension(fileName);

                // GIF files are refused explicitly, whatever the image check would decide.
                if (string.Compare(ext, ".gif", true) == 0)
                {
                    return false;
                }

                //Only support tiff / png / jpeg
                if (!CalmeVanHelper.IsImageFile(fileName))
                {
                    return false;
                }

                ImprotFileUIPrepare();

                // A newly imported picture starts unrotated.
                this.rotateState = RotateFlipType.RotateNoneFlipNone;

                // Show the original image in the picture box and
                // save the original path
                this.CurrentSelectedImage = fileName;


                //Add a copy of original image for reference.
                originalImageName =  GetRandomImgName("original", ext);
                // original_<guid> is a plain copy of the picked file. If the copy throws, the
                // catch below leaves success false and the import stops.
                File.Copy(fileName, originalImageName);

                // Save a copy to run the operation. 
                SourceImageName = GetRandomImgName("source", ext);

                // Clear the target image name. The target image is the image after
                // the operations are done.
                this.TargetImageName = string.Empty;

                // AutoRotate writes the oriented picture to sourceImageName and sets the ref flag
                // when WIC should decode it. Its return value alone decides success.
                useWICForTIFF = false;
                success = roateImage.AutoRotate(fileName, this.sourceImageName, ref useWICForTIFF);
                
                // The native processor gets the same flag, so later LUT and save calls decode the
                // picture the same way the viewers do.
                ImageProcessProxy.Image_SetUseWICForTIFF(this.imageHandle, this.useWICForTIFF);

                //Add a copy for reference.
                //Note: the source image may updated when change angel.
                unchangedImageName =
                GetRandomImgName("unchanged", ext);
                // Copied after AutoRotate, so the unchanged copy holds the oriented picture rather
                // than the raw file.
                File.Copy(sourceImageName, unchangedImageName);
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }

            // An exception above leaves success false, so a failed import changes neither the
            // viewer nor the status text.
            if (success)
            {
                    // Invoke runs the viewer load and the text-property reset on the UI thread.
                    Invoke(delegate
                    {
                        ImageBefore.LoadImage(sourceImageName, useWICForTIFF);
                        ImageBefore.Refresh(ImageEditType.None);
                        this.TextPropertyViewModel.Reset();
                    });

                    // Metadata is read on a background thread, which does not keep the process
                    // alive on exit.
                    Thread work = new Thread(LoadPhotoInfo) { IsBackground = true };
                    work.Start();
            }
            
            return success;
        }

        private string GetRandomImgName(string tag , string ext)
        {
            // Builds <tag>_<guid><ext> inside AppDataPath and creates the folder on first use; an
            // empty tag becomes source. For example, tag LUT and ext .png give
            // AppDataPath\LUT_<guid>.png. ext is used as given, including its dot.
            if (string.IsNullOrEmpty(tag))
            {
                tag = "source";
            }
            var tmpFileName = string.Format(@"{0}_{1}{2}", tag, Guid.NewGuid().ToString(), ext);
            if (!Directory.Exists(AppDataPath))
            {
                Directory.CreateDirectory(AppDataPath);
            }
            return Path.Combine(AppDataPath, tmpFileName);
        }

        private void LoadPhotoInfo()
        {
            // Builds the status-bar text for currentSelectedImage. For non-WIC images,
            // System.Drawing and a property extractor give name, dimensions, size, exposure, ISO,
            // make, model and digitized date. WIC images, and files where that attempt throws, use
            // the WIC metadata call for a shorter line with name, dimensions, size and date.
            if (string.IsNullOrEmpty(currentSelectedImage))
            {
                return;
            }
            // The name is read once so that this run works on a single file.
            string fileName = currentSelectedImage;

            var image = (System.Drawing.Image)null;
            try
            {
                string strWidth = "";
                string strHeight = "";
                string strSize = "";
                string strExposureTime = "";
                string strMake = "";
                string strModel = "";
                string strISO = "";
                string photoInfo = "";
                    var success = false;
                // Here success means use the WIC path, not that reading worked.
                if (CalmeVanHelper.IsWICImage(fileName))
                {
                    success = true;
                }
                else
                {
                    try
                    {
                        var fileInfo = new FileInfo(fileName);
                        #region

                        var extractor = new PropertyItemExtractor(fileName);

                        // The bitmap is held in the outer variable so the finally block disposes
                        // it even when formatting fails.
                        image = System.Drawing.Image.FromFile(fileName);
                        
                        strWidth = image.Width.ToString() ?? "";
                        strHeight = image.Height.ToString() ?? "";

                        // Size in MB rounded to two decimals, e.g. 3,670,016 bytes / 1024 / 1024
                        // gives 3.5 MB.
                        strSize = Math.Round(((double)fileInfo.Length / 1024 / 1024), 2).ToString() + @" MB";

                        strExposureTime = extractor.GetExposureTime() ?? "";
                        strMake = extractor.GetMake() ?? "";
                        strModel = extractor.GetModel() ?? "";
                        strISO = extractor.GetISO() ?? "";
                        // Each label is paired with its value, and width and height share the
                        // dimensions label as W*H.
                        photoInfo = string.Format(@"{0} : {1}; {2} : {3}*{4}; {5} : {6}; {7} : {8}; {9} : {10}; {11} : {12}; {13} : {14}; {15} : {16}",
                            Strings.IDS_FILE_NAME, fileInfo.FullName,
                            Strings.IDS_DIMENSIONS, strWidth, strHeight,
                            Strings.IDS_SIZE, strSize,
                            Strings.IDS_EXPOSURE, strExposureTime,
                            Strings.IDS_ISO, strISO,
                            Strings.IDS_MAKE, strMake,
                            Strings.IDS_MODEL, strModel,
                            Strings.IDS_ORIGINAL_DATE_TIME, extractor.GetDateTimeDigitized());
                        #endregion
                    }
                    catch(Exception e)
                    {
                        // A failure on the System.Drawing path switches to the WIC path instead of
                        // giving up.
                        success = true;
                    }
                }
                if (success)
                {
                    #region
                    FileInfo fileInfo = new FileInfo(fileName);
                    METADATAINFO info = new METADATAINFO();
                    // WIC_GetMetaDataInfo fills info by reference with width, height and date.
                    EllemexWICProxy.WIC_GetMetaDataInfo(fileName, ref info);

                    strSize = Math.Round(((double)fileInfo.Length / 1024 / 1024), 2).ToString() + @" MB";//yes, please display file size in MB
                    photoInfo = string.Format(@"{0} : {1}; {2} : {3}*{4}; {5} : {6}; {7} : {8}",
                            Strings.IDS_FILE_NAME, fileInfo.FullName,
                            Strings.IDS_DIMENSIONS, info.Width, info.Height,
                            Strings.IDS_SIZE, strSize,
                            Strings.IDS_ORIGINAL_DATE_TIME, info.dateTime);

                    #endregion
                }

                // The status text and its tooltip get the same string, set on the UI thread.
                Invoke(delegate
                {
                    txtStatus.Text = photoInfo;
                    statusTooltip.Text = photoInfo;
                });
            }
            catch (Exception ex)
            {
                // Errors are logged and the status text stays as it was.
                _log.E(ex);
            }
            finally
            {
                if (image != null)
                {
                    image.Dispose();
                }
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Placement is saved before the base class raises Closing, so it is stored even when a
            // handler cancels the close.
            this.SaveWindowPlacement();
            base.OnClosing(e);
        }

        private void SaveWindowPlacement()
        {
            // GetWindowPlacement reports the normal bounds, so a maximized window still stores its
            // restored rectangle. These are saved with the show mode, using the process main
            // window handle. Any exception is ignored.
            try
            {
                // Persist window placement details to application settings
                var hwnd = Process.GetCurrentProcess().MainWindowHandle;
                NativeMethods.WINDOWPLACEMENT wp = NativeMethods.WINDOWPLACEMENT.Default;
                if (NativeMethods.GetWindowPlacement(hwnd, ref wp))
                {
                    Rect startupRect = new Rect(new System.Windows.Point(wp.NormalPosition.Left, wp.NormalPosition.Top), new System.Windows.Point(wp.NormalPosition.Right, wp.NormalPosition.Bottom));
                    CommonSettings.Instance.StarupRect = startupRect;
                    CommonSettings.Instance.ShowMode = this.windowShowMode;
                    CommonSettings.Instance.Save();
                }
            }
            catch
            {
                // Error while should window placement. Just ignore
            }
        }

        private void RestoreWindowPlacement()
        {
            // Show mode 2 restores a maximized window. Otherwise the saved rectangle is used only
            // if it meets the minimum size and at least 90% of its area lies in screen working
            // areas; if not, the window is shrunk to fit the primary working area.
            if (CommonSettings.Instance.ShowMode == 2)
            {
                //Maximized
                if (System.Windows.Forms.Screen.FromPoint(System.Windows.Forms.Cursor.Position).Primary)
                {
                    this.MaxHeight = System.Windows.SystemParameters.WorkArea.Height;
                    this.MaxWidth = System.Windows.SystemParameters.WorkArea.Width;
                }
                else
                {
                    this.MaxHeight = double.PositiveInfinity;
                    this.MaxWidth = double.PositiveInfinity;
                }

                this.windowShowMode = 2;
                this.WindowState = WindowState.Maximized;
                // The maximize and restore buttons are swapped to match the window state.
                this.btnZoom.Visibility = Visibility.Collapsed;
                this.btnRestore.Visibility = Visibility.Visible;
            }
            else
            {
                //Noraml
                this.btnRestore.Visibility = Visibility.Collapsed;
                this.btnZoom.Visibility = Visibility.Visible;
                bool shouldResetStartupRect = true;

                Rect startupRect = CommonSettings.Instance.StarupRect;
                // The stored values are truncated to whole pixels for the screen intersection
                // math.
                System.Drawing.Rectangle desiredStartupRectangle = new System.Drawing.Rectangle((int)startupRect.X, (int)startupRect.Y, (int)startupRect.Width, (int)startupRect.Height);

                // The size check comes first, then the overlap with all working areas must reach
                // 0.9 of the area. For example, a 1000x800 rectangle (800,000 px) with only
                // 400,000 px on screen falls short of 720,000 and is rejected.
                if (desiredStartupRectangle.Width >= this.MinWidth && desiredStartupRectangle.Height >= this.MinHeight)
                {
                    //Simply put, we calculate the percentage each of the screens intersect with the desired startup rectangle.
                    //We take the sum of these percentages, and compare them. If this number is >= 90% (You can adjust this threshold yourself),
                    //we set WindowStartupLocation to Manual and set left, top, width, and height to the desired values.
                    if (System.Windows.Forms.Screen.AllScreens.Select(screen => System.Drawing.Rectangle.Intersect(screen.WorkingArea, desiredStartupRectangle)
                                                                        .Size)
                                                              .Select(size => size.Width * size.Height)
                                                              .Sum() >= 0.9 * desiredStartupRectangle.Width * desiredStartupRectangle.Height)
                    {
                        // The rectangle is stored in pixels and converted to device-independent
                        // units before it is assigned.
                        this.WindowStartupLocation = WindowStartupLocation.Manual;
                        this.Left = NativeMethods.ConvertPixelToDIU(desiredStartupRectangle.Left);
                        this.Top = NativeMethods.ConvertPixelToDIU(desiredStartupRectangle.Top);
                        this.Width = NativeMethods.ConvertPixelToDIU(desiredStartupRectangle.Width);
                        this.Height = NativeMethods.ConvertPixelToDIU(desiredStartupRectangle.Height);
                        shouldResetStartupRect = false;
                    }
                }

                //If the desired startup rectangle dosen't obey the preceding conditions, we render it useless
                if (shouldResetStartupRect)
                {
                    // Fallback: the default position is kept, but height and width are clamped to
                    // the primary working area. A clamped side is moved to that area's top or left
                    // edge.
                    System.Drawing.Rectangle primaryScreenWorkingArea = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;

                    double minTopInDIU = NativeMethods.ConvertPixelToDIU(primaryScreenWorkingArea.Top);
                    double minHeightInDIU = NativeMethods.ConvertPixelToDIU(primaryScreenWorkingArea.Height);

                    double minLeftInDIU = NativeMethods.ConvertPixelToDIU(primaryScreenWorkingArea.Left);
                    double minWidthInDIU = NativeMethods.ConvertPixelToDIU(primaryScreenWorkingArea.Width);

                    if (this.Height > minHeightInDIU)
                    {
                        //Adjust height
                        this.WindowStartupLocation = WindowStartupLocation.Manual;
                        this.Top = minTopInDIU;
                        this.Height = minHeightInDIU;
                    }

                    if (this.Width > minWidthInDIU)
                    {
                        //Adjust width
                        this.WindowStartupLocation = WindowStartupLocation.Manual;
                        this.Left = minLeftInDIU;
                        this.Width = minWidthInDIU;
                    }
                }
            }
        }

        private void LoadThumbnail(IEnumerable<string> files)
        {
            // Adds one 100x100 tile to ListThumbnail per image that yields a thumbnail.
            // ThumbnailsHelper makes it at 300x300, and WIC is used for HEIC, RAW, null results or
            // errors. Tiles are built inside Invoke and added through BeginInvoke. Files that give
            // no thumbnail or throw are reported together at the end.
            var index = 0;
            var failedFileNames = new List<string>();
            // Removes the ListBoxItem whose Content is the given tile Border. When the list
            // becomes empty, the load-image handler runs.
            var removeItem = new GenericCommand(parameter =>
            {
                var thumbnail = ListThumbnail.Items.OfType<ListBoxItem>().FirstOrDefault(item => item.Content == parameter);
                ListThumbnail.Items.Remove(thumbnail);
                if (ListThumbnail.Items.Count == 0)
                {
                    this.BtnLoadImage_Click(BtnLoadImage, new RoutedEventArgs()); //after removing click BtnLoadImage_Click eventHandle
                }
            });

            // Clears every tile and then calls the same load-image handler.
            var removeAll = new GenericCommand(parameter =>
            {
                ListThumbnail.Items.Clear();
                this.BtnLoadImage_Click(BtnLoadImage, new RoutedEventArgs());

            });

            var open = new GenericCommand((parameter) =>
            {
                // Starts Explorer with /select,"path" so the file is highlighted in its folder.
                // The path comes from the StackPanel Tag set when the tile is built.
                var fileName = (string)((StackPanel)((Border)parameter).Child).Tag;

                var strBuilder = new StringBuilder(fileName.Length + 20);
                strBuilder.Append(@"/select,");
                strBuilder.Append(@"""");
                strBuilder.Append(fileName);
                strBuilder.Append(@"""");

                Process.Start(@"explorer.exe", strBuilder.ToString());
            });

            // Holds the StackPanel of the highlighted tile, so the next click can grey it out.
            StackPanel firstItem = null;
            foreach (var file in files)
            {
                try
                {
                    // Skips a file whose name matches a Thumbnail item's FileName, ignoring case.
                    if (ListThumbnail.Items.OfType<Thumbnail>().Any(item => string.Compare(item.FileName, file, true) == 0)) continue;

                    if (!CalmeVanHelper.IsImageFile(file))
                    {
                        continue;
                    }

                    var success = false;
                    byte[] byteThumb = null;
                    // HEIC and RAW files go straight to WIC; on this path success means fall back
                    // to WIC.
                    if (EllemexWICProxy.WIC_IsHEICFile(file) || EllemexWICProxy.WIC_IsRawFile(file))//Because CalmeVanHelper.IsImageFile use NBC.Dll , but unconfident about WIC dll, I add a new if to open these special file type.
                        success = true;
                    else
                    {
                        try
                        {
                            #region
                            // Reads the whole file and asks for a 300x300 high-quality thumbnail;
                            // a null result or an exception falls back to WIC.
                            var bytes = File.ReadAllBytes(file);
                            var helper = new ThumbnailsHelper(300, 300);
                            byteThumb = helper.GetHighQualityThumbnail(bytes);
                            #endregion
                            if (byteThumb == null)
                            {
                                success = true;
                            }
                        }
                        catch (Exception)
                        {
                            success = true;
                        }
                    }

                    if (success)
                    {
                        // A WIC decoder writes a 300-pixel thumbnail into a MemoryStream through a
                        // stream adapter and is then closed. The stream's bytes become byteThumb.
                        var wicDecoder = EllemexWICProxy.WIC_Create();
                        var stream = new MemoryStream();
                        var wicStream = new StreamAdapter(stream);
                        EllemexWICProxy.WIC_GetThumbnail(wicDecoder, file, 300, false, wicStream);
                        EllemexWICProxy.WIC_Close(wicDecoder);
                        if (stream != null)
                        {
                            byteThumb = stream.ToArray();
                        }
                    }

                    // Only files that produced bytes get a tile; the rest are recorded as
                    // failures.
                    if (byteThumb != null)
                    {
                        Invoke(delegate
                        {
                            // OnLoad decodes the stream fully before it is disposed, and Freeze
                            // lets the bitmap be used from any thread.
                            var thumbnail = new BitmapImage();
                            using (MemoryStream streem = new MemoryStream(byteThumb))
                            {
                                thumbnail.BeginInit();
                                thumbnail.CacheOption = BitmapCacheOption.OnLoad;
                                thumbnail.StreamSource = streem;
                                thumbnail.EndInit();
                                thumbnail.Freeze();
                            }
                            index++;

                            var stackPanel = new StackPanel {Orientation = System.Windows.Controls.Orientation.Vertical};

                            var panel = new Border
                            {
                                BorderThickness = new Thickness(1),
                                Child = stackPanel
                            };
                            // On click, the previous tile's button row is hidden and painted gray.
                            // The clicked tile's row opens to 30 pixels and turns green, and then
                            // its file is imported.
                            panel.MouseDown += (sender, arg) =>
                                {
                                    var listBoxItem = ItemsControl.ContainerFromElement(ListThumbnail,
                                      arg.OriginalSource as DependencyObject) as ListBoxItem;

                                    if (listBoxItem == null) return;

                                    firstItem?.Dispatcher.Invoke(delegate
                                    {
                                        // Row 1 of the tile's gridPanel is the button row; a
                                        // height of 0 hides it.
                                        var grid = firstItem.Children[0] as Grid;
                                        grid.RowDefinitions[1].Height = new GridLength(0);
                                        var border = firstItem.Parent as Border;
                                        border.Background = new System.Windows.Media.SolidColorBrush(Colors.Gray);
                                        border.BorderBrush = new System.Windows.Media.SolidColorBrush(Colors.Gray);
                                    });
                                    
                                    var currentPanel = listBoxItem.GetFirstVisualChild<StackPanel>();
                                    if (currentPanel == null) return;

                                    var grid2 = currentPanel.Children[0] as Grid;
                                    grid2.RowDefinitions[1].Height = new GridLength(30);
                                    var border2 = currentPanel.Parent as Border;
                                    border2.Background = new System.Windows.Media.SolidColorBrush(Colors.Green);
                                    border2.BorderBrush = new System.Windows.Media.SolidColorBrush(Colors.Green);
                                    
                                    // Set from index as it stands when the click happens.
                                    currentDisplayedPicture = index - 1;
                                    firstItem = currentPanel;
                                    Import(file);
                                };

                            // The first tile added in this call is shown selected in green; it is
                            // not imported here.
                            if (index == 1)
                            {

                                panel.BorderBrush = new System.Windows.Media.SolidColorBrush(Colors.Green);
                                panel.Background = new System.Windows.Media.SolidColorBrush(Colors.Green);
                                firstItem = stackPanel;
                            }
                            else
                            {
                                panel.BorderBrush = new System.Windows.Media.SolidColorBrush(Colors.Gray);
                                panel.Background = new System.Windows.Media.SolidColorBrush(Colors.Gray);
                            }


                            panel.Width = 100;
                            panel.Height = 100;

                            var buttonPanel = new Grid {Background = new System.Windows.Media.SolidColorBrush(Colors.Gray)};
                            // Button strip with two equal columns: delete on the left and
                            // remove-all on the right.
                            buttonPanel.ColumnDefinitions.Add(new ColumnDefinition
                            {
                                Width = new GridLength(0.5, GridUnitType.Star)
                            });
                            buttonPanel.ColumnDefinitions.Add(new ColumnDefinition
                            {
                                Width = new GridLength(0.5, GridUnitType.Star)
                            });

                            buttonPanel.RowDefinitions.Add(new RowDefinition
                            {
                                Height = new GridLength(0, GridUnitType.Pixel)
                            });
                            // Both buttons pass the tile Border as their parameter, which matches
                            // removeItem's search by Content.
                            var deleteButton = new Button
                            {
                                Content = new System.Windows.Shapes.Path
                                {
                                    Style = FindResource("CloseIconStyle") as Style,
                                    Fill = new System.Windows.Media.SolidColorBrush(Colors.White),
                                    Width = 30,
                                    Height = 30,
                                    Stretch = System.Windows.Media.Stretch.Fill
                                },
                                Style = FindResource("BtnCircle") as Style,
                                Command = removeItem,
                                CommandParameter = panel
                            };
                            Grid.SetColumn(deleteButton, 0);

                        
                            var removeAllButton = new Button
                            {
                                Content = new System.Windows.Shapes.Path
                                {
                                    Style = FindResource("CloseAllStyle") as Style,
                                    Fill = new System.Windows.Media.SolidColorBrush(Colors.White),
                                    Width = 25,
                                    Height = 25,
                                    Stretch = System.Windows.Media.Stretch.Fill
                                },
                                Style = FindResource("BtnCircle") as Style,
                                Command = removeAll,
                                CommandParameter = panel
                            };


                            Grid.SetColumn(removeAllButton, 1);

                            buttonPanel.Children.Add(deleteButton);
                            buttonPanel.Children.Add(removeAllButton);
                            // imageWithButtons defines no rows, so the holder shares the image's
                            // cell and sits over its bottom edge.
                            var deleteButtonHolder = new StackPanel()
                            {
                                VerticalAlignment = VerticalAlignment.Bottom,
                                MaxHeight = 30
                            };
                            Grid.SetRow(deleteButtonHolder, 1);
                            deleteButtonHolder.Children.Add(buttonPanel);
                            var image = new Border
                            {
                                BorderThickness = new Thickness(5),
                                BorderBrush = new System.Windows.Media.SolidColorBrush(Colors.White),
                                Child = new System.Windows.Controls.Image
                                {
                                    Source = thumbnail,
                                    Width = 100,
                                    Height = 100
                                }
                            };
                            Grid.SetRow(image, 0);
                            Grid imageWithButtons = new Grid();
                            imageWithButtons.Children.Add(image);
                            imageWithButtons.Children.Add(deleteButtonHolder);

                            // Row 1 of gridPanel is what the click handler resizes, between 0 and
                            // 30 pixels.
                            var gridPanel = new Grid();
                            gridPanel.RowDefinitions.Add(new RowDefinition
                            {
                                Height = new GridLength(1, GridUnitType.Star)
                            });
                            gridPanel.RowDefinitions.Add(new RowDefinition
                            {
                                Height = new GridLength(0, GridUnitType.Pixel)
                            });
                            gridPanel.Children.Add(imageWithButtons);
                            // The file name goes under the tile and is cut with an ellipsis at 100
                            // pixels.
                            var filenameBlock = new TextBlock
                            {
                                Text = Path.GetFileName(file),
                                Width = 100,
                                Height = 30,
                                VerticalAlignment = VerticalAlignment.Top,
                                HorizontalAlignment = HorizontalAlignment.Center,
                                Foreground = new System.Windows.Media.SolidColorBrush(Colors.White),
                                TextAlignment = System.Windows.TextAlignment.Center,
                                TextTrimming = TextTrimming.CharacterEllipsis
                            };

                            // The children and the list item are added later through BeginInvoke.
                            // The Tag holds the full path that the Explorer command reads.
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                stackPanel.Children.Add(gridPanel);
                                Grid.SetRow(filenameBlock, 1);
                                stackPanel.Children.Add(filenameBlock);
                                stackPanel.Tag = file;
                                stackPanel.ContextMenu = new ContextMenu()
                                {
                                    Width = 200,
                                    Background = new System.Windows.Media.LinearGradientBrush(
                                        Color.FromRgb(0x20, 0x93, 0xCD), Color.FromRgb(0x00, 0x46, 0x69), 45),
                                    Items =
                                    {
                                        new MenuItem { Header=GetResourceString("IDS_RIGHTCLICK_EXPLORE_OPEN"),Command=open,CommandParameter=panel}
                                    }
                                };
                                // The ListBoxItem and the StackPanel each get a menu offering the
                                // same Explorer command.
                                var item = new ListBoxItem
                                {
                                    Content = panel,
                                    ContextMenu = new ContextMenu
                                    {
                                        Items =
                                        {
                                            new MenuItem { Header = GetResourceString("IDS_RIGHTCLICK_EXPLORE_OPEN"), Command= open, CommandParameter =panel}
                                        }
                                    },
                                    
                                };
                                ListThumbnail.Items.Add(item);
                            }));
                        });
                    }
                    else
                    {
                        failedFileNames.Add(Path.GetFileName(file));
                    }
                }
                catch (Exception e)
                {
                    // An error on one file is logged and the file recorded as failed; the loop
                    // goes on with the next file.
                    _log.E(e);
                    failedFileNames.Add(Path.GetFileName(file));
                }
            }

            this.Dispatcher.BeginInvoke(new Action(() =>
                               {
                                   // Shows one message for all failures: a singular or plural text
                                   // with the count, up to five names, then a ...... line when
                                   // there are more. For example, seven failures list five names
                                   // and the ellipsis line.
                                   if (failedFileNames != null && failedFileNames.Count > 0)
                                   {
                                       List<string> failedFileNamesList = failedFileNames;
                                       failedFileNames = new List<string>();
                                       var formatStr = "";
                                       if (failedFileNamesList.Count == 1)
                                       {
                                           formatStr = GetResourceString("IDS_ERROR_FAILED_ADD_ONE");
                                       }
                                       else
                                       {
                                           formatStr = GetResourceString("IDS_ERROR_FAILED_ADD_TWO_OR_MORE");
                                       }
                                       string failedMsg = string.Format(formatStr, failedFileNamesList.Count);
                                       failedMsg += '\n';
                                       for (int i = 0; i < failedFileNamesList.Count && i < 5; i++)
                                       {
                                           failedMsg += failedFileNamesList[i];
                                           failedMsg += '\n';
                                       }
                                       if (failedFileNamesList.Count > 5)
                                       {
                                           failedMsg += "......";
                                           failedMsg += '\n';
                                       }
                                       MessageBox.Show(failedMsg);
                                   }
                               }));
        }
    }
}
