/*
 * Scans folder trees for image files and runs native tagging and text-recognition engines on them
 * through handles held in a shared scanner. GetAllImages walks a tree depth-first, skipping system
 * folders and small files, and hands each supported path to a caller's callback. Before detection,
 * CreateEngine, or InitEngine (which calls it when the tag engine handle is zero), must obtain the
 * native handles and load label resources. InitEngine then loads the models chosen by
 * SetEngineType. OpenFile returns a file handle that DetectByHandle, DetectTextByHandle, GetImage
 * and DrawImage take, and FreeCurrentImage closes it; DestroyEngine closes all engine handles.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.IO;
using Microsoft.Win32;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Drawing;

namespace BraveRex
{
    public class ImageScanner
    {
        private const Int32 MAX_PATH = 260;
        /// <summary>
        /// Capacity in characters of each StringBuilder passed to the native label calls; the same
        /// value is passed as the buffer size so the native side knows how much it may write.
        /// </summary>
        private const Int32 tagLabelSize = 260;
        /// <summary>
        /// Subkey opened under HKEY_CURRENT_USER by IsUseTestModel, GetTestModelBaseScore and
        /// GetModelType to read per-user settings.
        /// </summary>
        private const string AITagRegistryKey = @"Software\Ellemex\BraveRex 2026\";
        private Int32 prevDetectLanguage = -1;
        private IntPtr fileHandle = IntPtr.Zero;

        public enum AIEngineType
        {
            AITag = 0,
            AIText = 1,
            AIBoth = 2,
            AIDefault = 3
        }
        /// <summary>
        /// Set by SetEngineType and read by InitEngine to decide which models to load; the default
        /// loads only the tag model, and AIDefault matches neither branch there, so nothing is
        /// loaded.
        /// </summary>
        private AIEngineType aiEngineType = AIEngineType.AITag;

        /// <summary>
        /// Native handles obtained by CreateEngine; IntPtr.Zero means not yet created or already
        /// closed by DestroyEngine, and every lazy-create test relies on that.
        /// </summary>
        IntPtr aiTagEngineHandle = IntPtr.Zero;
        IntPtr aiTextEngineHandle = IntPtr.Zero;
        IntPtr aiTagResourceHandle = IntPtr.Zero;
        IDictionary<String, AITAG> imageTags = new System.Collections.Generic.Dictionary<String, AITAG>();
        /// <summary>
        /// Compared case-insensitively with Path.GetExtension output by IsSupported, so each entry
        /// must keep its leading dot.
        /// </summary>
        public readonly String[] Extensions = { ".jpg", ".png", ".jpeg", ".jpe", ".tif", ".tiff", ".bmp", ".heic" };

        /// <summary>
        /// Created eagerly; the constructor is public too, so other instances with their own engine
        /// handles can still be made.
        /// </summary>
        private static ImageScanner instance = new ImageScanner();
        public static ImageScanner Instance
        {
            get { return instance; }
        }

        public ImageScanner()
        {

        }

        public IntPtr AIEngineHandle
        {
            get { return aiTagEngineHandle; }
        }

        /// <summary>
        /// Returns false to tell callers to stop, which happens when abort is set or the callback
        /// returns true. It returns true when a folder is finished, skipped as a system folder,
        /// unreadable (any exception is swallowed so sibling folders still get scanned) or the
        /// trial quota is used up. leftNumber is tested only when isTrial is set, but drops by one
        /// for each supported file the callback accepts. With leftNumber 3 and five images, three
        /// are passed on and the walk ends returning true.
        /// </summary>
        public bool GetAllImages(Func<String, Boolean> callback, String path, Boolean abort, bool isTrial, ref int leftNumber)
        {
            if (IsSystemFolder(path))
            {
                return true;
            }
            try
            {
                DirectoryInfo directory = new DirectoryInfo(path);
                // Both arrays are read before any callback runs, and the files of a folder are
                // handled before any of its subfolders.
                FileInfo[] files = directory.GetFiles();
                DirectoryInfo[] folders = directory.GetDirectories();

                foreach (FileInfo file in files)
                {
                    if (abort) return false;
                    if (isTrial && leftNumber <= 0)
                    {
                        return true;
                    }
                    // The setting is in kilobytes and the test is inclusive: with
                    // IgnoreSmallFileSize 50 the limit is 51200 bytes, so a file of exactly 51200
                    // bytes is skipped. Skipped files do not count against leftNumber.
                    if (BraveRex.Properties.Settings.Default.IgnoreSmallFile)
                    {
                        if (file.Length <= BraveRex.Properties.Settings.Default.IgnoreSmallFileSize * 1024)
                        {
                            continue;
                        }
                    }
                    if (IsSupported(file.FullName))
                    {
                        // A true return from the callback means stop; that file is not counted
                        // against leftNumber.
                        if (callback(file.FullName))
                            return false;
                        leftNumber--;
                    }
                }

                foreach (DirectoryInfo folder in folders)
                {
                    if (abort) return false;
                    if (isTrial && leftNumber <= 0)
                    {
                        return true;
                    }
                    // A false from any subfolder unwinds the whole recursion; leftNumber is passed
                    // by ref so one trial count is shared across all levels.
                    if (!GetAllImages(callback, folder.FullName, abort, isTrial, ref leftNumber))
                        return false;
                }
            }
            catch (Exception)
            { }

            return true;
        }

        // check if path is system folder
        private bool IsSystemFolder(string path)
        {
            // make sure the Ellemex folder is bypassed
            string folder_to_exclude = BraveRexHelper.GetEllemexMediaHome2026Path();
            // An empty home path skips the exemption; otherwise its last 13 characters are cut
            // off, so a 40-character path keeps its first 27, and any path containing that shorter
            // text is not treated as a system folder.
            if (folder_to_exclude.Length > 0)
            {
                folder_to_exclude = folder_to_exclude.Substring(0, folder_to_exclude.Length - 13);
                // This exemption wins over every system-folder test below, so media under an
                // Ellemex folder inside, for example, Program Files is still scanned.
                if (path.Contains(folder_to_exclude))
                {
                    return false;
                }
            }

            // check if path in admin tools, application data, program files, media start menu, etc.
            string system_folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.AdminTools);
            // GetFolderPath returns an empty string for a folder that does not exist on this
            // machine, and Contains("") is true for every path, so the length guard keeps such a
            // folder from excluding everything. Each test is a case-sensitive substring check
            // anywhere in path, not a prefix check, so C:\Windows also matches
            // C:\WindowsApps\Data.
            if ((system_folder.Length > 0) && path.Contains(system_folder))
            {
                return true;
            }
            system_folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            if ((system_folder.Length > 0) && path.Contains(system_folder))
            {
                return true;
            }
            system_folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonAdminTools);
            if ((system_folder.Length > 0) && path.Contains(system_folder))
            {
                return true;
            }
            system_folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            if ((system_folder.Length > 0) && path.Contains(system_folder))
            {
                return true;
            }
            system_folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonProgramFiles);
            if ((system_folder.Length > 0) && path.Contains(system_folder))
            {
                return true;
            }
            system_folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonProgramFilesX86);
            if ((system_folder.Length > 0) && path.Contains(system_folder))
            {
                return true;
            }
            system_folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonPrograms);
            if ((system_folder.Length > 0) && path.Contains(system_folder))
            {
                return true;
            }
            system_folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonStartMenu);
            if ((system_folder.Length > 0) && path.Contains(system_folder))
            {
                return true;
            }
            system_folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonStartup);
            if ((system_folder.Length > 0) && path.Contains(system_folder))
            {
                return true;
            }
            system_folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Cookies);
            if ((system_folder.Length > 0) && path.Contains(system_folder))
            {
                return true;
            }
            system_folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Fonts);
            if ((system_folder.Length > 0) && path.Contains(system_folder))
            {
                return true;
            }
            system_folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.History);
            if ((system_folder.Length > 0) && path.Contains(system_folder))
            {
                return true;
            }
            system_folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.InternetCache);
            if ((system_folder.Length > 0) && path.Contains(system_folder))
            {
                return true;
            }
            system_folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
            if ((system_folder.Length > 0) && path.Contains(system_folder))
            {
                return true;
            }
            system_folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles);
            if ((system_folder.Length > 0) && path.Contains(system_folder))
            {
                return true;
            }
            system_folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFilesX86);
            if ((system_folder.Length > 0) && path.Contains(system_folder))
            {
                return true;
            }
            system_folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Programs);
            if ((system_folder.Length > 0) && path.Contains(system_folder))
            {
                return true;
            }
            system_folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Resources);
            if ((system_folder.Length > 0) && path.Contains(system_folder))
            {
                return true;
            }
            system_folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.SendTo);
            if ((system_folder.Length > 0) && path.Contains(system_folder))
            {
                return true;
            }
            system_folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.StartMenu);
            if ((system_folder.Length > 0) && path.Contains(system_folder))
            {
                return true;
            }
            system_folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Startup);
            if ((system_folder.Length > 0) && path.Contains(system_folder))
            {
                return true;
            }
            system_folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.System);
            if ((system_folder.Length > 0) && path.Contains(system_folder))
            {
                return true;
            }
            system_folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.SystemX86);
            if ((system_folder.Length > 0) && path.Contains(system_folder))
            {
                return true;
            }
            system_folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Windows);
            if ((system_folder.Length > 0) && path.Contains(system_folder))
            {
                return true;
            }
            // Reached only when none of the listed folders occurs in path, so the folder is
            // scanned.
            return false;
        }

        /// <summary>
        /// Only records the choice; it takes effect at the next InitEngine call.
        /// </summary>
        public void SetEngineType(AIEngineType nEngineType)
        {
            aiEngineType = nEngineType;
        }

        Int32 detectLanguage = 0;
        /// <summary>
        /// Stored for InitEngine, which reads it when text models are loaded.
        /// </summary>
        public void SetDetectLanguage(Int32 nLanguage)
        {
            detectLanguage = nLanguage;
        }

        /// <summary>
        /// Each of the three handles is created only while it is still zero, so calling this again
        /// keeps existing engines and fills in any that are zero. It returns true unless an
        /// exception is thrown, even if a native create gave back zero; exceptions are traced and
        /// give false.
        /// </summary>
        public Boolean CreateEngine()
        {
            try
            {
                if (aiTextEngineHandle == IntPtr.Zero)
                {
                    aiTextEngineHandle = AITextEngineProxy.AIText_Create();
                }

                if (aiTagEngineHandle == IntPtr.Zero)
                {
                    aiTagEngineHandle = AITagEngineProxy.AITag_Create();
                }

                if (aiTagResourceHandle == IntPtr.Zero)
                {
                    aiTagResourceHandle = TagResource.TagResourceProxy.Tag_Create();
                }

                // Label and resource files are read from the executable's own folder, so they must
                // sit beside the program; they are loaded on every call, even when the resource
                // handle already existed.
                if (aiTagResourceHandle != IntPtr.Zero)
                {
                    String directoryPath = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName) + "\\";
                    string tagLabel = directoryPath + "TagLabel.enc";
                    TagResource.TagResourceProxy.Tag_LoadLabel(aiTagResourceHandle, tagLabel);
                    String lang = directoryPath + "TagResource.enc";
                    TagResource.TagResourceProxy.Tag_LoadResource(aiTagResourceHandle, lang);

                    // Check MUI enabled or not and set Back-End corresponding language
                    if (!EllemexSXS.IsMUIEnabled(App.generation, App.productLine))
                    {
                        // Without MUI the product family's language is the default label language;
                        // with MUI the current UI culture name, such as en-US, is used instead.
                        String family_language = EllemexSXS.GetFamilyLanguage(App.generation, App.productLine);
                        TagResource.TagResourceProxy.Tag_SetDefaultLanguage(aiTagResourceHandle, family_language);
                    }
                    else
                    {
                        TagResource.TagResourceProxy.Tag_SetDefaultLanguage(aiTagResourceHandle, System.Globalization.CultureInfo.CurrentUICulture.ToString());
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
            }

            return false;
        }

        /// <summary>
        /// Appends to items rather than replacing its contents, so callers wanting only the labels
        /// should pass an empty list. Indexes run from 0 up to the count the resource reports, each
        /// read into a fresh buffer.
        /// </summary>
        public void GetAllTagLabels(List<String> items)
        {
            Int32 nTagCount = TagResource.TagResourceProxy.Tag_GetTagCount(aiTagResourceHandle);
            for (Int32 i = 0; i < nTagCount; i++)
            {
                StringBuilder strTagLabel = new StringBuilder(tagLabelSize);
                TagResource.TagResourceProxy.Tag_GetTagLabel(aiTagResourceHandle, i, strTagLabel, tagLabelSize);
                items.Add(strTagLabel.ToString());
            }
        }

        /// <summary>
        /// Null or empty names and names without an extension give false, since Path.GetExtension
        /// then returns an empty string that matches no entry. Matching ignores case, so photo.JPG
        /// is accepted.
        /// </summary>
        public Boolean IsSupported(string fileName)
        {
            if (String.IsNullOrEmpty(fileName))
                return false;
            var ext = Path.GetExtension(fileName);

            // if HEIC but Windows version is before Windows 10 then return false
            if ((String.Compare(ext, ".heic", true) == 0) && (Environment.OSVersion.Version.Major < 10))
            {
                return false;
            }

            if (Extensions.Any(extension => extension.Equals(ext, StringComparison.OrdinalIgnoreCase)))
                return true;

            return false;
        }

        // Allows testers to use a test model to verify a new model
        public Boolean IsUseTestModel()
        {
            // The value may be stored as a string or a DWORD; either way its text must be exactly
            // "1" for true, so "01" or "true" give false. A missing key or value, or any registry
            // error, also gives false.
            try
            {
                RegistryKey aiTagRegKey = Registry.CurrentUser.OpenSubKey(AITagRegistryKey);
                if (aiTagRegKey != null)
                {
                    var tagUeTestModel = aiTagRegKey.GetValue("UseTestModel");
                    if (tagUeTestModel != null)
                    {
                        return (tagUeTestModel.ToString() == "1");
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Returns 50 when the key or value is missing or reading fails. A value that is present
        /// but not an integer, such as "high", leaves TryParse's 0 and returns 0, not 50.
        /// </summary>
        public Int32 GetTestModelBaseScore()
        {
            try
            {
                RegistryKey aiTagRegKey = Registry.CurrentUser.OpenSubKey(AITagRegistryKey);
                if (aiTagRegKey != null)
                {
                    var testModelBaseScore = 0;
                    var tagTestModelBaseScore = aiTagRegKey.GetValue("TestModelBaseScore");
                    if (tagTestModelBaseScore != null)
                    {
                        Int32.TryParse(tagTestModelBaseScore.ToString(), out testModelBaseScore);
                        return (testModelBaseScore);
                    }
                }
            }
            catch (Exception)
            {
            }
            return 50;
        }

        // 0: for CPU   1: for Intel VPU(MYRIAD)
        public Int32 GetModelType()
        {
            // Registry Key located at HKEY_CURRENT_USER
            RegistryKey nAITagRegKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(AITagRegistryKey);
            // Only a value whose text is exactly "1" selects 1; any other value, or a missing key
            // or value, gives 0. There is no try block here, unlike the two readers above, so a
            // registry exception reaches the caller.
            if (nAITagRegKey != null)
            {
                var nTagModelType = nAITagRegKey.GetValue("ModelType");
                if (nTagModelType != null)
                {
                    return (nTagModelType.ToString() == "1" ? 1 : 0);
                }
            }

            return 0;
        }

        /// <summary>
        /// The model type is read on every call, so a registry change takes effect at the next
        /// initialization. The return value reflects only AITag_Init; the text init calls return
        /// nothing that is looked at, so AIText alone gives true, and AIDefault loads nothing and
        /// also gives true.
        /// </summary>
        public Boolean InitEngine()
        {
            Boolean result = true;

            String directoryPath = Process.GetCurrentProcess().MainModule.FileName;
            directoryPath = Path.GetDirectoryName(directoryPath) + "\\";

            // Only the tag handle is tested, but CreateEngine fills in any zero handle, so the
            // text engine and resource handles are created at the same time.
            if (aiTagEngineHandle == IntPtr.Zero)
            {
                this.CreateEngine();
            }

            Int32 nModelType = this.GetModelType();
            if (aiEngineType == AIEngineType.AITag || aiEngineType == AIEngineType.AIBoth)
            {
                // The tag model is an .xml configuration and .bin weight pair under model\tag
                // beside the executable.
                string tagConfigPath = directoryPath + "model\\tag\\tag.xml";
                string tagWeightPath = directoryPath + "model\\tag\\tag.bin";
                result = AITagEngineProxy.AITag_Init(aiTagEngineHandle, tagConfigPath, tagWeightPath, 1, nModelType);
            }

            if (aiEngineType == AIEngineType.AIText || aiEngineType == AIEngineType.AIBoth)
            {
                String detectModelFileName = "detection";
                String recognitionModelFileName = "recognition";
                switch (detectLanguage)
                {
                    case 0:
                        break;
                    case 1:
                        break;
                    case 2:
                        break;
                    default:
                        break;
                }
                // Text detection and recognition each load their own .xml and .bin pair from
                // model\text beside the executable.
                string txtConfigPath = directoryPath + "model\\text\\" + detectModelFileName + ".xml";
                string txtWeightPath = directoryPath + "model\\text\\" + detectModelFileName + ".bin";
                string ocrConfigPath = directoryPath + "model\\text\\" + recognitionModelFileName + ".xml";
                string ocrWeightPath = directoryPath + "model\\text\\" + recognitionModelFileName + ".bin";
                AITextEngineProxy.AIText_InitDetection(aiTextEngineHandle, txtConfigPath, txtWeightPath, nModelType, 1280, 768);
                AITextEngineProxy.AIText_InitRecognition(aiTextEngineHandle, ocrConfigPath, ocrWeightPath, nModelType);
            }

            return result;
        }

        /// <summary>
        /// Each handle is zeroed after closing, so a repeated call does nothing and a later
        /// CreateEngine or InitEngine creates fresh engines.
        /// </summary>
        public void DestroyEngine()
        {
            if (aiTextEngineHandle != IntPtr.Zero)
            {
                AITextEngineProxy.AIText_Close(aiTextEngineHandle);
                aiTextEngineHandle = IntPtr.Zero;
            }

            if (aiTagEngineHandle != IntPtr.Zero)
            {
                AITagEngineProxy.AITag_Close(aiTagEngineHandle);
                aiTagEngineHandle = IntPtr.Zero;
            }

            if (aiTagResourceHandle != IntPtr.Zero)
            {
                TagResource.TagResourceProxy.Tag_Close(aiTagResourceHandle);
                aiTagResourceHandle = IntPtr.Zero;
            }
        }

        /// <summary>
        /// The device name passed to the tag engine follows GetModelType, CPU for 0 and MYRIAD
        /// otherwise, and the returned text is prefixed CPU: or VPU: to match. The buffer holds up
        /// to 260 characters.
        /// </summary>
        public String GetMetric()
        {
            // CPU METRIC
            Int32 nTagModelType = this.GetModelType();

            StringBuilder strTagMetric = new StringBuilder(260);
            String CPUORVPU = String.Empty;
            if (nTagModelType == 0)
            {
                AITagEngineProxy.AITag_GetMetric(aiTagEngineHandle, "CPU", strTagMetric, 260);
                CPUORVPU = "CPU: " + strTagMetric.ToString();
            }
            else
            {
                AITagEngineProxy.AITag_GetMetric(aiTagEngineHandle, "MYRIAD", strTagMetric, 260);
                CPUORVPU = "VPU: " + strTagMetric.ToString();
            }

            return CPUORVPU;
        }

        public Int32 GetCPUUsage()
        {
            return AITagEngineProxy.AITag_GetCPUUsage(aiTagEngineHandle);
        }

        /// <summary>
        /// Null gives null. Otherwise the bitmap is copied, the copy is encoded as BMP into memory
        /// and decoded as a WPF BitmapImage; the stream is rewound first because Save leaves its
        /// position at the end, where nothing would be read.
        /// </summary>
        private ImageSource ConvertBitmapToImageSource(Bitmap imgToConvert)
        {
            if (imgToConvert == null)
                return null;

            Bitmap imgMemory = new Bitmap(imgToConvert);
            var ms = new MemoryStream();
            imgMemory.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
            var ImageSourceValue = new BitmapImage();
            ImageSourceValue.BeginInit();
            ms.Seek(0, SeekOrigin.Begin);
            ImageSourceValue.StreamSource = ms;
            ImageSourceValue.EndInit();
            return ImageSourceValue;
        }

        /// <summary>
        /// Renders the image behind a handle from OpenFile into the native window PreviewWindow.
        /// </summary>
        public void DrawImage(IntPtr PreviewWindow, IntPtr tagFileHandle)
        {
            AIEngineProxy.AI_DrawImage(tagFileHandle, PreviewWindow);
        }

        /// <summary>
        /// Wraps the pixels the engine reports as a 24-bit BGR BitmapSource. Stride is cols ×
        /// channel and buffer size stride × rows: a 640×480 image with 3 channels gives stride 1920
        /// and 921600 bytes. Any exception returns null.
        /// </summary>
        public ImageSource GetImage(IntPtr tagFileHandle)
        {
            try
            {
                PHOTOINFO photoinfo = new PHOTOINFO();
                AIEngineProxy.AI_GetPhotoInfo(tagFileHandle, ref photoinfo);

                return BitmapSource.Create(photoinfo.cols, photoinfo.rows, 0, 0, PixelFormats.Bgr24, null, photoinfo.handle,
                        photoinfo.cols * photoinfo.channel * photoinfo.rows, photoinfo.cols * photoinfo.channel);
            }
            catch (Exception)
            {

            }

            return null;
        }

        /// <summary>
        /// A zero handle is ignored; otherwise the native file opened by OpenFile is closed.
        /// </summary>
        public void FreeCurrentImage(IntPtr tagFileHandle)
        {
            if (tagFileHandle != IntPtr.Zero)
            {
                AIEngineProxy.AI_CloseFile(tagFileHandle);
                tagFileHandle = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Returns the native file handle that DetectByHandle, DetectTextByHandle, GetImage and
        /// DrawImage take; FreeCurrentImage closes it.
        /// </summary>
        public IntPtr OpenFile(string fileName)
        {
            return AIEngineProxy.AI_OpenFile(fileName);
        }

        /// <summary>
        /// Sum of wall-clock time spent in tag detection across DetectByHandle calls; nothing in
        /// this class resets it, so callers set it to zero to start a new measurement.
        /// </summary>
        public TimeSpan TotalDetectTime
        {
            get;
            set;
        }

        /// <summary>
        /// Runs tag detection once and turns the engine's three results into Tag objects in the
        /// engine's order. Each label is upper-cased with the current culture and looked up for a
        /// display name, falling back to the raw label when the lookup is empty. A tag is
        /// preselected only for a score above 50, so 51 is selected and 50 is not.
        /// </summary>
        public Tuple<Tag, Tag, Tag> DetectByHandle(IntPtr tagFileHandle)
        {
            AITAG aitag = new AITAG();

            // Timing covers only the native detection call, not the label lookups that follow.
            DateTime detectStart = DateTime.Now;
            AITagEngineProxy.AITag_DetectTagEx(aiTagEngineHandle, tagFileHandle, ref aitag);
            TotalDetectTime += (DateTime.Now - detectStart);

            StringBuilder tagLabel1 = new StringBuilder(tagLabelSize);
            StringBuilder tagLabel2 = new StringBuilder(tagLabelSize);
            StringBuilder tagLabel3 = new StringBuilder(tagLabelSize);
            TagResource.TagResourceProxy.Tag_GetTagLabel(aiTagResourceHandle, aitag.tag1, tagLabel1, tagLabelSize);
            TagResource.TagResourceProxy.Tag_GetTagLabel(aiTagResourceHandle, aitag.tag2, tagLabel2, tagLabelSize);
            TagResource.TagResourceProxy.Tag_GetTagLabel(aiTagResourceHandle, aitag.tag3, tagLabel3, tagLabelSize);

            String detectLabelID = tagLabel1.ToString().ToUpper(System.Globalization.CultureInfo.CurrentCulture);
            String detectLabel = this.GetTagByID(detectLabelID);
            if (string.IsNullOrEmpty(detectLabel))
            {
                detectLabel = tagLabel1.ToString();
            }
            String detectLabelID2 = tagLabel2.ToString().ToUpper(System.Globalization.CultureInfo.CurrentCulture);
            String detectLabel2 = this.GetTagByID(detectLabelID2);
            if (string.IsNullOrEmpty(detectLabel2))
            {
                detectLabel2 = tagLabel2.ToString();
            }
            String detectLabelID3 = tagLabel3.ToString().ToUpper(System.Globalization.CultureInfo.CurrentCulture);
            String detectLabel3 = this.GetTagByID(detectLabelID3);
            if (string.IsNullOrEmpty(detectLabel3))
            {
                detectLabel3 = tagLabel3.ToString();
            }

            return new Tuple<Tag, Tag, Tag>(new Tag() { Name = tagLabel1.ToString(), DisplayName = detectLabel, Match = aitag.value1, IsSelected = (aitag.value1 > 50) },
            new Tag() { Name = tagLabel2.ToString(), DisplayName = detectLabel2, Match = aitag.value2, IsSelected = (aitag.value2 > 50) },
            new Tag() { Name = tagLabel3.ToString(), DisplayName = detectLabel3, Match = aitag.value3, IsSelected = (aitag.value3 > 50) });
        }

        // Get the Tag Label with ID
        public String GetTagByID(String tagID)
        {
            // An empty result here is what makes DetectByHandle fall back to the raw label.
            StringBuilder tagLabel = new StringBuilder(tagLabelSize);
            TagResource.TagResourceProxy.Tag_GetTagByID(aiTagResourceHandle, tagID, tagLabel, tagLabelSize);
            return tagLabel.ToString();
        }

        /// <summary>
        /// Gives at most one result: the first entry of detectStrings, in list order, found
        /// anywhere in the recognized text, ignoring case. With OCR text Grand Opening and the list
        /// open, grand, the result holds open, the search string rather than the recognized text.
        /// The text read back is limited to 1024 characters.
        /// </summary>
        public List<TEXTRESULT> DetectTextByOCR(String imgFileName, List<String> detectStrings)
        {
            List<TEXTRESULT> foundTextList = new List<TEXTRESULT>();

            Int32 MaxOCRResultLen = 1024;
            StringBuilder ocrDetectResult = new StringBuilder(MaxOCRResultLen);
            DrateBex.DrateBexProxy.OCR_SetImage(aiTextEngineHandle, imgFileName);
            DrateBex.DrateBexProxy.OCR_GetResultText(aiTextEngineHandle, ocrDetectResult, MaxOCRResultLen);

            TEXTRESULT textResult = new TEXTRESULT();
            var foundText = detectStrings.FirstOrDefault(item => ocrDetectResult.ToString().IndexOf(item, StringComparison.InvariantCultureIgnoreCase) >= 0);
            if (foundText != null)
            {
                textResult.szText = foundText.ToString();
                foundTextList.Add(textResult);
            }

            return foundTextList;
        }

        /// <summary>
        /// Each recognized text region is checked against detectStrings; on a match its szText is
        /// replaced by the search string, and a search string already in the list, ignoring case,
        /// is not added again. With regions SALE 50% and Big sale and the single search string
        /// sale, both match but only one entry, sale, is returned, carrying the first region's
        /// other fields.
        /// </summary>
        public List<TEXTRESULT> DetectTextByHandle(IntPtr tagFileHandle, List<String> detectStrings)
        {
            List<TEXTRESULT> foundTextList = new List<TEXTRESULT>();
            AITextEngineProxy.AIText_DetectEx(aiTextEngineHandle, tagFileHandle);
            Int32 nTextCount = AITextEngineProxy.AIText_GetResultCount(aiTextEngineHandle);
            for (Int32 i = 0; i < nTextCount; i++)
            {
                TEXTRESULT textResult = new TEXTRESULT();
                AITextEngineProxy.AIText_GetResultByIndex(aiTextEngineHandle, i, ref textResult);

                var foundText = detectStrings.FirstOrDefault(item => textResult.szText.IndexOf(item, StringComparison.InvariantCultureIgnoreCase) >= 0);
                if (foundText != null)
                {
                    textResult.szText = foundText.ToString();
                    if (!foundTextList.Exists(t => string.Compare(t.szText, textResult.szText, true) == 0))
                    {
                        foundTextList.Add(textResult);
                    }
                }
            }

            return foundTextList;
        }

    }
}
