/*
 * Turns an edit title into the data a host stores, and writes debug dumps. SaveTitle takes the
 * title's active-mode item from EditingSolution.Manager and serializes the whole title through
 * SerializeTitle into an EditingProject. That project is XML-serialized and compressed to the
 * NVStream string that EditingLoader later decompresses and deserializes. SaveTitle also fills in
 * options, view mode, slideshow flag, menu id and object count. SerializeTitle records the active
 * mode as the configuration's last project mode. DumpTitle writes the current title's XML to the
 * debug folder, and DumpMovieTheme writes three PNG thumbnails of the current timeline into a
 * per-theme folder.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using SelleVan.AssetsManager;
using SelleVan.Movie.Interface;
using SelleVan.Common;
using SelleVan.MovieOption.Interface;
using SelleVan.Editing.Interface;
using SelleVan.MovieOption;
using SelleVan.Editing.Serialization;
using System.Diagnostics;
using System.Collections.Generic;

namespace SelleVan.Editing
{
    public class EditingSaver
    {
        /// <summary>
        /// Fills info from the active mode's item. It returns false when the title cannot be
        /// serialized; when the id is unknown it leaves info untouched and returns true.
        /// </summary>
        public bool SaveTitle(int titleId, ref TitleLoadInfo info, bool selection = false)
        {
            var title = EditingSolution.Manager.GetEditTitle(titleId);
            if (title != null)
            {
                // Options, flags and the object count come from the active item, while NVStream
                // stores both items of the title.
                var item = title.ActiveMode == MovieMode.AdvancedMode ? title.AdvMovie : title.EasyMovie;
                info.TitleId = title.TitleId;
                info.NEEStream = ToNEEStream(item);
                if (selection)
                {
                    info.SelectedTimelines = ToNEEStreamSelected(item);
                }
                info.NVStream = ToNVStream(title);
                // A null NVStream means serialization failed. By then TitleId and NEEStream are
                // already written into info, so the caller gets a partly filled info along with
                // false.
                if (info.NVStream == null)
                {
                    return false;
                }
                info.Options = GetOptions(item);
                info.ViewMode = title.ActiveMode == MovieMode.AdvancedMode ? TitleViewMode.Advanced : TitleViewMode.Easy;
                // Expects the item's Movie to be a Timeline.
                info.IsSlideShow = (item.Movie as Timeline).IsSlideshow;
                info.AssMenuId = (item.Movie as Timeline).AssociatedAuthoringMenu;
                info.ObjectsNum = GetObjectsNumberInTimeline(item);
            }
            return true;
        }
        private List<SelectedTimeline> ToNEEStreamSelected(IEditItem item)
        {
            return new List<SelectedTimeline>();
        }
        private string ToNEEStream(IEditItem item)
        {
            return string.Empty;
        }

        private string ToNVStream(EditTitle title)
        {
            if (title == null)
            {
                return string.Empty;
            }
            // On failure outside debug mode, null is returned, so the title is not saved.
            using (MemoryStream memoryStream = new MemoryStream())
            {
                try
                {
                    EditingProject editingProject = SerializeTitle(title);
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(EditingProject));
                    xmlSerializer.Serialize(memoryStream, editingProject);
                    // The serializer leaves the position at the end, so the stream is rewound to 0
                    // before it is compressed.
                    memoryStream.Seek(0L, SeekOrigin.Begin);
                }
                catch (Exception ex)
                {
                    NVTrace.ExceptionOutput(ex);
                    if (EditingSolution.Configuration.Debug.IsEditingDebugEnable)
                    {
                        throw ex;
                    }
                    return null;
                }
                return Compression.CompressStream(memoryStream);
            }
        }

        /// <summary>
        /// Also updates the configuration's LastProjectMode as a side effect. The easy part is
        /// written only when the easy item and its movie exist. Each part starts from the
        /// timeline's own SerializeTo output, and then its media data, formats and name are
        /// overwritten from the library and setting.
        /// </summary>
        private EditingProject SerializeTitle(EditTitle title)
        {
            EditingProject editingProject = new EditingProject();
            // The view mode is Easy for any mode other than Advanced. LastProjectMode, however, is
            // Easy only for ExpressMode and Advanced for every other mode.
            editingProject.ActiveMode = ((title.ActiveMode == MovieMode.AdvancedMode) ? EditingViewMode.Advanced : EditingViewMode.Easy);
            if (title.ActiveMode == MovieMode.ExpressMode)
            {
                EditingSolution.Configuration.Timeline.LastProjectMode = ProjectMode.Easy;
            }
            else
            {
                EditingSolution.Configuration.Timeline.LastProjectMode = ProjectMode.Advanced;
            }
            if (title.EasyMovie != null && title.EasyMovie.Movie != null)
            {
                title.EasyMovie.Movie.SerializeTo(out editingProject.ExpressTimeline);
                editingProject.ExpressTimeline.MediaData = title.EasyMovie.Library.Serialize();
                editingProject.ExpressTimeline.VideoFormat = ToVideoFormat(title.EasyMovie.Setting);
                editingProject.ExpressTimeline.AudioFormat = ToAudioFormat(title.EasyMovie.Setting);
                editingProject.ExpressTimeline.Name = title.EasyMovie.Setting.MovieName;
            }
            if (title.AdvMovie.Movie != null)
            {
                title.AdvMovie.Movie.SerializeTo(out editingProject.Timeline);
                editingProject.Timeline.MediaData = title.AdvMovie.Library.Serialize();
                editingProject.Timeline.VideoFormat = ToVideoFormat(title.AdvMovie.Setting);
                editingProject.Timeline.AudioFormat = ToAudioFormat(title.AdvMovie.Setting);
                editingProject.Timeline.Name = title.AdvMovie.Setting.MovieName;
            }
            return editingProject;
        }

        private TimelineAudioFormat ToAudioFormat(IMovieSetting setting)
        {
            return new TimelineAudioFormat
            {
                Channel = setting.AudioChannel.ToAudioChannel(),
                SampleRate = setting.SamplingRate.Value
            };
        }

        /// <summary>
        /// CustomAspectRatio is filled with the pixel size, so a 1920x1080 resolution gives
        /// Size(1920, 1080).
        /// </summary>
        private TimelineVideoFormat ToVideoFormat(IMovieSetting setting)
        {
            return new TimelineVideoFormat
            {
                AspectRatio = setting.AspectRatio.ToAspectRatio(),
                Width = setting.Resolution.Width,
                Height = setting.Resolution.Height,
                TVFormat = FromSampleFormat(setting.SampleFormat),
                CustomAspectRatio = new System.Drawing.Size(setting.Resolution.Width, setting.Resolution.Height),
                CustomFps = setting.FrameRate.DoubleValue
            };
        }
        /// <summary>
        /// Checks the flags in the order PAL, NTSC, SECAM and returns the first match, or Custom
        /// when none is set. EditingLoader maps these back only as PAL or NTSC.
        /// </summary>
        private static TVFormat FromSampleFormat(VMDSampleFormat sampleFormat)
        {
            if (sampleFormat.IsPAL)
            {
                return TVFormat.PAL;
            }
            if (sampleFormat.IsNTSC)
            {
                return TVFormat.NTSC;
            }
            if (sampleFormat.IsSECAM)
            {
                return TVFormat.SECAM;
            }
            return TVFormat.Custom;
        }

        /// <summary>
        /// Copies only the movie name. Every other option keeps its TitleOptions default, and a
        /// null item yields all defaults.
        /// </summary>
        private TitleOptions GetOptions(IEditItem item)
        {
            TitleOptions titleOptions = new TitleOptions();
            if (item != null)
            {
                titleOptions.MovieName = item.Setting.MovieName;
            }
            return titleOptions;
        }

        public void DumpTitle()
        {
            if (EditingSolution.Manager.CurrentTitle == null)
            {
                NVTrace.ErrorOutput("No Title to dump");
                return;
            }
            // Serializing the title happens outside the try block. Only SerializationException is
            // caught, so other exceptions reach the caller.
            EditingProject editingProject = SerializeTitle(EditingSolution.Manager.CurrentTitle);
            using (MemoryStream memoryStream = new MemoryStream())
            {
                try
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(EditingProject));
                    xmlSerializer.Serialize(memoryStream, editingProject);
                    memoryStream.Seek(0L, SeekOrigin.Begin);
                    if (!Directory.Exists(AppData.AppDataDebugFolder))
                    {
                        Directory.CreateDirectory(AppData.AppDataDebugFolder);
                    }
                    // FileMode.Create overwrites the previous dump each time.
                    using (Stream stream = new FileStream(Path.Combine(AppData.AppDataDebugFolder, "EditProjectStream.xml"), FileMode.Create, FileAccess.ReadWrite))
                    {
                        stream.Write(memoryStream.ToArray(), 0, (int)memoryStream.Length);
                    }
                    // A missing edit item is only logged; the title XML has already been written.
                    if (EditingSolution.Manager.CurrentItem == null)
                    {
                        NVTrace.ErrorOutput("No EditItem to dump");
                    }
                    string path = Path.Combine(AppData.AppDataDebugFolder, "EditNEEStream.xml");
                    NVTrace.TraceOutput("Dump title successfully");
                }
                catch (SerializationException Exception)
                {
                    NVTrace.ErrorOutput("Dump title failed");
                    NVTrace.ExceptionOutput(Exception);
                }
            }
        }
        /// <summary>
        /// Needs a current item whose Movie is a Timeline. Files go into a folder named after the
        /// theme inside the debug folder.
        /// </summary>
        public void DumpMovieTheme(string themeName, string categoryName, double introDur, double outroDur, int packageId)
        {
            try
            {
                if (!Directory.Exists(AppData.AppDataDebugFolder))
                {
                    Directory.CreateDirectory(AppData.AppDataDebugFolder);
                }
                string path = Path.Combine(AppData.AppDataDebugFolder, themeName);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                Snapshot snapshot = new Snapshot(EditingSolution.Manager.CurrentItem.Movie as Timeline);
                // Skips black video when taking the snapshot.
                snapshot.IsSkipBlackVideo = true;
                // The loop index only picks the file-name suffix (16_9, 4_3, 9_16). Each file
                // receives the frame at time 0 from the same snapshot.
                for (int i = 0; i < 3; i++)
                {
                    string filePath;
                    if (0 == i)
                    {
                        filePath = themeName + "_thumbnail_16_9.png";
                    }
                    else
                    {
                        if (1 == i)
                        {
                            filePath = themeName + "_thumbnail_4_3.png";
                        }
                        else
                        {
                            filePath = themeName + "_thumbnail_9_16.png";
                        }
                    }
                    string StillPath = Path.Combine(path, filePath);
                    try
                    {
                        PngBitmapEncoder stillEncoder = new PngBitmapEncoder();
                        BitmapEncoder encoder = stillEncoder;
                        encoder = stillEncoder;
                        using (FileStream outStream = new FileStream(StillPath, FileMode.Create))
                        {
                            encoder.Frames.Add(snapshot.GetVideoFrame(0L));
                            encoder.Save(outStream);
                        }
                    }
                    catch (Exception Err_SnapShot)
                    {
                    }
                }
            }
            catch (SerializationException Exception)
            {
                NVTrace.ErrorOutput("Dump MovieTheme failed");
                NVTrace.ExceptionOutput(Exception);
            }
        }
        /// <summary>
        /// Returns 0 for a null item, for a movie that is not a Timeline, or when reading the count
        /// throws.
        /// </summary>
        private int GetObjectsNumberInTimeline(IEditItem item)
        {
            int startTick = 0;
            if (EditingSolution.Configuration.Debug.IsObjectsNumberLogged)
            {
                // Environment.TickCount is read only when object-count logging is enabled, and the
                // difference is reported in milliseconds.
                startTick = Environment.TickCount;
            }
            int objectCount = 0;
            if (item != null)
            {
                try
                {
                    Timeline timeline = item.Movie as Timeline;
                    if (timeline != null)
                    {
                        objectCount = timeline.ObjectsNumberInTimeline;
                    }
                }
                catch (Exception ex)
                {
                    NVTrace.ExceptionOutput(ex);
                    return 0;
                }
            }
            if (EditingSolution.Configuration.Debug.IsObjectsNumberLogged)
            {
                NVTrace.TraceOutput("Objects in timeline \"{0}\": {1}, cost {2} ms.", new object[]
                {
                    item.Setting.MovieName,
                    objectCount,
                    Environment.TickCount - startTick
                });
            }
            return objectCount;
        }
    }
}
