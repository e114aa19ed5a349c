/*
 * Loads, checks, caches and saves per-GPU video-encoder limits (supported resolutions, resolution
 * step and maximum frame rate), kept as an XML file under the user's roaming application-data
 * folder. LoadConfig parses that file into encLimitsList, keeping only entries that pass
 * IsValidEncLimit. AddLimit appends limits built from the native EncLimits structure, and Save
 * writes the whole list back in the same layout. Callers then query the list by codec and GPU with
 * the Get*ResolutionLimit methods, or by GPU through the de-duplicated GetEncodingDeviceList view.
 * Both resolution lookups return null until H264CodecString and H265CodecString have been
 * assigned.
 */
using MFEditing;
using SelleVan.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace DorleRex.Helper
{
    /// <summary>
    /// One encoder's capability record for one GPU and codec, which converts to and from an
    /// EncLimit XML element.
    /// </summary>
    public class EncLimit
    {
        /// <summary>
        /// Stored in the XML under the attribute "GUID" rather than "GPULuid". The constructor and
        /// SaveToNode both use that name.
        /// </summary>
        public string GPULuid = "";
        public string GPUName = "";
        public string EncoderLuid = "";
        /// <summary>
        /// Both flags are plain ints. IsValidEncLimit counts bSupport as supported only when it is
        /// greater than 0, while GetEncodingDeviceList accepts any nonzero value.
        /// </summary>
        public int bActiveMFT = 0;
        public int bSupport = 0;
        public uint MaxWidth = 0;
        public uint MaxHeight = 0;
        public uint MinWidth = 0;
        public uint MinHeight = 0;
        public uint ResolutionStep = 0;
        /// <summary>
        /// Maximum frame rate kept as a numerator/denominator ratio, e.g. 60000/1001 for about
        /// 59.94 fps. IsAvailableFramerate rejects a zero denominator.
        /// </summary>
        public uint MaxFrameRateNumerator = 0;
        public uint MaxFrameRateDenomerator = 0;

        public EncLimit()
        {

        }

        /// <summary>
        /// Reads each attribute in turn inside one try block. If any read throws, the fields
        /// already read keep their values and the rest stay at their defaults, and nothing is
        /// reported to the caller.
        /// </summary>
        public EncLimit(XElement element)
        {
            try
            {
                this.GPULuid = element.GetAttribute("GUID");
                this.GPUName = element.GetAttribute("GPUName");
                this.EncoderLuid = element.GetAttribute("EncoderLuid");
                this.bActiveMFT = element.GetIntAttribute("bActiveMFT");
                this.bSupport = element.GetIntAttribute("bSupport");
                this.MaxWidth = (uint)element.GetIntAttribute("MaxWidth");
                this.MaxHeight = (uint)element.GetIntAttribute("MaxHeight");
                this.MinWidth = (uint)element.GetIntAttribute("MinWidth");
                this.MinHeight = (uint)element.GetIntAttribute("MinHeight");
                this.ResolutionStep = (uint)element.GetIntAttribute("ResolutionStep");
                this.MaxFrameRateNumerator = (uint)element.GetIntAttribute("MaxFrameRateNumerator");
                // The attribute name must stay identical to the one SaveToNode writes, or saved
                // frame-rate denominators will not load back.
                this.MaxFrameRateDenomerator = (uint)element.GetIntAttribute("MaxFrameRateDemomerator");
            }
            catch
            {

            }
        }

        /// <summary>
        /// Positional constructor used by AddLimit. Arguments map to fields in declaration order.
        /// </summary>
        public EncLimit(string luid, string name, string encluid, int aMFT, int support, uint mwidth, uint mheight, uint miwidth, uint miHeight, uint resStep, uint mNumerator, uint mDenomerator)
        {
            GPULuid = luid;
            GPUName = name;
            EncoderLuid = encluid;
            bActiveMFT = aMFT;
            bSupport = support;
            MaxWidth = mwidth;
            MaxHeight = mheight;
            MinWidth = miwidth;
            MinHeight = miHeight;
            ResolutionStep = resStep;
            MaxFrameRateNumerator = mNumerator;
            MaxFrameRateDenomerator = mDenomerator;
        }

        /// <summary>
        /// Writes every field as an attribute, with names matching the XElement constructor so that
        /// a saved file reloads into equal values.
        /// </summary>
        public XElement SaveToNode()
        {
            try
            {
                return new XElement(new XElement("EncLimit",
                                                    new XAttribute("GUID", GPULuid),
                                                    new XAttribute("GPUName", GPUName),
                                                    new XAttribute("EncoderLuid", EncoderLuid),
                                                    new XAttribute("bActiveMFT", bActiveMFT),
                                                    new XAttribute("bSupport", bSupport),
                                                    new XAttribute("MaxWidth", MaxWidth),
                                                    new XAttribute("MaxHeight", MaxHeight),
                                                    new XAttribute("MinWidth", MinWidth),
                                                    new XAttribute("MinHeight", MinHeight),
                                                    new XAttribute("ResolutionStep", ResolutionStep),
                                                    new XAttribute("MaxFrameRateNumerator", MaxFrameRateNumerator),
                                                    new XAttribute("MaxFrameRateDemomerator", MaxFrameRateDenomerator)));
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.TraceMessage(ex.Message);
            }
            // Reached only after an exception. The element carries no attributes, so it reloads as
            // an all-default EncLimit, which IsValidEncLimit rejects for its empty GPUName.
            return new XElement("EncLimit", "");
        }
    }

    public class EncodingConfig
    {
        public bool IsLoaded { get; set; }
        public const string SoftwareLUID = "0";
        public const string SoftwareNAME = "SOFTWARE";

        private string encodingConfigXmlPath;
        /// <summary>
        /// Computes the path once and caches it. Each folder level under ApplicationData is created
        /// if absent, so reading this property can create directories even when no file is written.
        /// </summary>
        public string EncodingConfigXmlPath
        {
            get
            {
                if (encodingConfigXmlPath == null)
                {
                    // With a single argument, Path.Combine returns that path unchanged.
                    string softwareDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
                    if (!Directory.Exists(softwareDataFolder))
                    {
                        Directory.CreateDirectory(softwareDataFolder);
                    }
                    string ellemexDataFolder = softwareDataFolder + @"\Ellemex";
                    if (!Directory.Exists(ellemexDataFolder))
                    {
                        Directory.CreateDirectory(ellemexDataFolder);
                    }
                    string ndrDataFolder = ellemexDataFolder + @"\DorleRex";
                    if (!Directory.Exists(ndrDataFolder))
                    {
                        Directory.CreateDirectory(ndrDataFolder);
                    }

                    encodingConfigXmlPath = ndrDataFolder + @"\EncConfig.xml";
                }

                return encodingConfigXmlPath;
            }
        }

        private string _version = "1.0";

        /// <summary>
        /// Master list. LoadConfig and AddLimit append to it, Save serializes it, and the lookup
        /// methods search it in insertion order.
        /// </summary>
        private IList<EncLimit> encLimitsList = new List<EncLimit>();

        /// <summary>
        /// Cached view built by GetEncodingDeviceList, holding one entry per GPU LUID.
        /// </summary>
        private ObservableCollection<EncLimit> encDeviceList = new ObservableCollection<EncLimit>();

        private static EncodingConfig instance;
        
        /// <summary>
        /// Empty by default and only assigned outside this class. While either codec string is
        /// empty, both Get*ResolutionLimit methods return null.
        /// </summary>
        public string H264CodecString = "";
        public string H265CodecString = "";
        public string AllGPUNameString = "";
        public string HEVCExtensionString = "";

        /// <summary>
        /// Shared instance, created on first access. The public constructors still allow separate,
        /// independent instances.
        /// </summary>
        public static EncodingConfig Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new EncodingConfig();
                }
                return instance;
            }
        }

        public EncodingConfig()
        {

        }

        public EncodingConfig(string path)
        {
            if (File.Exists(path))
            {
            }
        }

        /// <summary>
        /// Parses an XML manifest resource of this assembly with whitespace preserved and records
        /// its default namespace. Any failure, such as a missing resource, is swallowed and yields
        /// an XmlDoc whose Xml may be unset. The reader is closed in finally whether or not parsing
        /// succeeded.
        /// </summary>
        private XmlDoc LoadEmbeddedResource(string resourceName)
        {
            XmlDoc result = new XmlDoc();

            System.Xml.XmlReader reader = null;
            try
            {
                using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
                {
                    reader = XmlReader.Create(stream);
                    result.Xml = XElement.Load(reader, LoadOptions.PreserveWhitespace);
                    if (result.Xml != null)
                    {
                        result.Namespace = result.Xml.GetDefaultNamespace() ?? string.Empty;
                    }
                }
            }
            catch (Exception)
            {
                // Ignore
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// return values:
        ///     true, get the specified encoding config successfully
        ///     false, failed to get it.
        /// </summary>
        /// <returns></returns>
        public bool LoadConfig()
        {
            // Returns false before touching anything if the file does not exist. Reading
            // EncodingConfigXmlPath here may create the folders.
            if (encLimitsList == null || !File.Exists(EncodingConfigXmlPath))
            {
                return false;
            }

            XmlDoc encodingLimitXmlDoc = new XmlDoc(EncodingConfigXmlPath);
            // Accepts only a loaded document whose root element is named "EncLimitRo", the root
            // that Save writes.
            if (encodingLimitXmlDoc != null && encodingLimitXmlDoc.IsLoaded && encodingLimitXmlDoc.Xml.Name == "EncLimitRo")
            {
                // These two attributes are assigned before the version check, so they change even
                // when the file is then rejected for its version.
                AllGPUNameString = encodingLimitXmlDoc.Xml.GetAttribute("AllGpus");
                HEVCExtensionString = encodingLimitXmlDoc.Xml.GetAttribute("HEVCExtension");

                // Rejects a missing, unparsable, too-old or too-new VERSION attribute. See
                // IsSupportedXMLVersion.
                if (IsSupportedXMLVersion(encodingLimitXmlDoc.Xml.Attribute("VERSION")))
                {
                    // EncLimit elements under EncManager, the layout Save writes. Entries are
                    // appended without clearing the list, so loading again without ClearAll adds
                    // them a second time.
                    IEnumerable<XElement> xnodeEncLimits = encodingLimitXmlDoc.GetElements("EncManager", "EncLimit");
                    foreach (XElement encElement in xnodeEncLimits)
                    {
                        EncLimit encLimit = CreateEncLimitFromElement(encElement);
                        // Invalid entries are skipped silently and do not make the load fail.
                        if (encLimit != null && IsValidEncLimit(encLimit))
                        {
                            this.encLimitsList.Add(encLimit);
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            // True means the file was accepted, even if it held no valid entries. GetCount tells
            // how many were kept.
            return true;
        }

        public EncLimit CreateEncLimitFromElement(XElement encElement)
        {
            return new EncLimit(encElement);
        }
 
        /// <summary>
        /// WARNING: not to call this function.
        /// </summary>
        public void ClearAll()
        {
            if (encLimitsList != null)
            {
                encLimitsList.Clear();
            }
        }

        /// <summary>
        /// Builds the device list only while it is empty. Once filled, later changes to
        /// encLimitsList do not show up. The list keeps the first supported entry with nonzero
        /// maximum size for each GPULuid. Example: entries (A, H.264), (A, H.265), (B, H.264) give
        /// [A's H.264 entry, B's].
        /// </summary>
        public ObservableCollection<EncLimit> GetEncodingDeviceList()
        {
            if(encDeviceList.Count == 0 && encLimitsList != null)
            {
                foreach (EncLimit encLimit in encLimitsList)
                {
                    // Skips entries not marked supported or without a maximum resolution.
                    if (encLimit.bSupport!= 0 && encLimit.MaxWidth != 0 && encLimit.MaxHeight != 0)
                    {
                        // Linear scan against the entries already added, so the first qualifying
                        // entry per LUID in list order wins.
                        string tmplKey = encLimit.GPULuid;
                        bool isContained = false;
                        foreach(EncLimit ell in encDeviceList)
                        {
                            if(ell.GPULuid == tmplKey)
                            {
                                isContained = true;
                                break;
                            }
                        }
                        if (!isContained)
                        {
                            encDeviceList.Add(encLimit);
                        }
                    }
                }
            }

            return encDeviceList;
        }

        /// <summary>
        /// WARNING: not to call this function.
        /// </summary>
        /// <param name="ecl"></param>
        /// <param name="GPUName"></param>
        /// <returns></returns>
        public bool AddLimit(EncLimits ecl, string GPUName)
        {
            // The native codecID becomes EncoderLuid. That is the value the lookups compare with
            // their Codec argument, as a string.
            EncLimit encLimit = new EncLimit(ecl.luid.ToString(), GPUName, ecl.codecID.ToString(), ecl.bActiveMFT, ecl.bSupport, ecl.MaxWidth, ecl.MaxHeight, ecl.MinWidth, ecl.MinHeight, ecl.ResolutionStep, ecl.Max_frameRate_numerator, ecl.Max_frameRate_denomerator);

            if(!IsValidEncLimit(encLimit))
            {
                return false;
            }

            encLimitsList.Add(encLimit);
            return true;
        }
        /// <summary>
        /// WARNING: not to call this function.
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            if (encLimitsList == null)
            {
                return false;
            }

            // Refuses to write when GetSysDiskSpace reports less than 5. The inline note gives the
            // unit as megabytes.
            if (NativeMethods.GetSysDiskSpace() < 5) //less than 5M
            {
                return false;
            }

            // Same layout LoadConfig expects: root EncLimitRo with AllGpus, HEVCExtension and
            // VERSION attributes, then an EncManager child holding one EncLimit element per list
            // entry.
            XmlDoc encodingLimitXmlDoc = new XmlDoc(new XElement("EncLimitRo",
                                            new XAttribute("AllGpus", AllGPUNameString),
                                            new XAttribute("HEVCExtension", this.HEVCExtensionString),
                                            new XAttribute("VERSION", _version),
                                            new XElement("EncManager",
                                                                from container in encLimitsList
                                                                select container.SaveToNode())));

            // Returns true whatever this call's outcome, since its result is not checked.
            encodingLimitXmlDoc.Save(EncodingConfigXmlPath, false);

            return true;
        }

        /// <summary>
        /// Requires a GPU name. A supported entry must have all four sizes nonzero, and an
        /// unsupported one must have all four zero. A step of 0 additionally requires max equal to
        /// min. Example: supported with 4096x2304 max, 128x128 min and step 0 fails, while the same
        /// entry with step 2 passes. An unsupported all-zero entry with step 0 passes, since 0
        /// equals 0.
        /// </summary>
        private bool IsValidEncLimit(EncLimit encLimit)
        {
            if(string.IsNullOrEmpty(encLimit.GPUName))
            {
                return false;
            }

            if(encLimit.bSupport > 0)
            {
                // The sizes are uint, so "<= 0" can only match 0.
                if(encLimit.MaxWidth <= 0 || encLimit.MaxHeight <= 0 ||
                    encLimit.MinWidth <= 0 || encLimit.MinHeight <= 0)
                {
                    return false;
                }
            }
            else
            {
                if (encLimit.MaxWidth > 0 || encLimit.MaxHeight > 0 ||
                    encLimit.MinWidth > 0 || encLimit.MinHeight > 0)
                {
                    return false;
                }
            }

            // Example: max 1920x1080, min 1920x1080, step 0 passes. Max 1920x1080, min 640x480,
            // step 0 fails.
            if(encLimit.ResolutionStep == 0)
            {
                //0 means no resolution limit, so MaxWidth should equal to MinWidth, and MaxHeight should equal to MinHeight
                if(encLimit.MaxWidth != encLimit.MinWidth || encLimit.MaxHeight != encLimit.MinHeight)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Accepts file versions from 1.0 up to this class's own _version, parsed with invariant
        /// culture. With _version "1.0": "1.0" passes, while "1.1", "0.9", "abc" and a missing
        /// attribute all fail.
        /// </summary>
        private bool IsSupportedXMLVersion(XAttribute versionAttribute)
        {
            float clientVersionNb;
            // The parse result is ignored, since the constant "1.0" always parses.
            float.TryParse(this._version, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out clientVersionNb);

            float fileVersionNb;
            if (versionAttribute != null && float.TryParse(versionAttribute.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out fileVersionNb))
            {
                if (fileVersionNb >= 1.0 && fileVersionNb <= clientVersionNb)
                {
                    return true;
                }
            }

            return false;
        }

        public string GetEncoderString(string curEncoder)
        {
            // Exact, case-sensitive match. "h265" or "H.265 " fall through to the H.264 string.
            // Either string may be empty if never assigned.
            if (curEncoder == "H.265" || curEncoder == "H265" || curEncoder == "HEVC")
            {
                return H265CodecString;
            }

            //默认返回的是libx264
            return H264CodecString;
        }

        /// <summary>
        /// 判断帧率是否未超出编码器支持的上限帧率
        /// 返回值：
        /// true:   帧率在编码器的上限之内
        /// false:  帧率超出编码器的上限，或参数无效
        /// </summary>
        /// <param name="encLimit"></param>
        /// <param name="fNumer"></param>
        /// <param name="fDemo"></param>
        /// <returns></returns>
        public bool IsAvailableFramerate(EncLimit encLimit, uint fNumer, uint fDemo)
        {
            if (encLimit == null)
            {
                return false;
            }

            // Guards both divisions below and makes an unset limit (all zeros) reject every frame
            // rate.
            if (encLimit.MaxFrameRateDenomerator == 0 || fDemo == 0)
            {
                return false;
            }
            
            double limFps = 1.0 * encLimit.MaxFrameRateNumerator / encLimit.MaxFrameRateDenomerator;
            double curFps = 1.0 * fNumer / fDemo;

            // Allows 0.001 fps of float slack. Example: limit 60000/1001 (about 59.94) with
            // request 60/1 differs by about 0.06, so it returns false. A request of 30000/1001
            // passes.
            if(curFps - limFps > 0.001)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the first entry for this codec that matches either the LUID or the name. Returns
        /// null when the codec strings are unset, when nothing matches, or when that first match
        /// fails IsValidEncLimit. Later matches are not tried.
        /// </summary>
        public EncLimit GetHardwareResolutionLimit(string Codec, string gpuName, string gpuLUID = "")
        {
            if (string.IsNullOrEmpty(H264CodecString) || string.IsNullOrEmpty(H265CodecString))
            {
                return null;
            }

            EncLimit res = null;
            // A match on either field is enough, so an entry with a different LUID but the same
            // GPU name can be returned.
            var result = from el in encLimitsList where (el.GPULuid == gpuLUID || el.GPUName == gpuName) && el.EncoderLuid == Codec select el;
            if (result != null && result.Count() > 0)
            {
                // Order is insertion order in encLimitsList, i.e. file order and then AddLimit
                // order.
                res = result.ElementAt(0);

                //跳过不完整数据
                if (!IsValidEncLimit(res))
                {
                    return null;
                }
            }

            return res;
        }

        /// <summary>
        /// Like GetHardwareResolutionLimit but matches on GPU name and codec only. The first match
        /// is returned, or null if it is invalid.
        /// </summary>
        public EncLimit GetSoftwareResolutionLimit(string Codec, string gpuName)
        {
            EncLimit res = null;
            if (string.IsNullOrEmpty(H264CodecString) || string.IsNullOrEmpty(H265CodecString))
            {
                return null;
            }

            var result = (from el in encLimitsList where el.GPUName == gpuName && el.EncoderLuid == Codec select el).ToList();
            if (result != null && result.Count() > 0)
            {
                res = result.ElementAt(0);

                //跳过不完整数据
                if (!IsValidEncLimit(res))
                {
                    return null;
                }
            }
            return res;
        }

        /// <summary>
        /// Number of limits kept by LoadConfig and AddLimit, not the de-duplicated device count.
        /// </summary>
        public int GetCount()
        {
            if(encLimitsList != null)
            {
                return encLimitsList.Count;
            }

            return 0;
        }

    }
}
