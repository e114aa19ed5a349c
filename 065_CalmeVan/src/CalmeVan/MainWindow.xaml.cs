/*
 * Runs the main window's startup, closing and interaction logic for an image editor: sizing the
 * window to the display, gating startup on licence and sign-in checks, filling the zoom, filter
 * and LUT lists, and importing images from a dialog or the command line. Every import passes
 * through ImportFiles, which loads the first picture at once when the thumbnail list is empty,
 * then fills thumbnails on a worker task and reselects on the UI thread. Two zoom handlers keep
 * the before and after views aligned, converting each view's offset and size by the ratio of the
 * two images' pixel dimensions. The native image handle is created at load, and it and the WIC
 * handle are released in OnClosed. Temp files are purged on a task at load and on a foreground
 * thread at close.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Drawing;
using System.Windows.Media;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Threading;
using Microsoft.Win32;
using System.Windows.Interop;
using System.Diagnostics;
using CalroRix;
using AlmeLin;
using ZenroRen;
using CalmeVan.Resources;
using CalmeVan.helper;
using Action = System.Action;
using Brush = System.Drawing.Brush;
using Clipboard = System.Windows.Clipboard;
using Color = System.Drawing.Color;
using ColorConverter = System.Windows.Media.ColorConverter;
using Font = System.Drawing.Font;
using MessageBox = System.Windows.MessageBox;
using Image = System.Windows.Controls.Image;
using CalmeVan.Properties;
using System.Windows.Threading;
using CalmeVan.Models;
using System.Web;
using static CalmeVan.MKL.NativeMethods;
using Newtonsoft.Json.Linq;
using CalmeVan.UIControl;
using Newtonsoft.Json;

namespace CalmeVan
{
    using NeGA;
    using MKL;
    using TorsaLia;
    using ViewModels;
    using static CalmeVan.Resources.ResourceHelper;
    using System.Windows.Markup;
    using System.Windows.Media.TextFormatting;

    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Sets a starting size for high-DPI displays, then clamps it to the primary screen's
        /// working area. Each tier gives a size in physical pixels that goes through
        /// ConvertPixelToDIU. Below DPI 120 the size already on the window is kept and only the
        /// clamping applies.
        /// </summary>
        private void ConfineToWorkingArea()
		{
            // Tiers are tested from the highest DPI down, so 192 or more matches only the first
            // branch, 144 to 191 the second and 120 to 143 the third.
            if (MKL.NativeMethods.DPI >= 192)
			{
                MinHeight = 500;
                Width = MKL.NativeMethods.ConvertPixelToDIU(3300);
                Height = MKL.NativeMethods.ConvertPixelToDIU(1700);
            }
            else if (MKL.NativeMethods.DPI >= 144)
            {
                MinHeight = 550;
                Width = MKL.NativeMethods.ConvertPixelToDIU(1900);
                Height = MKL.NativeMethods.ConvertPixelToDIU(980);
            }
            else if (MKL.NativeMethods.DPI >= 120)
            {
                MinHeight = 600;
                Width = MKL.NativeMethods.ConvertPixelToDIU(1600);
                Height = MKL.NativeMethods.ConvertPixelToDIU(920);
            }

            // WorkingArea is in physical pixels and excludes the taskbar, so each value is
            // converted to device-independent units before it is compared with Width and Height.
            var r = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;

            var top = MKL.NativeMethods.ConvertPixelToDIU(r.Top);
            var maxHeight = MKL.NativeMethods.ConvertPixelToDIU(r.Height);
            var left = MKL.NativeMethods.ConvertPixelToDIU(r.Left);
            var maxWidth = MKL.NativeMethods.ConvertPixelToDIU(r.Width);

            // Height is shrunk first and MinHeight follows, because in WPF MinHeight takes
            // precedence over Height and would undo the clamp. Example: a converted working area
            // of 700 with Height 900 and MinHeight 550 gives Height 700 and leaves MinHeight at
            // 550; with MinHeight 800, MinHeight also drops to 700.
            if (this.Height > maxHeight)
                this.Height = maxHeight;
            if (this.MinHeight > this.Height)
                this.MinHeight = this.Height;

            // Width and MinWidth are clamped the same way as the height pair.
            if (this.Width > maxWidth)
                this.Width = maxWidth;

            if (this.MinWidth > this.Width)
                this.MinWidth = this.Width;
        }

		protected override void OnSourceInitialized(EventArgs e)
		{
			
		}

		/// <summary>
		/// Performs one-time setup in a fixed order: reads the version, starts the pipe, and runs
		/// the licence gate, which may shut the application down and return early. It then hides
		/// unsupported tool columns, wires the zoom and closing handlers, fills the zoom, filter
		/// and LUT lists, and creates the native image handle. Command-line arguments come last, so
		/// imports only run once every list and handler exists.
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
            try
            {
                // The executable's file version is copied to both Version and NewVersion. A
                // failure here or while starting the pipe is only traced, so the licence checks
                // still run.
                var info = FileVersionInfo.GetVersionInfo(Process.GetCurrentProcess().MainModule.FileName);

                if (info != null)
                {
                    Version = info.FileVersion;
                    NewVersion = Version;
                }

                this.StartPSNPipe();
            }
            catch (Exception exception)
            {
                // The exception is recorded and startup carries on to the licence gate.
                MHStackTrace.Instance.Trace(exception);
            }

            // All four licence queries pass the same argument, and their results feed only the
            // gate below.
            bool ret = TorsaLia.EllemexLicenseWrap.License_Check(364, -1);
            bool bFreeVersion = TorsaLia.EllemexLicenseWrap.License_IsFreeVersion(364);
            bool bSignIn = TorsaLia.EllemexLicenseWrap.License_IsSignInEllemexAccount(364);
            
            // OEM branding counts only when License_CheckBranding returns exactly 2; any other
            // value leaves it false.
            var bOemBranding = false;
            if (TorsaLia.EllemexLicenseWrap.License_CheckBranding(364) == 2)
                bOemBranding = true;

            // When web links cannot be opened the user is treated as signed in. This routes the
            // gate through the signed-in branch, where only the licence check result matters.
            bSignIn = bSignIn || (!CalmeVanHelper.CanOpenWebLink);

            // Outcomes: not signed in with a passing check on a free or OEM build shows
            // SignInFreeDialog, and shuts down only if it returns true; a false or null result
            // lets startup continue. Not signed in with a passing check on any other build, not
            // signed in with a failing check, or signed in with a failing check each show
            // LaunchEllemexStartMessageBox and then shut down. Signed in with a passing check
            // continues.
            if(!bSignIn)
			{
                if(ret)
				{
                    if (bFreeVersion || bOemBranding)
					{
                        SignInFreeDialog dlg = new SignInFreeDialog(bFreeVersion, bOemBranding);
                        dlg.Owner = this;
                        if (dlg.ShowDialog() == true)
                        {
                            // Returning right after Shutdown stops the rest of Window_Loaded from
                            // building lists or importing files while the application exits.
                            Application.Current.Shutdown();
                            return;
                        }
                    }
                    else
					{
                        LaunchEllemexStartMessageBox dlg = new LaunchEllemexStartMessageBox();
                        dlg.Owner = this;
                        dlg.ShowDialog();
                        Application.Current.Shutdown();
                        return;
                    }
                }
                else
				{
                    LaunchEllemexStartMessageBox dlg = new LaunchEllemexStartMessageBox();
                    dlg.Owner = this;
                    dlg.ShowDialog();
                    Application.Current.Shutdown();
                    return;
                }
			}
			else
			{
				if (!ret)
				{
                    LaunchEllemexStartMessageBox dlg = new LaunchEllemexStartMessageBox();
                    dlg.Owner = this;
                    dlg.ShowDialog();
                    Application.Current.Shutdown();
                    return;
                }
            }

            // A zero-width grid column hides the matching toolbar button while leaving the element
            // in the layout.
            if (!IsEditorSupported)
            {
                this.editorButtonColumn.Width = new GridLength(0);
            }
            if (!IsFilterSupported)
            {
                this.filterButtonColumn.Width = new GridLength(0);
            }
            if (!IsTextSupported)
            {
                this.textButtonColumn.Width = new GridLength(0);
            }
            if (!IsClipArtSupported)
            {
                this.clipArtButtonColumn.Width = new GridLength(0);
            }

            ReleaseNote = "";

			// Each view's zoom event goes to its own handler, which copies the geometry onto the
			// opposite view.
			ImageBefore.ZoomChanged += new ZoomEventHandle(ImageBefore_ZoomChanged);
			ImageLater.ZoomChanged += new ZoomEventHandle(ImageLater_ZoomChanged);
			// MainWindow_Closing starts the final temp-file cleanup.
			this.Closing += new CancelEventHandler(MainWindow_Closing);

            // Leftover temp files are removed on a pool task so the window is not held up;
            // DeleteTempFile runs again when the window closes.
            Task.Factory.StartNew(() =>
            {
                DeleteTempFile();
            });

            // Index 0 is the fit entry, which the zoom handlers select when fixedMode is 0; the
            // percentage entries follow it.
            List<string> cboZoomItemSource = new List<string>
            {
                Strings.IDS_FIT,
                "25%",
                "50%",
                "100%",
                "150%",
                "200%",
                "400%"
            };

            foreach (string item in cboZoomItemSource)
            {
                cboZoom.Items.Add(item);
            }

            cboZoom.SelectedIndex = 0;

            // 加载滤镜
            var filters = new List<Filter>
            {
                new Filter{Group = Strings.IDS_FACE_BEAUTY, Id = "1", FilterName = Strings.IDS_ONE_CLICK, ImageUri = "/Resources/Image/tb-OneKey.png"},
                new Filter{Group = Strings.IDS_FACE_BEAUTY, Id = "2", FilterName = Strings.IDS_TONER, ImageUri = "/Resources/Image/tb-Toner.png"},
                new Filter{Group = Strings.IDS_FACE_BEAUTY ,Id = "3", FilterName = Strings.IDS_SMOOTH, ImageUri = "/Resources/Image/tb-Smooth.png"},

                new Filter{Group = Strings.IDS_FILTER, Id = "5", FilterName = Strings.IDS_DEHAZE, ImageUri = "/Resources/Image/tb-Dehaze.png"},
                new Filter{Group = Strings.IDS_FILTER, Id = "6", FilterName = Strings.IDS_COOL, ImageUri = "/Resources/Image/tb-Cool.png"},
                new Filter{Group = Strings.IDS_FILTER, Id = "7", FilterName = Strings.IDS_FRESH, ImageUri = "/Resources/Image/tb-Fresh.png"},
                new Filter{Group = Strings.IDS_FILTER, Id = "8", FilterName = Strings.IDS_SAPPHIRE, ImageUri = "/Resources/Image/tb-Sapphire.png"},
                new Filter{Group = Strings.IDS_FILTER, Id = "9", FilterName = Strings.IDS_GREEN_LENS, ImageUri = "/Resources/Image/tb-GreenLens.png"},
                new Filter{Group = Strings.IDS_FILTER, Id = "10", FilterName = Strings.IDS_AUTUMN, ImageUri = "/Resources/Image/tb-Autumn.png"},
                new Filter{Group = Strings.IDS_FILTER, Id = "11", FilterName = Strings.IDS_SUNSET, ImageUri = "/Resources/Image/tb-Sunset.png"},
                new Filter{Group = Strings.IDS_FILTER, Id = "12", FilterName = Strings.IDS_BURNING, ImageUri = "/Resources/Image/tb-Burning.png"},
                new Filter{Group = Strings.IDS_FILTER, Id = "13", FilterName = Strings.IDS_SEPIA, ImageUri = "/Resources/Image/tb-Sepia.png"},
                new Filter{Group = Strings.IDS_FILTER, Id = "14", FilterName = Strings.IDS_SPLITTONE, ImageUri = "/Resources/Image/tb-SplitTone.png"},
                new Filter{Group = Strings.IDS_FILTER, Id = "15", FilterName = Strings.IDS_CROSSPROCESS, ImageUri = "/Resources/Image/tb-CrossProcess.png"},
                new Filter{Group = Strings.IDS_FILTER, Id = "16", FilterName = Strings.IDS_CHALK, ImageUri = "/Resources/Image/tb-Chalk.png"},
                new Filter{Group = Strings.IDS_FILTER, Id = "17", FilterName = Strings.IDS_PENCIL, ImageUri = "/Resources/Image/tb-Pencil.png"},
                new Filter{Group = Strings.IDS_FILTER, Id = "18", FilterName = Strings.IDS_BW_NORMAL, ImageUri = "/Resources/Image/tb-B-W Normal.png"},
                new Filter{Group = Strings.IDS_FILTER, Id = "19", FilterName = Strings.IDS_BW_RED, ImageUri = "/Resources/Image/tb-B-W Red.png"},
                new Filter{Group = Strings.IDS_FILTER, Id = "20", FilterName = Strings.IDS_BW_GREEN, ImageUri = "/Resources/Image/tb-B-W Green.png"},
                new Filter{Group = Strings.IDS_FILTER, Id = "21", FilterName = Strings.IDS_BW_BLUE, ImageUri = "/Resources/Image/tb-B-W Blue.png"},
                new Filter{Group = Strings.IDS_FILTER, Id = "22", FilterName = Strings.IDS_SISI, ImageUri = "/Resources/Image/tb-Sisi.png"},
                new Filter{Group = Strings.IDS_FILTER, Id = "23", FilterName = Strings.IDS_SECRET, ImageUri = "/Resources/Image/tb-Secret.png"},
                new Filter{Group = Strings.IDS_FILTER, Id = "24", FilterName = Strings.IDS_INK, ImageUri = "/Resources/Image/tb-Ink.png"},
                new Filter{Group = Strings.IDS_FILTER, Id = "25", FilterName = Strings.IDS_BRIGHT, ImageUri = "/Resources/Image/tb-Bright.png"},
            };

            // ChangeFilter parses each Id string with Convert.ToInt32 and casts the number to the
            // ImageProcessType passed to Do, so each Id must be numeric; 4 is not used. Grouping
            // on the Group property splits the list box into the face-beauty and filter sections.
            var collection = new ListCollectionView(filters);
            collection.GroupDescriptions.Add(new PropertyGroupDescription("Group"));

            FilterListBox.ItemsSource = collection;
            // Position -1 leaves no filter current. The selection handler is attached only
            // afterwards, so building the list never triggers ChangeFilter.
            collection.MoveCurrentToPosition(-1);
            FilterListBox.SelectionChanged += FilterListBox_SelectionChanged;

            // SelectedValuePath makes SelectedValue return the thumbnail's FileName rather than
            // the Thumbnail object.
            ListThumbnail.SelectedValuePath = "FileName";
            ListThumbnail.SelectionChanged += ListThumbnail_SelectionChanged;

            // The version check and the account lookup both reach the web, so both are skipped
            // when web links cannot be opened.
            if (CalmeVanHelper.CanOpenWebLink)
            {
                CheckAndShowNewVersionDetailInfoDialog(false);
            }

            // The native image handle is created only once and tagged with the application title;
            // OnClosed closes it and resets it to zero.
            if (imageHandle == IntPtr.Zero)
            {
                imageHandle = ImageProcessProxy.Image_Create();
                ImageProcessProxy.Image_SetSoftwareMetadata(imageHandle, Strings.IDS_APPLICATION_TITLE);
            }

            isSASAvailable = false;
            if (CalmeVanHelper.CanOpenWebLink)
            {
                GetAccountInformationAsync();
            }

            pencent = 100;
            lastOpenFilePath = "";
            lastSaveFilePath = "";

            // LUTFiles is ordered as the select placeholder first, then every .cube file found
            // recursively under the LUTs folder beside the executable, then the open-file prompt
            // last. DefaultLUTFiles receives only the bundled files. Example: a folder holding
            // a.cube and sub\b.cube yields four entries.
            LUTFiles.Add(SelectLUTString);

            // BaseDirectory ends with a separator, so plain concatenation forms the folder path.
            string lutFolder = AppDomain.CurrentDomain.BaseDirectory + "LUTs";
            if (Directory.Exists(lutFolder))
            {
                var files = Directory.GetFiles(lutFolder, "*.cube", SearchOption.AllDirectories);
                foreach (string file in files)
                {
                    LUTFiles.Add(file);
                    DefaultLUTFiles.Add(file);
                }
            }

            var openFile = String.Format(Strings.IDS_OPEN_LUT_FILE, "LUT");
            LUTFiles.Add(openFile);
            // Moving to the first item makes the placeholder current, so no LUT is selected at
            // startup.
            this.LUTFilesView.MoveCurrentToFirst();

            // Both handlers receive the same array, with the executable path at index 0. The first
            // handler reads a collection file named by a parsed option, and the second imports
            // image paths given directly.
            var args = Environment.GetCommandLineArgs();

            ProcessCommandLineArgs(args);

            ProcessArgs(args);
        }

        /// <summary>
        /// IsBackground false makes the cleanup a foreground thread, which keeps the process alive
        /// until DeleteTempFile finishes even after the window has gone. Nothing starts if the
        /// close was already cancelled.
        /// </summary>
        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            if (!e.Cancel)
            {
                // 删除临时文件
                var thread = new Thread(DeleteTempFile) 
                {
                    IsBackground = false,
                };

                thread.Start();
            }
        }

        /// <summary>
        /// Needs the executable plus at least two arguments; shorter arrays return false before
        /// anything is logged. The executable path is removed, and the rest is joined with spaces
        /// only for the trace, while the list itself goes to CommandLineParser. The import is
        /// started without being awaited, so true means the parse succeeded, not that files were
        /// loaded.
        /// </summary>
        private bool ProcessCommandLineArgs(string[] arguments)
		{
            if (arguments.Length <= 2)
            {
                return false;
            }
            var collectionList = new List<string>(arguments);
            collectionList.RemoveAt(0);
            var commandLine = String.Join(" ", collectionList);
            MHStackTrace.Instance.TraceMessage("Receive command parameters: " + commandLine);

            var parser = new CommandLineParser();
            if (!parser.Parse(collectionList))
            {
                return false;
            }

            string importedCollectionFilePath = parser.ImportedCollectionFilePath;
            this.ImportImagesFromCallingProgram(importedCollectionFilePath);

            return true;
        }

        /// <summary>
        /// Reads the collection file on a pool thread and keeps only entries whose path is
        /// non-empty, exists and is an image. It returns quietly if the file fails to load or no
        /// entry survives. The rest moves to the UI thread because it touches controls and shared
        /// fields.
        /// </summary>
        private async Task ImportImagesFromCallingProgram(string importedCollectionFilePath)
        {
            if (String.IsNullOrEmpty(importedCollectionFilePath))
            {
                return;
            }

            await Task.Run(() => 
            {
                var loadedInfo = ImportedCollectionFileInfo.Load(importedCollectionFilePath);
                if (loadedInfo == null)
                {
                    return;
                }

                if (loadedInfo.ImportedFileList == null || loadedInfo.ImportedFileList.Count == 0)
                {
                    return;
                }

                List<string> files = new List<string>();
                foreach (var importedFile in loadedInfo.ImportedFileList)
                {
                    if (!String.IsNullOrEmpty(importedFile.FilePath) && File.Exists(importedFile.FilePath) && CalmeVanHelper.IsImageFile(importedFile.FilePath))
                    {
                        files.Add(importedFile.FilePath);
                    }
                }

                if (files.Count == 0)
                {
                    return;
                }

                Invoke((Action)(() =>
                {
                    // The calling program is registered before the import begins. lastOpenFilePath
                    // takes the first file's folder, so the next open dialog starts there.
                    CalliingProgramManager.Instance.AddCallingProgramInfo(loadedInfo.CallingProgramInfo);

                    lastOpenFilePath = Path.GetDirectoryName(files[0]);
                    if (ImportFiles(files.ToArray(), files[0]))
                    {
                        btnFirstOpen.Visibility = Visibility.Hidden;
                    }

                    try
                    {
                        // The collection file is deleted only when its calling program allows it,
                        // and only after the import. Any exception is traced and leaves the
                        // imported images in place.
                        if (loadedInfo.CallingProgramInfo.AllowToDelete)
                        {
                            var fi = new FileInfo(importedCollectionFilePath);
                            if (fi.Exists)
                            {
                                fi.Delete();
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        MHStackTrace.Instance.TraceMessage(String.Format("Exception occurs when deleting \"{0}\", message: {1}", importedCollectionFilePath, exception));
                    }
                }));
            });
        }

        /// <summary>
        /// Accepts 2 to 50 arguments, counting the executable path. Each argument is kept only if
        /// CalmeVanHelper.IsImageFile accepts it, and the import runs through Invoke so ImportFiles
        /// touches controls on the UI thread.
        /// </summary>
        private void ProcessArgs(string[] arguments)
		{
            if (arguments.Length <= 1)
            {
                return;
            }

            if (arguments.Length > 50)  // if the files exceed the limitation count, drop all of them
            {
                return;
            }

            List<string> files = new List<string>();
            foreach (var arg in arguments)
            {
                if (CalmeVanHelper.IsImageFile(arg))
                {
                    files.Add(arg);
                }
            }

            Invoke((Action)(() =>
            {
                if (files.Count > 0)
                {
                    lastOpenFilePath = Path.GetDirectoryName(files[0]);
                    if (ImportFiles(files.ToArray(), files[0]))
                    {
                        btnFirstOpen.Visibility = Visibility.Hidden;
                    }
                }
            }));
        }

		/// <summary>
		/// Each native handle is released once and then zeroed, so a repeated call skips it. The
		/// attachment view model, analytics tracking and server are shut down afterwards.
		/// </summary>
		protected override void OnClosed(EventArgs e)
		{
			if(imageHandle != IntPtr.Zero)
			{
				ImageProcessProxy.Image_Close(imageHandle);
				imageHandle = IntPtr.Zero;
			}

			if(wicHandle != IntPtr.Zero)
			{
				EllemexWICProxy.WIC_Close(wicHandle);
				wicHandle = IntPtr.Zero;
			}

            AttachmentViewModel.Close();
            GAnalyticsHelper.StopGATrack();
            AbortServer();
        }

        /// <summary>
        /// Mirrors zoom and pan from the after view onto the before view. fixedMode -1 means a
        /// custom zoom shown as text, 0 means fit and selects combo index 0, and any other value is
        /// a percentage: 150 becomes Zoom(1.5). Nothing happens until a target, LUT or filter image
        /// name is set.
        /// </summary>
        private void ImageLater_ZoomChanged(int fixedMode, double left, double top, double width, double height, bool isMouseMove, bool isToogleMode)
        {
            if (string.IsNullOrEmpty(TargetImageName) && string.IsNullOrEmpty(lutImageName) && string.IsNullOrEmpty(filterImageName))
                return;

            if (fixedMode == -1)
            {
                this.cboZoom.Text = Strings.IDS_COMBOX_ITEM_CUSTOM;
            }
            else if (fixedMode == 0)
            {
                this.cboZoom.SelectedIndex = 0;
            }

            if (isMouseMove == true)
            {
                // When the two images differ in pixel size, the after view's displayed size is
                // scaled by the pixel ratio. Example: width 800 with after PixWidth 1000 and
                // before PixWidth 2000 gives scaledWidth = 1600. The offset is then moved left by half
                // the growth, (1600 - 800) / 2 = 400, so both views stay centred on the same
                // point.
                if (ImageBefore.PixWidth != ImageLater.PixWidth || ImageBefore.PixHeight != ImageLater.PixHeight)
                {
                    var scaledWidth = width * ImageBefore.PixWidth / ImageLater.PixWidth;
                    var scaledHeight = height * ImageBefore.PixHeight / ImageLater.PixHeight;

                    var scaledLeft = left - (scaledWidth - width) / 2;
                    var scaledTop = top - (scaledHeight - height) / 2;

                    // Clamping keeps the before image inside its canvas: a smaller image is
                    // centred, and a larger one cannot leave a gap on either side. Example: canvas
                    // 1000 and scaledWidth 1600 allow scaledLeft from -600 to 0, so -700 becomes
                    // -600 and 50 becomes 0. A scaledWidth of 800 always gives (1000 - 800) / 2 =
                    // 100.
                    if (scaledWidth < ImageBefore.canvas.ActualWidth)
                        scaledLeft = (ImageBefore.canvas.ActualWidth - scaledWidth) / 2;
                    else
                    {
                        if (scaledLeft > 0)
                            scaledLeft = 0;
                        else if (scaledLeft < ImageBefore.canvas.ActualWidth - scaledWidth)
                            scaledLeft = ImageBefore.canvas.ActualWidth - scaledWidth;
                    }

                    if (scaledHeight < ImageBefore.canvas.ActualHeight)
                        scaledTop = (ImageBefore.canvas.ActualHeight - scaledHeight) / 2;
                    else
                    {
                        if (scaledTop > 0)
                            scaledTop = 0;
                        else if (scaledTop < ImageBefore.canvas.ActualHeight - scaledHeight)
                            scaledTop = ImageBefore.canvas.ActualHeight - scaledHeight;
                    }

                    // Mouse moves only pan the before view; its size is left unchanged.
                    ImageBefore.UpdateMouseMove(fixedMode, scaledLeft, scaledTop);
                }
                else
                    ImageBefore.UpdateMouseMove(fixedMode, left, top);

            }
            else if (fixedMode == -1 || (fixedMode != 0 && isToogleMode))
            {
                // A custom zoom, or a fixed percentage while toggling, syncs both offset and size,
                // using the same ratio scaling and clamping as the pan branch.
                if (ImageBefore.PixWidth != ImageLater.PixWidth || ImageBefore.PixHeight != ImageLater.PixHeight)
                {
                    var scaledWidth = width * ImageBefore.PixWidth / ImageLater.PixWidth;
                    var scaledHeight = height * ImageBefore.PixHeight / ImageLater.PixHeight;

                    var scaledLeft = left - (scaledWidth - width) / 2;
                    var scaledTop = top - (scaledHeight - height) / 2;

                    if (scaledWidth < ImageBefore.canvas.ActualWidth)
                        scaledLeft = (ImageBefore.canvas.ActualWidth - scaledWidth) / 2;
                    else
                    {
                        if (scaledLeft > 0)

                            scaledLeft = 0;
                        else
                        {
                            if (scaledLeft < ImageBefore.canvas.ActualWidth - scaledWidth)
                                scaledLeft = ImageBefore.canvas.ActualWidth - scaledWidth;
                        }
                    }
                    if (scaledHeight < ImageBefore.canvas.ActualHeight)
                        scaledTop = (ImageBefore.canvas.ActualHeight - scaledHeight) / 2;
                    else
                    {
                        if (scaledTop > 0)
                            scaledTop = 0;
                        else
                        {
                            if (scaledTop < ImageBefore.canvas.ActualHeight - scaledHeight)
                                scaledTop = ImageBefore.canvas.ActualHeight - scaledHeight;
                        }
                    }

                    ImageBefore.SyncZoom(fixedMode, scaledLeft, scaledTop, scaledWidth, scaledHeight);
                }
                else
                    ImageBefore.SyncZoom(fixedMode, left, top, width, height);
            }
            else if (fixedMode == 0)
            {
                // Fit mode refreshes the before view instead of passing any geometry.
                ImageBefore.DoRefresh();
            }
            else
                ImageBefore.Zoom(fixedMode / (double)100);
        }

        /// <summary>
        /// Mirrors the before view onto both after layers, ImageLaterSource and ImageLater, scaling
        /// by the after-to-before pixel ratio, the inverse of ImageLater_ZoomChanged.
        /// </summary>
        private void ImageBefore_ZoomChanged(int fixedMode, double left, double top, double width, double height, bool isMouseMove, bool isToogleMode)
        {
            //更新zoom
            if (fixedMode == -1)
            {
                this.cboZoom.Text = Strings.IDS_COMBOX_ITEM_CUSTOM;
            }
            else if (fixedMode == 0)
            {
                this.cboZoom.SelectedIndex = 0;
            }

            Invoke((Action)(() =>
            {
                //刷新预览
                if (!string.IsNullOrEmpty(PreviewImageName) && ImageModification.IsResized == true)
                {
                    ImageModification.UpdatePreviewImage();
                }

                //是否是移动
                if (fixedMode == -1 || isMouseMove || ImageLater.img.Source == null || (fixedMode != 0 && isToogleMode))
                {

                    // The ratio path runs only when the after view has a source and non-zero pixel
                    // sizes. Otherwise, or when the sizes match, the raw geometry goes to both
                    // layers. An empty after view also forces this sync branch, so it takes the
                    // before view's geometry.
                    if (ImageLater.img.Source != null && ImageLater.PixWidth != 0 && ImageLater.PixHeight != 0)
                    {
                        if ((ImageBefore.PixWidth != ImageLater.PixWidth) || (ImageBefore.PixHeight != ImageLater.PixHeight))
                        {
                            // Example: before 2000 px wide, after 1000 px, width 1600 gives
                            // scaledWidth 800, and scaledLeft = left - (800 - 1600) / 2 = left +
                            // 400, keeping the same centre.
                            var scaledWidth = width * ImageLater.PixWidth / ImageBefore.PixWidth;
                            var scaledHeight = height * ImageLater.PixHeight / ImageBefore.PixHeight;

                            var scaledLeft = left - (scaledWidth - width) / 2;
                            var scaledTop = top - (scaledHeight - height) / 2;

                            if (scaledWidth < ImageLater.canvas.ActualWidth)
                                scaledLeft = (ImageLater.canvas.ActualWidth - scaledWidth) / 2;
                            else
                            {
                                if (scaledLeft > 0)
                                    scaledLeft = 0;
                                else
                                {
                                    if (scaledLeft < ImageLater.canvas.ActualWidth - scaledWidth)
                                        scaledLeft = ImageLater.canvas.ActualWidth - scaledWidth;
                                }
                            }
                            if (scaledHeight < ImageLater.canvas.ActualHeight)
                                scaledTop = (ImageLater.canvas.ActualHeight - scaledHeight) / 2;
                            else
                            {
                                if (scaledTop > 0)
                                    scaledTop = 0;
                                else
                                {
                                    if (scaledTop < ImageLater.canvas.ActualHeight - scaledHeight)
                                        scaledTop = ImageLater.canvas.ActualHeight - scaledHeight;
                                }
                            }

                            // Both after layers get identical geometry, so they stay aligned with
                            // each other.
                            ImageLaterSource.SyncZoom(fixedMode, scaledLeft, scaledTop, scaledWidth, scaledHeight);
                            ImageLater.SyncZoom(fixedMode, scaledLeft, scaledTop, scaledWidth, scaledHeight);
                        }
                        else
                        {
                            ImageLaterSource.SyncZoom(fixedMode, left, top, width, height);
                            ImageLater.SyncZoom(fixedMode, left, top, width, height);
                        }
                    }
                    else
                    {
                        ImageLaterSource.SyncZoom(fixedMode, left, top, width, height);
                        ImageLater.SyncZoom(fixedMode, left, top, width, height);
                    }
                }
                else if (fixedMode == 0)
                {
                    ImageLaterSource.DoRefresh();
                    ImageLater.DoRefresh();
                }
                else
                {
                    // A percentage such as 200 becomes a factor of 2.0 on both layers.
                    ImageLaterSource.Zoom(fixedMode / (double)100);
                    ImageLater.Zoom(fixedMode / (double)100);
                }
            }));
        }

        private void FilterListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Bindings on EffectValue are refreshed first, so they update even when ChangeFilter
            // returns early.
            OnPropertyChanged("EffectValue");

            ChangeFilter();
        }

        /// <summary>
        /// Does nothing without a selected filter or a loaded source image. The selected Id string
        /// is converted to an ImageProcessType and passed to Do. Two analytics events follow, one
        /// generic and one naming the filter.
        /// </summary>
        private void ChangeFilter()
		{
            if (FilterListBox.SelectedIndex < 0)
                return;

            if (string.IsNullOrEmpty(sourceImageName))
                return;

            //取消lut滤镜
            CancelLUTApply();

            Filter item = FilterListBox.SelectedItem as Filter;
            if (item != null)
            {
                int type = Convert.ToInt32(item.Id);

                Do((ZenroRen.ImageProcessType)type);

                GAnalyticsHelper.TrackLevelTwoEvent("Main screen", "General", "Apply any filter");
                string eventName = "Apply " + item.FilterName;
                GAnalyticsHelper.TrackLevelThreeEvent("Main screen", "General", eventName);
            }
        }
        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
            // windowShowMode records the state set by the title buttons: 0 after restore, 1 after
            // minimize, 2 after maximize.
            windowShowMode = 1;
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// SystemParameters.WorkArea is the primary display's area without the taskbar, so the cap
        /// applies only when the cursor is on the primary screen; elsewhere the limits are removed.
        /// The zoom button is then swapped for the restore button.
        /// </summary>
        private void btnZoom_Click(object sender, RoutedEventArgs e)
        {
            if (System.Windows.Forms.Screen.FromPoint(System.Windows.Forms.Cursor.Position).Primary)
            {
                this.MaxHeight = SystemParameters.WorkArea.Height;
                this.MaxWidth = SystemParameters.WorkArea.Width;
            }
            else
            {
                this.MaxHeight = Double.PositiveInfinity;
                this.MaxWidth = Double.PositiveInfinity;
            }

            windowShowMode = 2;

            this.WindowState = System.Windows.WindowState.Maximized;
            this.btnZoom.Visibility = Visibility.Collapsed;
            this.btnRestore.Visibility = Visibility.Visible;

            GAnalyticsHelper.TrackLevelTwoEvent("Main screen", "General", "Zoom");
        }
        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            // The limits set by btnZoom_Click are cleared before restoring, so the normal window
            // can be resized freely.
            this.MaxHeight = Double.PositiveInfinity;
            this.MaxWidth = Double.PositiveInfinity;

            WindowState = System.Windows.WindowState.Normal;

            windowShowMode = 0;

            this.btnRestore.Visibility = Visibility.Collapsed;
            this.btnZoom.Visibility = Visibility.Visible;
        }
        private void TitleBar_MouseMove(object sender, MouseEventArgs e)
        {

        }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Tells a double-click from a drag with counter i. Each press increments i and starts a
        /// new 300 ms timer that resets it to 0. Example: two presses within 300 ms make i 2, which
        /// toggles between maximized and normal; a single press leaves i at 1 and starts DragMove.
        /// </summary>
        private void TitleBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            i++;
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = new System.TimeSpan(0, 0, 0, 0, 300);
            timer.Tick += (object s, EventArgs e1) =>
            {
                timer.IsEnabled = false;
                i = 0;
            };
            timer.IsEnabled = true;

            if (i % 2 == 0)
            {
                timer.IsEnabled = false;
                i = 0;
                if (WindowState == WindowState.Maximized)
                    btnRestore_Click(sender, e);
                else
                    btnZoom_Click(sender, e);
            }
            else
            {
                DragMove();
                // Marking the press handled keeps it from reaching other handlers after the drag.
                e.Handled = true;
            }
        }

        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
        }

        private void BtnImport_Click(object sender, RoutedEventArgs e)
        {
            // The HEIC failure flag is reset before each fresh import. The first-open button hides
            // only when the first picture loaded.
            heicImageLoadFailed = false;
            if (ImportFiles())
            {
                btnFirstOpen.Visibility = Visibility.Hidden;
            }
            GAnalyticsHelper.TrackLevelOneEvent("Main screen", "General", "Open File");
        }

        private void btnFirstOpen_Click(object sender, RoutedEventArgs e)
        {
            // Same flow as BtnImport_Click; only the analytics event name differs.
            heicImageLoadFailed = false;
            if (ImportFiles())
            {
                btnFirstOpen.Visibility = Visibility.Hidden;
            }
            GAnalyticsHelper.TrackLevelOneEvent("Main screen", "General", "Select Picture");
        }

        /// <summary>
        /// Both branches build the same shape: a combined image-files entry whose pattern list is
        /// the first helper result, then the second helper result after a pipe. For Windows 10 and
        /// later the helper's first argument is true.
        /// </summary>
        private string GetFilterString()
        {
            string result = "";
            string imageFilter = "";
            string heicFilter = "";

            // Windows versions before 10 get a filter string built with false as the first
            // argument to CalmeVanHelper. The first part of the result is the combined "image files"
            // entry and the rest is appended after "|".
            if (System.Environment.OSVersion.Version.Major < 10)
            {
                heicFilter = CalmeVanHelper.GetFilterString(false, true);
                imageFilter = CalmeVanHelper.GetFilterString(false, false);
                result = Strings.IDS_IMAGE_FILES + "(" + heicFilter + ")|" + imageFilter;
            }
            else
            {
                heicFilter = CalmeVanHelper.GetFilterString(true, true);
                imageFilter = CalmeVanHelper.GetFilterString(true, false);
                result = Strings.IDS_IMAGE_FILES + "(" + heicFilter + ")|" + imageFilter; 
            }

            return result;
        }

        /// <summary>
        /// Shows a multi-select open dialog starting in the last folder and passes all chosen
        /// names, plus the focused FileName, to the array overload. Cancelling returns false. An
        /// exception clears lastOpenFilePath, so the next dialog falls back to its default folder.
        /// </summary>
        private bool ImportFiles()
        {
            loadImageFailed = false;
            try
            {
                OpenFileDialog dialog = new OpenFileDialog();
                dialog.InitialDirectory = lastOpenFilePath;

                dialog.Filter = GetFilterString();
                dialog.Multiselect = true;
                dialog.RestoreDirectory = true;
                if (dialog.ShowDialog() == true)
                {
                    lastOpenFilePath = Path.GetDirectoryName(dialog.FileName);
                    return ImportFiles(dialog.FileNames, dialog.FileName);
                }
            }
            catch (Exception ex)
            {
                lastOpenFilePath = "";
                MHStackTrace.Instance.Trace(ex);
            }

            return false;
        }

        /// <summary>
        /// Rejects the whole batch if it would exceed MaxFileCount, reporting the requested count,
        /// the limit and the room left. With a limit of 100 and 95 thumbnails, 10 new files fail
        /// and the message offers 5. Only when the list is empty is file imported at once, and the
        /// return value is that import's result; otherwise it is false even though thumbnails still
        /// load.
        /// </summary>
        private bool ImportFiles(string[] files, string file)
        {
            var count = files.Count();

            int existCount = ListThumbnail.Items.Count;
            int canFileCount = MaxFileCount - existCount;
            if (existCount + count > MaxFileCount)
            {
                string message = string.Format(Strings.IDS_LIMIT_AMOUNT, count, MaxFileCount, canFileCount);
                MessageBox.Show(message);
                return false;
            }

            bool selection = false;
            string fileToSelect = null;
            if (existCount == 0)
            {
                CurrentSelectedImage = "";
                selection = Import(file);

                if (!selection)
                {
                    loadImageFailed = true;
                }
                else
                {
                    // Raise ListThumbnail event to refresh image on early import.
                    fileToSelect = file;
                }
            }

            // Thumbnails load on a pool task, and a failure is traced without stopping the
            // reselection step. That step runs through Invoke and sets the item only if nothing
            // was selected meanwhile, which raises ListThumbnail_SelectionChanged for the first
            // file.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    LoadThumbnail(files);
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                }

                if (!string.IsNullOrEmpty(fileToSelect))
                {
                    Invoke((Action)(() =>
                    {
                        if (ListThumbnail.SelectedItem == null)
                        {
                            var firstItem = ListThumbnail.Items.OfType<Thumbnail>().FirstOrDefault((item) =>
                            {
                                return item.FileName == fileToSelect;
                            });

                            if (firstItem != null)
                            {
                                ListThumbnail.SelectedItem = firstItem;
                            }
                        }
                    }));
                }
            });

            return selection;
        }

        /// <summary>
        /// Builds a file name in parentPath from the selected image's title and ext, adding _1 to
        /// _999 when the plain name is taken. Example: if photo.jpg and photo_1.jpg exist, the
        /// result is photo_2.jpg. If every suffix up to 999 exists, the empty string is returned.
        /// </summary>
        private string GetSaveFileName(string parentPath, string ext)
        {
            string fileName = "";
            string title = Path.GetFileNameWithoutExtension(currentSelectedImage);
            string tempName = title + ext;
            if (File.Exists(parentPath + "\\" + tempName))
            {
                for (int index = 1; index < 1000; index++)
                {
                    tempName = title + "_" + index + ext;
                    if (!File.Exists(parentPath + "\\" + tempName))
                    {
                        fileName = tempName;
                        break;
                    }
                }
            }
            else
            {
                fileName = tempName;
            }

            return fileName;
        }
    }
}
