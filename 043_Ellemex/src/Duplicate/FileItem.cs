/*
 * Represents one scanned media file and turns its image or video metadata into display strings,
 * loading that metadata on first use. While a metadata field is unset, its getter calls
 * GetMetaData and returns null. GetMetaData queues the read on the engine dispatcher, fills the
 * fields through GetImageMetaData for images or a media source for video, and then posts change
 * notifications to the UI dispatcher so bindings read the filled values. The Format helpers turn
 * raw EXIF numbers into short labels with units. SimilarFileItem groups several FileItems and
 * forwards most properties to the first one not deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using Duplicate = Ellemex.DuplicateManager;
using Ellemex.DuplicateManager;
using Ellemex.Duplicate.Helper;

using Ellemex.MediaFoundation;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using Ellemex.Duplicate.Views;
using Ellemex.Duplicate.Resources;
using Ellemex.Duplicate.Services;

namespace Ellemex.Duplicate
{
    public class FileItem : ItemBase
    {
        /// <summary>
        /// Set as soon as a load is queued, so the getters that check it start only one load per
        /// item.
        /// </summary>
        private bool isMetaDataDone = false;
        private long size;
        private string dateTaken;
        private DateTime? takenTime;
        private string resolution;
        private string cameraMaker;
        private string cameraModel;
        private string fStop;
        private string exposureTime;
        private string isoSpeed;
        private string exposureBias;
        private string focalLength;
        private string maxAperture;
        private string meteringMode;
        private string subjectDistance;
        private string flashMode;
        private string flashEnergy;




        //
        //  Scalar property IsDelete
        //
        private bool isDelete = true;
        public override bool IsDelete
        {
            get
            {
                return isDelete;
            }
            set
            {
                isDelete = value;
                NotifyPropertyChanged("IsDelete");
            }
        }

        public override string Name
        {
            get
            {
                // Returns the file name with its extension, taken from Path.
                return System.IO.Path.GetFileName(Path);
            }
        }

        public override long Size
        {
            get
            {
                return size;
            }
            set
            {
                size = value;
                NotifyPropertyChanged("Size");
            }
        }

        public string DateTaken
        {
            get
            {
                // This getter does not check isMetaDataDone, so each read while dateTaken is still
                // null calls GetMetaData again.
                if (null == dateTaken)
                {
                    GetMetaData();
                    return null;
                }
                else
                    return dateTaken;
            }
            set
            {
                if (dateTaken != value)
                {
                    dateTaken = value;
                    NotifyPropertyChanged("DateTaken");
                }
            }
        }

        public DateTime? TakenTime
        {
            get
            {
                // Like DateTaken, every read without a value calls GetMetaData. The value is set
                // by GetImageMetaData through the setter, which raises TakenTime.
                if (!takenTime.HasValue)
                {
                    GetMetaData();
                    return null;
                }
                else
                    return takenTime;
            }
            set
            {
                if (takenTime != value)
                {
                    takenTime = value;
                    NotifyPropertyChanged("TakenTime");
                }
            }
        }

        public string Resolution
        {
            get
            {
                // Once isMetaDataDone is true, a null field is returned as is and no new load is
                // queued. That holds even when GetMetaData returned early for the current view,
                // and the other EXIF getters below follow the same rule.
                if (resolution == null && !isMetaDataDone)
                {
                    GetMetaData();
                    return null;
                }
                else
                    return resolution;
            }
            set
            {
                if (resolution != value)
                {
                    resolution = value;
                    NotifyPropertyChanged("Resolution");
                }
            }
        }
        public string CameraMaker
        {
            get
            {
                if (cameraMaker == null && !isMetaDataDone)
                {
                    GetMetaData();
                    return null;
                }
                else
                    return cameraMaker;
            }
            set
            {
                if (cameraMaker != value)
                {
                    cameraMaker = value;
                    NotifyPropertyChanged("CameraMaker");
                }
            }
        }
        public string CameraModel
        {
            get
            {
                if (cameraModel == null && !isMetaDataDone)
                {
                    GetMetaData();
                    return null;
                }
                else
                    return cameraModel;
            }
            set
            {
                if (cameraModel != value)
                {
                    cameraModel = value;
                    NotifyPropertyChanged("CameraModel");
                }
            }
        }

        //  Scalar property FStop
        //
        public string FStop
        {
            get
            {
                if (fStop == null && !isMetaDataDone)
                {
                    GetMetaData();
                    return null;
                }
                else
                    return fStop;
            }
            set
            {
                if (fStop != value)
                {
                    fStop = value;
                    NotifyPropertyChanged("FStop");
                }
            }
        }

        //
        //  Scalar property ExposureTime
        //
        public string ExposureTime
        {
            get
            {
                if (exposureTime == null && !isMetaDataDone)
                {
                    GetMetaData();
                    return null;
                }
                else
                    return exposureTime;
            }
            set
            {
                if (exposureTime != value)
                {
                    exposureTime = value;
                    NotifyPropertyChanged("ExposureTime");
                }
            }
        }

        //
        //  Scalar property ISOSpeed
        //
        public string ISOSpeed
        {
            get
            {
                if (isoSpeed == null && !isMetaDataDone)
                {
                    GetMetaData();
                    return null;
                }
                else
                    return isoSpeed;
            }
            set
            {
                if (isoSpeed != value)
                {
                    isoSpeed = value;
                    NotifyPropertyChanged("ISOSpeed");
                }
            }
        }

        //
        //  Scalar property ExposureBias
        //
        public string ExposureBias
        {
            get
            {
                if (exposureBias == null && !isMetaDataDone)
                {
                    GetMetaData();
                    return null;
                }
                else
                    return exposureBias;
            }
            set
            {
                if (exposureBias != value)
                {
                    exposureBias = value;
                    NotifyPropertyChanged("ExposureBias");
                }
            }
        }

        //
        //  Scalar property FocalLength
        //
        public string FocalLength
        {
            get
            {
                if (focalLength == null && !isMetaDataDone)
                {
                    GetMetaData();
                    return null;
                }
                else
                    return focalLength;
            }
            set
            {
                if (focalLength != value)
                {
                    focalLength = value;
                    NotifyPropertyChanged("FocalLength");
                }
            }
        }

        //
        //  Scalar property MaxAperture
        //
        public string MaxAperture
        {
            get
            {
                if (maxAperture == null && !isMetaDataDone)
                {
                    GetMetaData();
                    return null;
                }
                else
                    return maxAperture;
            }
            set
            {
                if (maxAperture != value)
                {
                    maxAperture = value;
                    NotifyPropertyChanged("MaxAperture");
                }
            }
        }

        //
        //  Scalar property MeteringMode
        //
        public string MeteringMode
        {
            get
            {
                if (meteringMode == null && !isMetaDataDone)
                {
                    GetMetaData();
                    return null;
                }
                else
                    return meteringMode;
            }
            set
            {
                if (meteringMode != value)
                {
                    meteringMode = value;
                    NotifyPropertyChanged("MeteringMode");
                }
            }
        }

        //
        //  Scalar property SubjectDistance
        //
        public string SubjectDistance
        {
            get
            {
                if (subjectDistance == null && !isMetaDataDone)
                {
                    GetMetaData();
                    return null;
                }
                else
                    return subjectDistance;
            }
            set
            {
                if (subjectDistance != value)
                {
                    subjectDistance = value;
                    NotifyPropertyChanged("SubjectDistance");
                }
            }
        }

        //
        //  Scalar property FlashMode
        //
        public string FlashMode
        {
            get
            {
                if (flashMode == null && !isMetaDataDone)
                {
                    GetMetaData();
                    return null;
                }
                else
                    return flashMode;
            }
            set
            {
                if (flashMode != value)
                {
                    flashMode = value;
                    NotifyPropertyChanged("FlashMode");
                }
            }
        }

        //
        //  Scalar property FlashEnergy
        //
        public string FlashEnergy
        {
            get
            {
                if (flashEnergy == null && !isMetaDataDone)
                {
                    GetMetaData();
                    return null;
                }
                else
                    return flashEnergy;
            }
            set
            {
                if (flashEnergy != value)
                {
                    flashEnergy = value;
                    NotifyPropertyChanged("FlashEnergy");
                }
            }
        }


        public bool IsShowExifInfo
        {
            get
            {
                // Reading these getters on first use is what starts the metadata load. "&&" binds
                // tighter than "||", so each field counts when it holds real text other than the
                // "--" placeholder; the result is true if any one of the twelve does.
                return  !string.IsNullOrEmpty(CameraMaker) && CameraMaker != "--" ||
                        !string.IsNullOrEmpty(CameraModel) && CameraModel != "--" ||
                        !string.IsNullOrEmpty(FStop) && FStop != "--" ||
                        !string.IsNullOrEmpty(ExposureTime) && ExposureTime != "--" ||
                        !string.IsNullOrEmpty(ISOSpeed) && ISOSpeed != "--" ||
                        !string.IsNullOrEmpty(ExposureBias) && ExposureBias != "--" ||
                        !string.IsNullOrEmpty(FocalLength) && FocalLength != "--" ||
                        !string.IsNullOrEmpty(MaxAperture) && MaxAperture != "--" ||
                        !string.IsNullOrEmpty(MeteringMode) && MeteringMode != "--" ||
                        !string.IsNullOrEmpty(SubjectDistance) && SubjectDistance != "--" ||
                        !string.IsNullOrEmpty(FlashMode) && FlashMode != "--" ||
						!string.IsNullOrEmpty(FlashEnergy) && FlashEnergy != "--";
            }
        }




        public ImageSource Thumbnail
        {
            get
            {
                 // Asks DuplicateHelper for the image on every read; ReportThumbnailChanged
                 // prompts bindings to read it again.
                 return Ellemex.DuplicateManager.DuplicateHelper.GetThumbnailAsyc(Path);
            }
        }

        public override bool IsRawFile
        {
            get { return WICTool.WICProxy.WIC_IsRawFile(Path); }
        }

        public override bool IsUnSupportedFile
        {
            get 
            {
                // Both checks call into the WIC proxy on each read, and a file is marked
                // unsupported when either one matches.
                bool isRaw = WICTool.WICProxy.WIC_IsRawFile(Path);
                bool isHEIC = WICTool.WICProxy.WIC_IsHEICFile(Path);
                return isRaw || isHEIC;  //RAW & HEIC Is Also Special Image
            }
        }

        //
        //  Method to report a read to a dependent property. This method allows
        //  for a dependent property to notify clients that it was read, even though
        //  it may not have been updated.
        //
        public void ReportThumbnailChanged()
        {
            // Raises a change for Thumbnail even though nothing here changed, so bound views fetch
            // the image again.
            NotifyPropertyChanged("Thumbnail");
        }

        public void FetchFileInfoAsync()
        {
        }

        public void GetMetaData()
        {
            // Set before queuing, so reads that happen while the work waits in the queue do not
            // queue it again.
            isMetaDataDone = true;
            Locator.EngineDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    try
                    {
                        // In these views the load is skipped, and because the flag stays set the
                        // fields that check it will not be loaded later.
                        if (Locator.CurrentViewType == ViewType.HomeView ||
                                Locator.CurrentViewType == ViewType.SummaryView ||
                                Locator.CurrentViewType == ViewType.ToDeleteView)
                            return;
                        if (this.Type == FileType.Image)
                        {
                            GetImageMetaData(true);
                        }
                        else if (this.Type == FileType.Video)
                        {
                            // For video only the resolution is read; the EXIF fields stay null.
                            NeMF.INeMFSource source = new NeMF.NeMFSourceClass();
                            source.OpenURL(this.Path);
                            // Width and height come from stream 0 and only when at least one video
                            // stream is reported, giving text such as "1920 * 1080".
                            if (Convert.ToUInt32(source.GetFileInfo(NeMF.NeMFMediaInfoKey.MediaInfoKey_VideoStreamNumber)) > 0)
                            {
                                uint width = Convert.ToUInt32(source.GetVideoStreamInfo(0, NeMF.NeMFMediaInfoKey.MediaInfoKey_Width));
                                uint height = Convert.ToUInt32(source.GetVideoStreamInfo(0, NeMF.NeMFMediaInfoKey.MediaInfoKey_Height));
                                resolution = width + " * " + height;
                            }
                            // The source is shut down and its COM object released before moving
                            // on, whether or not a stream was found.
                            source.Shutdown();
                            if (System.Runtime.InteropServices.Marshal.IsComObject(source)) System.Runtime.InteropServices.Marshal.ReleaseComObject(source);
                            source = null;
                        }
                        // Notifications are posted to the UI dispatcher because the values were
                        // filled on the engine dispatcher.
                        Locator.UIDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            // The property is safe to read here because the flag is already set,
                            // so it returns the field without queuing another load.
                            if (Resolution != null)
                                NotifyPropertyChanged("Resolution");
                            if (dateTaken != null)
                                NotifyPropertyChanged("DateTaken");

                            if (cameraMaker != null)
                                NotifyPropertyChanged("CameraMaker");
                            if (cameraModel != null)
                                NotifyPropertyChanged("CameraModel");
                            if (fStop != null)
                                NotifyPropertyChanged("FStop");
                            if (exposureTime != null)
                                NotifyPropertyChanged("ExposureTime");
                            if (isoSpeed != null)
                                NotifyPropertyChanged("ISOSpeed");
                            if (exposureBias != null)
                                NotifyPropertyChanged("ExposureBias");
                            if (focalLength != null)
                                NotifyPropertyChanged("FocalLength");
                            if (maxAperture != null)
                                NotifyPropertyChanged("MaxAperture");
                            if (meteringMode != null)
                                NotifyPropertyChanged("MeteringMode");
                            if (subjectDistance != null)
                                NotifyPropertyChanged("SubjectDistance");
                            if (flashMode != null)
                                NotifyPropertyChanged("FlashMode");
                            if (flashEnergy != null)
                                NotifyPropertyChanged("FlashEnergy");
                            // Always raised, since any one of the fields may have changed the
                            // result.
                            NotifyPropertyChanged("IsShowExifInfo");
                        }));
                    }
                    catch (Exception ex)
                    {
                        // Any failure, including a date that does not parse, is logged by message.
                        // The notifications above are then not posted.
                        MHStackTrace.Instance.TraceInformation(ex.Message, null);
                    }

                }));
        }

        public void GetImageMetaData(bool isForce = true)
        {
            // With isForce false, an item that already has dateTaken is not read again.
            if (!isForce && dateTaken != null)
                return;

            Encoding enc = Encoding.ASCII;
            string imageDate = string.Empty;
            // Each numeric field starts at its type's MinValue and each string starts empty. A
            // field still holding that value after the native call is taken as missing.
            WICTool.FULLMETADATAINFO metadata = new WICTool.FULLMETADATAINFO
            {
    
                CameraMaker = "", CameraModel = "", dFStop = double.MinValue, dExposureTime = double.MinValue,
                nISO = int.MinValue, dExposureBias = double.MinValue,dFocalLength = double.MinValue, 
                dMaxAperture = double.MinValue,nMeteringMode = int.MinValue, dSubjectDistance = double.MinValue,
                nFlashMode = int.MinValue, dFlashEnergy = Double.MinValue,
            };

            WICTool.WICProxy.WIC_GetFullMetaDataInfo(Path, ref metadata);
            resolution = metadata.Width + " * " + metadata.Height;
            // Missing values become "--", which IsShowExifInfo treats as no data.
            cameraMaker = metadata.CameraMaker.IsNullOrEmpty() ? "--" : metadata.CameraMaker;
            // The formatted fields below keep the same rule. FStop drops trailing zeros, so 2.8
            // gives "f/2.8", and 4.0 gives "4.0", then "4.", then "f/4". ISO 200 gives "ISO-200",
            // and focal length is rounded to whole millimetres.
            cameraModel = metadata.CameraModel.IsNullOrEmpty() ? "--" : metadata.CameraModel;

            // FStop: 值格式化 (f/x.x)
            fStop = (metadata.dFStop == double.MinValue) ? "--" :
                "f/" + metadata.dFStop.ToString("0.0#########").TrimEnd('0').TrimEnd('.');

            // ExposureTime: 分数显示 (1/x s)
            exposureTime = (metadata.dExposureTime == double.MinValue) ? "--" :
                FormatExposureTime(metadata.dExposureTime);

            // ISOSpeed: 格式化 (ISO-xxx)
            isoSpeed = (metadata.nISO == int.MinValue) ? "--" :
                "ISO-" + metadata.nISO.ToString();

            // ExposureBias: 格式化 (+/-x.x 步)
            exposureBias = (metadata.dExposureBias == double.MinValue) ? "--" :
                FormatExposureBiasSimple(metadata.dExposureBias);

            // FocalLength: 整数显示 (x mm)
            focalLength = (metadata.dFocalLength == double.MinValue) ? "--" :
                metadata.dFocalLength.ToString("0") + " " + Strings.IDS_MILLIMETER;

            // MaxAperture: 值格式化 (x.x)
            if (metadata.dMaxAperture == double.MinValue)
            {
                // MaxAperture shows whole values without decimals and others with one, so 3.0
                // gives "3" and 3.56 gives "3.6". Metering and flash codes that are outside their
                // enums fall back to Unknown and NoFlash.
                maxAperture = "--";
            }
            else if (metadata.dMaxAperture == Math.Truncate(metadata.dMaxAperture))
            {
                // 整数：3
                maxAperture = ((int)metadata.dMaxAperture).ToString();
            }
            else
            {
                // 显示1位小数：3.5
                maxAperture = metadata.dMaxAperture.ToString("0.0");
            }

            // MeteringMode
            if (metadata.nMeteringMode == int.MinValue)
                meteringMode = "--";
            else if (Enum.IsDefined(typeof(MeteringModeType), metadata.nMeteringMode))
                meteringMode = EnumToDescriptionConverter.Parse((MeteringModeType)metadata.nMeteringMode);
            else
                meteringMode = EnumToDescriptionConverter.Parse(MeteringModeType.Unknown);

            // SubjectDistance: 距离格式化 (x cm/x m)
            subjectDistance = (metadata.dSubjectDistance == double.MinValue) ? "--" :
                FormatSubjectDistance(metadata.dSubjectDistance);

            // FlashMode
            if (metadata.nFlashMode == int.MinValue)
                flashMode = "--";
            else if (Enum.IsDefined(typeof(FlashModeType), metadata.nFlashMode))
                flashMode = EnumToDescriptionConverter.Parse((FlashModeType)metadata.nFlashMode);
            else
                flashMode = EnumToDescriptionConverter.Parse(FlashModeType.NoFlash);

            // FlashEnergy: 保留2位小数
            flashEnergy = (metadata.dFlashEnergy == double.MinValue) ? "--" :
                metadata.dFlashEnergy.ToString("0.00");



            // The date string is expected in the EXIF layout "yyyy:MM:dd HH:mm:ss".
            imageDate = metadata.dateTime;
            string orientation = string.Empty;
            string createTime = string.Empty;
            // Trailing NUL characters are removed so the length check and the parse see only the
            // text.
            imageDate = imageDate.TrimEnd('\0');
            if (imageDate.Length > 10)
            {
                // The colons in the first ten characters become dashes, and the time starts at
                // index 11, after the separating space.
                string date = imageDate.Substring(0, 10).Replace(":", "-");
                createTime = imageDate.Substring(11);
                // ParseExact throws on any other layout. Every other field has already been set by
                // then, but dateTaken and TakenTime stay empty.
                DateTime takenTime = DateTime.ParseExact(date + " " + createTime, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                // TakenTime goes through its setter and raises a change, while dateTaken is set
                // directly and is announced later by GetMetaData.
                TakenTime = takenTime; 
                dateTaken = takenTime.ToShortDateString() + " " + takenTime.ToLongTimeString();
            }
        }

        public string FormatExposureTime(double exposureTime)
        {
            // One second or longer shows as a plain number, for example 2.5 gives "2.5" followed
            // by the seconds label.
            if (exposureTime >= 1.0)
                return exposureTime.ToString("0.##") + " " + Strings.IDS_SECOND;
            else if (exposureTime > 0)
            {
                // 1/x格式 智能识别常见分母 (500, 1000, 2000等)
                double denominator = 1.0 / exposureTime;
                // A fraction under one second is inverted and rounded. 0.002 gives 500, which is
                // within 0.1 of a whole number, so "1/500" is shown. 0.3 gives 3.33, which is 0.33
                // away from 3, so it falls back to "0.3".
                int commonDivisor = (int)Math.Round(denominator);

                // 与整数分母误差小于0.1时，视为分母
                if (Math.Abs(denominator - commonDivisor) < 0.1)
                    return "1/" + commonDivisor + " " + Strings.IDS_SECOND;

                // 普通小数形式 (如 0.002 秒)
                return exposureTime.ToString("0.###") + " " + Strings.IDS_SECOND;
            }
            // Zero and negative times are reported as zero seconds.
            return "0 " + Strings.IDS_SECOND;
        }

        public string FormatExposureBiasSimple(double exposureBias)
        {
            // Zero gets no sign.
            if (exposureBias == 0)
                return "0 " + Strings.IDS_STEP;

            // The size is rounded to the nearest third of a step. 0.7 gives 2.1, then 2, then
            // 0.667, shown as "+0.7"; -1.3 gives 3.9, then 4, then 1.333, shown as "-1.3".
            return (exposureBias > 0 ? "+" : "-") +
                   (Math.Round(Math.Abs(exposureBias) * 3) / 3).ToString("0.0") + " " + Strings.IDS_STEP;
        }

        public string FormatSubjectDistance(double distance)
        {
            // Zero, negative and infinite distances all show as "--".
            if (distance <= 0)
                return "--";
            if (double.IsInfinity(distance))
                return "--";
            // Under one metre the value is shown in centimetres, so 0.45 gives "45". From one
            // metre up it is rounded to whole metres, so 3.6 gives "4".
            if (distance < 1)
                return (distance * 100).ToString("0") + " " + Strings.IDS_CENTIMETER;
            return distance.ToString("0") + " " + Strings.IDS_METER;
        }
    }

    /// <summary>
    /// A group of files treated as one entry. Most properties are forwarded to ItemToDisplay, the
    /// first sub item not deleted, so what the entry shows changes as members are deleted.
    /// </summary>
    public class SimilarFileItem : FileItem
    {
        //
        //  Vector property subItems
        //
        private List<FileItem> subItems = new List<FileItem>();
        public List<FileItem> SubItems
        {
            get
            {
                return subItems;
            }
        }

        private bool isExactItem = false;
        public new bool IsExactItem
        {
            get
            {
                // Hides the base member rather than overriding it, so a read through a FileItem or
                // ItemBase reference does not reach this getter. Here the value means that more
                // than one sub item is held.
                return subItems.Count > 1;
            }
            set
            {
                isExactItem = value;
            }
        }

        //
        //  Vector property subItemsPath
        //
        private List<string> subItemsPath = new List<string>();
        public List<string> SubItemsPath
        {
            get
            {
                return subItemsPath;
            }
        }
        public override bool IsDeleted
        {
            get
            {
                // The group counts as deleted once every sub item is, and also when it holds none.
                return ItemToDisplay == null;
            }
        }

        public FileItem ItemToDisplay
        {
            get
            {
                // Reading this scans the list on each access, so a value read earlier can differ
                // from a later one after deletions.
                return subItems.FirstOrDefault(i => !i.IsDeleted);
            }
        }

        public bool IsSingleItem
        {
            get
            {
                // True when exactly one sub item is left undeleted.
                return subItems.Count(i => !i.IsDeleted) == 1;
            }
        }
        //
        //  Scalar property IsDelete
        //
        public override bool IsDelete
        {
            get
            {
                // When every sub item is deleted, this reads false and the setter does nothing.
                return ItemToDisplay == null ? false : ItemToDisplay.IsDelete;
            }
            set
            {
                if (ItemToDisplay != null)
                {
                    ItemToDisplay.IsDelete = value;
                    NotifyPropertyChanged("IsDelete");
                }
            }
        }


        //
        //  Scalar property IsInDuplicateFolder
        //
        public override bool IsInDuplicateFolder
        {
            get
            {
                return ItemToDisplay == null ? false : ItemToDisplay.IsInDuplicateFolder;
            }
            set
            {
                if (ItemToDisplay != null)
                    ItemToDisplay.IsInDuplicateFolder = value;
            }
        }

        public override string Name
        {
            get
            {
                return ItemToDisplay.Name;
            }
        }

        public override long Size
        {
            get
            {
                if (ItemToDisplay != null)
                    return ItemToDisplay.Size;
                else return 0;
            }
        }

        public override DupItem SuperGroup
        {
            get
            {
                if (ItemToDisplay != null)
                    return ItemToDisplay.SuperGroup;
                else return null;
            }

        }

        public override string Path
        {
            get
            {
                return ItemToDisplay == null ? null : ItemToDisplay.Path;
            }
            set
            {
                // Writes to whichever sub item is being displayed at that moment, not to the whole
                // group.
                if (ItemToDisplay != null)
                    ItemToDisplay.Path = value;
            }
        }

        public override string DetailViewToolTip
        {
            get
            {
                return ItemToDisplay == null ? null : ItemToDisplay.DetailViewToolTip;
            }
        }

        public override DupItem DupFolderItem
        {
            get
            {
                return ItemToDisplay == null ? null : ItemToDisplay.DupFolderItem;
            }
            set
            {
                 if (ItemToDisplay != null) ItemToDisplay.DupFolderItem = value;
            }
        }

        public override string ToolTip
        {
            get
            {
                return ItemToDisplay.ToolTip;
            }
        }

        public override string CreateTime
        {
            get
            {
                return ItemToDisplay == null ? null : ItemToDisplay.CreateTime;
            }
            set
            {
                if (ItemToDisplay != null)
                    ItemToDisplay.CreateTime = value;
            }
        }


        public override FolderItem DuplicateFolder
        {
            get
            {
                return ItemToDisplay == null ? null : ItemToDisplay.DuplicateFolder;
            }
            set
            {
                if (ItemToDisplay != null) ItemToDisplay.DuplicateFolder = value;
            }
        }



        public override string ModificationDate
        {
            get
            {
                return ItemToDisplay == null ? null : ItemToDisplay.ModificationDate;
            }
            set
            {
                if (ItemToDisplay != null)
                    ItemToDisplay.ModificationDate = value;
            }
        }

        public override DateTime ModificationDateObject
        {
            get
            {
                if (ItemToDisplay != null)
                    return ItemToDisplay.ModificationDateObject;
                // Returns DateTime.MinValue when nothing is left to display.
                return DateTime.MinValue;
            }
            set
            {
                if (ItemToDisplay != null)
                    ItemToDisplay.ModificationDateObject = value;
            }
        }


        public override string FileSizeInfo
        {
            get
            {
                return ItemToDisplay == null ? null : ItemToDisplay.FileSizeInfo;
            }
        }

        public override bool IsOffline
        {
            get
            {
                // Reads false, and ignores writes, once every sub item is deleted.
                return ItemToDisplay == null ? false : ItemToDisplay.IsOffline;
            }
            set
            {
                if (ItemToDisplay != null)
                    ItemToDisplay.IsOffline = value;
            }
        }

        public override bool IsVisible
        {
            get
            {
                return base.IsVisible;
            }
            set
            {
                base.IsVisible = value;
            }
        }
    }
}
